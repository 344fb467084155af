using System.Collections.Generic;

namespace Renrebex.ColorSwitch.Rewards.Video
{
    /// <summary>
    /// The video offers' analytics events, kept in order for the analytics service.
    /// </summary>
    public class VideoOffersBqEventHelper
    {
        public readonly List<string> Events = new List<string>();

        public void CreateButtonShowEvent(WatchVideoSceneType sceneType)
        {
            Events.Add("ButtonShow " + sceneType);
        }

        public void CreateButtonClickEvent(WatchVideoSceneType sceneType)
        {
            Events.Add("ButtonClick " + sceneType);
        }

        public void CreateCompleteEvent(WatchVideoSceneType sceneType)
        {
            Events.Add("Complete " + sceneType);
        }
    }
}
