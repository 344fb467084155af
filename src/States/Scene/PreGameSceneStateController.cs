using Renrebex.Logic;

namespace Renrebex.ColorSwitch.States.Scene
{
    /// <summary>
    /// The pre-game screen's state, which a level click leads to.
    /// </summary>
    public class PreGameSceneStateController : SceneStateBehaviour
    {
    }
}
