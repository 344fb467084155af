using Renrebex.UI;
using UnityEngine;

namespace Renrebex.ColorSwitch.UI.LevelTree
{
    /// <summary>
    /// A world's cell of the map's scroll view; the world's area is shown in WorldContainer.
    /// </summary>
    public class LevelTreeCellController : AbstractCellController
    {
        public Transform WorldContainer;
    }
}
