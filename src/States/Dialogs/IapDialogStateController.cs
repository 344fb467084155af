using Renrebex.Logic;

namespace Renrebex.ColorSwitch.States.Dialogs
{
    /// <summary>
    /// The shop dialog.
    /// </summary>
    public class IapDialogStateController : SceneStateBehaviour
    {
        /// <summary>
        /// The pack to show first (none: the whole shop) and the state that opened the shop.
        /// </summary>
        public class IapDialogData
        {
            public string PackId { get; private set; }
            public object Sender { get; private set; }

            public IapDialogData(string packId, object sender)
            {
                PackId = packId;
                Sender = sender;
            }
        }
    }
}
