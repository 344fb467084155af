namespace Renrebex.ColorSwitch
{
    /// <summary>
    /// Where a video offer is shown, for its analytics events.
    /// </summary>
    public enum WatchVideoSceneType
    {
        LevelTree
    }
}
