using Renrebex.ColorSwitch.GameLogic;

namespace Renrebex.ColorSwitch.States.Scene
{
    /// <summary>
    /// What the map is entered with: what the last completed level did, the level played before and
    /// whether the current level has been played.
    /// </summary>
    public class LevelTreeSceneStateControllerData
    {
        public CompleteLevelInfo CompleteLevelInfo { get; set; } = new CompleteLevelInfo();
        public GameData PreviousGameData { get; set; }
        public bool CurrentLevelPlayed { get; set; }
    }
}
