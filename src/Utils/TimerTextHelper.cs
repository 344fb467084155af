/*
 * Formats a time span as clock text.
 */
using System;

namespace Renrebex.ColorSwitch.Utils
{
    public static class TimerTextHelper
    {
        /// <summary>
        /// "mm:ss", or "h:mm:ss" from one hour up.
        /// </summary>
        public static string GetTimeText(TimeSpan time)
        {
            if (time.TotalHours >= 1)
            {
                // Days count into the hours here, so 1 day, 2 h, 3 min, 4 s reads 26:03:04.
                return string.Format("{0}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
            }
            return string.Format("{0:00}:{1:00}", time.Minutes, time.Seconds);
        }
    }
}
