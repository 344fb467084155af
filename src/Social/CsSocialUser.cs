using System;
using System.Collections.Generic;
using Renrebex.Social.Network;

namespace Renrebex.ColorSwitch.Social
{
    /// <summary>
    /// A player on the game's server: the world reached, their best score per level (LevelData, keyed by
    /// LevelKey; null for the signed-in player's own profile) and their social network identity. The
    /// game reads nothing else of what the server tells (ids, the stage and level reached, country,
    /// last-seen time).
    /// </summary>
    public class CsSocialUser
    {
        public int WorldIndex { get; private set; }
        public Dictionary<string, int> LevelData { get; private set; }
        public SocialFriend SocialFriend { get; private set; }

        public CsSocialUser(string id, int worldIndex, int stageIndex, int levelIndex, string serverId, Dictionary<string, int> levelData, string country, SocialFriend socialFriend, DateTime? lastSeen)
        {
            WorldIndex = worldIndex;
            LevelData = levelData;
            SocialFriend = socialFriend;
        }

        public static string LevelKey(int worldIndex, int stageIndex, int levelIndex)
        {
            return string.Format("{0}-{1}-{2}", worldIndex, stageIndex, levelIndex);
        }
    }
}
