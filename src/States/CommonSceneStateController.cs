using Renrebex.Logic;

namespace Renrebex.ColorSwitch.States
{
    /// <summary>
    /// Base of the game's scene states.
    /// </summary>
    public class CommonSceneStateController<T, D> : StateControllerBehaviour<T, D> where T : StateControllerUiBehaviour where D : SceneStatePersistentData, new()
    {
    }
}
