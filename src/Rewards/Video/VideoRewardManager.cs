using System;
using System.Globalization;
using UnityEngine;

namespace Renrebex.ColorSwitch.Rewards.Video
{
    /// <summary>
    /// Rewarded videos and the roulette: the roulette waits for its timer (its saved end time, read through
    /// the clock UtcNow). The video side says whether a video is ready and calls OnVideoClipCompletionAction
    /// when one has been watched.
    /// </summary>
    public class VideoRewardManager
    {
        public const string RouletteTimerEndKey = "VideoRewardManager.RouletteTimerEnd";

        public Func<DateTime> UtcNow = () => DateTime.UtcNow;
        public Action OnVideoClipCompletionAction;
        public bool IsVideoAvailable;

        public TimeSpan GetRouletteVideoTimeLeft
        {
            get
            {
                string end = PlayerPrefs.GetString(RouletteTimerEndKey);
                if (end.Length == 0)
                {
                    return TimeSpan.Zero;
                }
                TimeSpan left = DateTime.Parse(end, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind) - UtcNow();
                return left > TimeSpan.Zero ? left : TimeSpan.Zero;
            }
        }

        public bool IsRouletteTimerFinished
        {
            get { return GetRouletteVideoTimeLeft == TimeSpan.Zero; }
        }

        public bool CanShowRouletteButton
        {
            get { return IsVideoAvailable; }
        }
    }
}
