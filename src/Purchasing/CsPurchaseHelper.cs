using Renrebex.Grid.Iap;

namespace Renrebex.ColorSwitch.Purchasing
{
    /// <summary>
    /// What a backend pack holds (coins, moves) and what it costs in coins.
    /// </summary>
    public static class CsPurchaseHelper
    {
        public const string CoinsItem = "coins";
        public const string MovesItem = "moves";

        /// <summary>
        /// The coins that the offer's pack gives.
        /// </summary>
        public static int GetCurrencyAmount(IapPack iapPack, GridIapPack pack)
        {
            return pack.Items[CoinsItem];
        }

        public static int GetMovesAmount(GridIapPack pack)
        {
            return pack.Items[MovesItem];
        }

        public static int GetPriceInCoins(GridIapPack pack)
        {
            return pack.Price;
        }
    }
}
