namespace Renrebex.ColorSwitch.Rewards.Video
{
    public class VideoRewardManager
    {
    }
}
