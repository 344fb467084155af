using Renrebex.ColorSwitch.UI;
using Renrebex.Logic;

namespace Renrebex.ColorSwitch.GameLogic
{
    /// <summary>
    /// The game scene's UI, whose top panel the screens around a level reach.
    /// </summary>
    public class GameUiController : Manager<GameUiController>
    {
        public TopPanelController TopPanelController;
    }
}
