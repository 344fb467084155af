/*
 * Keeps the coin balance and a login-reward flag in PlayerPrefs. AddCoins writes the new total,
 * then raises CURRENCY_UPDATED carrying the balance read back after the write.
 */
using Renrebex.Event;
using UnityEngine;

namespace Renrebex.ColorSwitch
{
    /// <summary>
    /// The player's coins, saved; every change is announced as Events.CURRENCY_UPDATED on the bus.
    /// </summary>
    public class CSCurrencyManager
    {
        private const string CoinBalanceKey = "CSCurrencyManager.CoinBalance";
        private const string FacebookLoginRewardedKey = "CSCurrencyManager.FacebookLoginRewarded";

        public class State
        {
            public bool FacebookLoginRewarded
            {
                // Only a stored 1 reads as true; an unset key reads 0, so false.
                get { return PlayerPrefs.GetInt(FacebookLoginRewardedKey) == 1; }
                set { PlayerPrefs.SetInt(FacebookLoginRewardedKey, value ? 1 : 0); }
            }
        }

        private readonly EventBus EventBus;

        public CSCurrencyManager(EventBus eventBus)
        {
            EventBus = eventBus;
        }

        public State CurrencyState { get; } = new State();

        public int CoinBalance
        {
            get { return PlayerPrefs.GetInt(CoinBalanceKey); }
        }

        public void AddCoins(int amount)
        {
            // A negative amount lowers the saved balance.
            PlayerPrefs.SetInt(CoinBalanceKey, CoinBalance + amount);
            // For example, 0 plus 12500 raises the event with 12500.
            EventBus.Raise((int)Events.CURRENCY_UPDATED, CoinBalance);
        }
    }
}
