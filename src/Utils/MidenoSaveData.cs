using System;
using UnityEngine;

namespace Renrebex.ColorSwitch.Utils
{
    /// <summary>
    /// Saved data for the local rank estimate: the level being played (its display number), its
    /// three-star score and the best score reached on each level.
    /// </summary>
    public static class MidenoSaveData
    {
        private const string NowPlayedLevelKey = "MidenoSaveData.NowPlayedLevel";
        private const string NowLevelThreeStarScoreKey = "MidenoSaveData.NowLevelThreeStarScore";
        private const string LevelScoreKey = "MidenoSaveData.LevelScore.";

        public static void SaveNowPlayedLevel(int displayLevel)
        {
            PlayerPrefs.SetInt(NowPlayedLevelKey, displayLevel);
        }

        public static void SaveNowLevelThreeStarScore(int score)
        {
            PlayerPrefs.SetInt(NowLevelThreeStarScoreKey, score);
        }

        public static int GetNowLevelThreeStarScore()
        {
            return PlayerPrefs.GetInt(NowLevelThreeStarScoreKey);
        }

        /// <summary>
        /// Keeps the score if it is the best on the level being played.
        /// </summary>
        public static void SaveLevelScore(int score)
        {
            PlayerPrefs.SetInt(LevelScoreKey + PlayerPrefs.GetInt(NowPlayedLevelKey), Math.Max(score, GetLevelScore()));
        }

        /// <summary>
        /// The best score on the level being played, 0 before it is won.
        /// </summary>
        public static int GetLevelScore()
        {
            return PlayerPrefs.GetInt(LevelScoreKey + PlayerPrefs.GetInt(NowPlayedLevelKey));
        }
    }
}
