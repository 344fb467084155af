using Renrebex.Grid.Iap;

namespace Renrebex.ColorSwitch.Purchasing
{
    /// <summary>
    /// An offer to buy in the game: the backend's pack.
    /// </summary>
    public class PurchasePack
    {
        public GridIapPack GridPack { get; private set; }

        public PurchasePack(GridIapPack gridPack)
        {
            GridPack = gridPack;
        }
    }
}
