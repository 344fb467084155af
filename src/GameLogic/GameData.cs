using Renrebex.ColorSwitch.GameLogic.Board;

namespace Renrebex.ColorSwitch.GameLogic
{
    /// <summary>
    /// The level to play: its data and, for a level of the map, where it stands (world, stage, level,
    /// the level number shown to the player) and its background.
    /// </summary>
    public class GameData
    {
        public CSLevelData LevelData { get; private set; }
        public int WorldIndex { get; private set; }
        public int StageIndex { get; private set; }
        public int LevelIndex { get; private set; }
        public int DisplayLevel { get; private set; }
        public BackgroundTextureType Background { get; private set; }

        /// <summary>
        /// A custom level, outside the map.
        /// </summary>
        public GameData(CSLevelData levelData)
        {
            LevelData = levelData;
        }

        public GameData(CSLevelData levelData, int worldIndex, int stageIndex, int levelIndex, int displayLevel, BackgroundTextureType background)
        {
            LevelData = levelData;
            WorldIndex = worldIndex;
            StageIndex = stageIndex;
            LevelIndex = levelIndex;
            DisplayLevel = displayLevel;
            Background = background;
        }
    }
}
