using Renrebex.Logic;

namespace Renrebex.ColorSwitch.States.Scene
{
    /// <summary>
    /// The settings screen's state, from which the legal terms open.
    /// </summary>
    public class SettingsSceneStateController : SceneStateBehaviour
    {
    }
}
