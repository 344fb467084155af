using System;
using System.Collections.Generic;
using Renrebex.Grid.Friends;
using Renrebex.Logic;
using UnityEngine;

namespace Renrebex.ColorSwitch.Social
{
    /// <summary>
    /// The signed-in player's friends on the game's server, and the player's own best scores.
    /// </summary>
    public class CsSocialUserManager
    {
        private const string UserScoreKey = "CsSocialUserManager.UserScore.";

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

        /// <summary>
        /// Loads the player's friends from the game's server and announces them (SocialFriendsLoaded).
        /// </summary>
        public void LoadFriends(string playerId)
        {
            Friends.Clear();
            foreach (FriendRecord record in FriendsServer.GetFriends(playerId))
            {
                Friends.Add(new CsSocialUser(record.Friend.Id, record.WorldIndex, 0, 0, null, record.LevelScores, null, record.Friend, null));
            }
            Manager<Main>.Instance.EventBus.Raise((int)CsEventType.SocialFriendsLoaded);
        }

        /// <summary>
        /// The friends with a score on the level, in a new list.
        /// </summary>
        public List<CsSocialUser> PrepareFriendsForLevel(int worldIndex, int stageIndex, int levelIndex)
        {
            string levelKey = CsSocialUser.LevelKey(worldIndex, stageIndex, levelIndex);
            return Friends.FindAll(friend => friend.LevelData.ContainsKey(levelKey));
        }

        /// <summary>
        /// A friend's best score on the level, or the player's own for their profile (no LevelData); 0
        /// when there is none.
        /// </summary>
        public int GetFriendScoreForLevel(CsSocialUser user, int worldIndex, int stageIndex, int levelIndex)
        {
            string levelKey = CsSocialUser.LevelKey(worldIndex, stageIndex, levelIndex);
            if (user.LevelData == null)
            {
                return PlayerPrefs.GetInt(UserScoreKey + levelKey);
            }
            user.LevelData.TryGetValue(levelKey, out int score);
            return score;
        }

        /// <summary>
        /// Keeps the player's score on the level if it is their best.
        /// </summary>
        public void SetUserScoreForLevel(int worldIndex, int stageIndex, int levelIndex, int score)
        {
            string key = UserScoreKey + CsSocialUser.LevelKey(worldIndex, stageIndex, levelIndex);
            PlayerPrefs.SetInt(key, Math.Max(score, PlayerPrefs.GetInt(key)));
        }
    }
}
