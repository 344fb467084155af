using Starlite.Raven;
using UnityEngine;
using UnityEngine.UI;

namespace Renrebex.ColorSwitch.UI.LevelTree
{
    using Text = UnityEngine.UI.Text;

    /// <summary>
    /// A level button of the map and the parts the level unlock sequence binds.
    /// </summary>
    public class LevelButtonController : MonoBehaviour
    {
        public GameObject ContainerCurrent;
        public GameObject ContainerLocked;
        public GameObject ContainerUnlocked;
        public Text LabelText;
        public RavenSequence WobbleSequence;
        public Image DrawMarker;
        public PlayerUiController PlayerUiController;
        public LevelButtonData Data;
    }
}
