using Renrebex.Logic;

namespace Renrebex.ColorSwitch.States.Dialogs
{
    /// <summary>
    /// The shop dialog.
    /// </summary>
    public class IapDialogStateController : SceneStateBehaviour
    {
        /// <summary>
        /// What opens the shop: the pack to show first (none: the whole shop) and the state that opened it.
        /// </summary>
        public class IapDialogData
        {
            public IapDialogData(string packId, object sender)
            {
            }
        }
    }
}
