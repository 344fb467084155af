using System.Collections.Generic;

namespace Renrebex.ColorSwitch.Social
{
    /// <summary>
    /// The signed-in player's friends on the game's server.
    /// </summary>
    public class CsSocialUserManager
    {
        public List<CsSocialUser> Friends { get; } = new List<CsSocialUser>();

        /// <summary>
        /// The friends by the world they have reached.
        /// </summary>
        public Dictionary<int, List<CsSocialUser>> PrepareLevelFriends()
        {
            Dictionary<int, List<CsSocialUser>> levelFriends = new Dictionary<int, List<CsSocialUser>>();
            foreach (CsSocialUser friend in Friends)
            {
                if (!levelFriends.ContainsKey(friend.WorldIndex))
                {
                    levelFriends[friend.WorldIndex] = new List<CsSocialUser>();
                }
                levelFriends[friend.WorldIndex].Add(friend);
            }
            return levelFriends;
        }
    }
}
