using Renrebex.Logic;

namespace Renrebex.ColorSwitch.States.Dialogs
{
    /// <summary>
    /// The dialog that offers to restore a user state found on the server.
    /// </summary>
    public class RestoreStateDialogStateController : SceneStateBehaviour
    {
    }
}
