namespace Renrebex.ColorSwitch.UI.LevelTree
{
    /// <summary>
    /// A level button's level (world, stage, level, the number shown) and its place on the world's path;
    /// the payload of its click.
    /// </summary>
    public class LevelButtonData
    {
        public int WorldIndex;
        public int StageIndex;
        public int LevelIndex;
        public int DisplayLevel;
        public CurvePosition EmbeddedButtonPosition;
    }
}
