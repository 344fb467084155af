using System;
using System.Collections.Generic;
using Renrebex.Social.Network;

namespace Renrebex.ColorSwitch.Social
{
    /// <summary>
    /// A player on the game's server: the level reached (world, stage, level), their best score per level
    /// (LevelData, keyed by LevelKey; null for the signed-in player's own profile) and their social
    /// network identity. The server's country and last-seen time are not used by the game.
    /// </summary>
    public class CsSocialUser
    {
        public string Id { get; private set; }
        public int WorldIndex { get; private set; }
        public int StageIndex { get; private set; }
        public int LevelIndex { get; private set; }
        public string ServerId { get; private set; }
        public Dictionary<string, int> LevelData { get; private set; }
        public SocialFriend SocialFriend { get; private set; }

        public CsSocialUser(string id, int worldIndex, int stageIndex, int levelIndex, string serverId, Dictionary<string, int> levelData, string country, SocialFriend socialFriend, DateTime? lastSeen)
        {
            Id = id;
            WorldIndex = worldIndex;
            StageIndex = stageIndex;
            LevelIndex = levelIndex;
            ServerId = serverId;
            LevelData = levelData;
            SocialFriend = socialFriend;
        }

        public static string LevelKey(int worldIndex, int stageIndex, int levelIndex)
        {
            return string.Format("{0}-{1}-{2}", worldIndex, stageIndex, levelIndex);
        }
    }
}
