using UnityEngine;

namespace Renrebex.ColorSwitch.Utils
{
    /// <summary>
    /// The player's vote on each world's outfit, saved: the chosen emoji counted from 1; 0 when not voted.
    /// </summary>
    public static class OutfitRatingHelper
    {
        private const string RatingKeyPrefix = "OutfitRating.";

        public static int GetRating(int worldIndex)
        {
            return PlayerPrefs.GetInt(RatingKeyPrefix + worldIndex);
        }

        public static void SetRating(int emojiIndex, int worldIndex)
        {
            PlayerPrefs.SetInt(RatingKeyPrefix + worldIndex, emojiIndex + 1);
        }
    }
}
