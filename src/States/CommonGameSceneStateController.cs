using Renrebex.Logic;

namespace Renrebex.ColorSwitch.States
{
    /// <summary>
    /// Base of the scene states around a played level.
    /// </summary>
    public class CommonGameSceneStateController<T, D> : CommonSceneStateController<T, D> where T : StateControllerUiBehaviour where D : SceneStatePersistentData, new()
    {
    }
}
