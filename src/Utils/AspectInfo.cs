using System;
using UnityEngine;

namespace Renrebex.ColorSwitch.Utils
{
    /// <summary>
    /// The screen's shape: the long side over the short side, taken as the nearest common ratio.
    /// </summary>
    public static class AspectInfo
    {
        public enum AspectRatios
        {
            Ratio4_3,
            Ratio16_9,
            Ratio18_9
        }

        public static AspectRatios GetAspectRatio()
        {
            float ratio = (float)Math.Max(Screen.width, Screen.height) / Math.Min(Screen.width, Screen.height);
            if (ratio < (4f / 3f + 16f / 9f) / 2f)
            {
                return AspectRatios.Ratio4_3;
            }
            if (ratio < (16f / 9f + 2f) / 2f)
            {
                return AspectRatios.Ratio16_9;
            }
            return AspectRatios.Ratio18_9;
        }
    }
}
