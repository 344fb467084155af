using System;
using Renrebex.ColorSwitch.GameLogic;
using Renrebex.ColorSwitch.States.Scene;
using Renrebex.UI;

namespace Renrebex.ColorSwitch.UI.LevelTree
{
    /// <summary>
    /// One world's cell of the map. Its area reads the current level from the UI controller when it is
    /// built, so an area kept from an earlier visit shows the progress made since.
    /// </summary>
    public class LevelTreeCellData : AbstractCellData
    {
        public readonly LevelTreeSceneStateUiController UiController;
        public readonly int WorldIndex;

        public LevelTreeCellData(LevelTreeSceneStateUiController uiController, int worldIndex, GameData currentLevel)
        {
            UiController = uiController;
            WorldIndex = worldIndex;
        }

        public override Type CellControllerType
        {
            get { return typeof(LevelTreeCellController); }
        }
    }
}
