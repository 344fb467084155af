/*
 * Adds no behaviour of its own to its base UI behaviour.
 */
using Renrebex.ColorSwitch.States.Dialogs;

namespace Renrebex.ColorSwitch.States.Scene {
	public class RestoreProxySceneStateUiController : StateControllerUiBehaviour {
	}
}
