namespace Renrebex.ColorSwitch.GameLogic
{
    /// <summary>
    /// What finishing a level did: unlocked the next level (LevelUp) and, with it, the next world
    /// (WorldUp).
    /// </summary>
    public class CompleteLevelInfo
    {
        public bool LevelUp { get; set; }
        public bool WorldUp { get; set; }
    }
}
