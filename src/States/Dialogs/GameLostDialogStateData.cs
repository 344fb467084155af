using Renrebex.ColorSwitch.Purchasing;

namespace Renrebex.ColorSwitch.States.Dialogs
{
    /// <summary>
    /// A lost game's offer: the pack of extra moves that the save-me screen sells.
    /// </summary>
    public class GameLostDialogStateData
    {
        public PurchasePack PurchasePack { get; private set; }

        public GameLostDialogStateData(PurchasePack purchasePack)
        {
            PurchasePack = purchasePack;
        }
    }
}
