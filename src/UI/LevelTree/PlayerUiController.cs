using Starlite.Raven;
using UnityEngine;

namespace Renrebex.ColorSwitch.UI.LevelTree
{
    /// <summary>
    /// The player's marker on a level button.
    /// </summary>
    public class PlayerUiController : MonoBehaviour
    {
        public RavenSequence Sequence;
    }
}
