using Renrebex.Logic;

namespace Renrebex.ColorSwitch.States.Scene
{
    /// <summary>
    /// The state of a level being played, which the post-game screen follows.
    /// </summary>
    public class ResolvingSceneStateController : SceneStateBehaviour
    {
    }
}
