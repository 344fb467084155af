using Renrebex.Logic;

namespace Renrebex.ColorSwitch.States.Scene {
	/// <summary>
	/// The scene state passed through while a restored user state is loaded.
	/// </summary>
	public class RestoreProxySceneStateController : CommonSceneStateController<RestoreProxySceneStateUiController, SceneStatePersistentData> {
	}
}
