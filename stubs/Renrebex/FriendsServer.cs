// Stand-in for the game's server side of friends (Renrebex.Grid.Friends): for each player it serves the
// friends, with the world each reached and their best score per level, that the host gave it.
using System.Collections.Generic;
using Renrebex.Social.Network;

namespace Renrebex.Grid.Friends
{
    public class FriendRecord
    {
        public SocialFriend Friend;
        public int WorldIndex;
        public Dictionary<string, int> LevelScores = new Dictionary<string, int>();
    }

    public static class FriendsServer
    {
        public static readonly Dictionary<string, List<FriendRecord>> Friends = new Dictionary<string, List<FriendRecord>>();

        public static List<FriendRecord> GetFriends(string playerId)
        {
            return Friends.TryGetValue(playerId, out List<FriendRecord> friends) ? friends : new List<FriendRecord>();
        }
    }
}
