/*
 * Keeps a text label in step with the coin balance. On Awake it fetches the currency manager and
 * event bus, subscribes to the currency-updated event and renders once right away; OnDestroy
 * unsubscribes. Each render formats the balance in short form with localized thousands and
 * millions suffixes. It can optionally prefix the literal "[0] ".
 */
using Renrebex.Logic;
using UnityEngine;
using UnityEngine.UI;
using Renrebex.Event;
using Renrebex.Text.Localization;
using Renrebex.UI;

namespace Renrebex.ColorSwitch.UI.Controller.Currency
{
    // Renrebex.Text (localization) would otherwise take the name Text from UnityEngine.UI.
    using Text = UnityEngine.UI.Text;

    public class CurrencyDisplayController : BucketUpdateBehaviour
    {
        private const string MagnitudeThousandsL10NKey = "currency_display.thousands";
        private const string MagnitudeMillionsL10NKey = "currency_display.millions";

        private enum CurrencyAbbreviationMagnitudes
        {
            Thousands,
            Millions
        };

        /// <summary>
        /// Indexed by the enum's integer value, so this order must match
        /// CurrencyAbbreviationMagnitudes: Thousands is 0, Millions is 1.
        /// </summary>
        private readonly string[] MagnitudeKeys =
            {
                MagnitudeThousandsL10NKey,
                MagnitudeMillionsL10NKey
            };

        [SerializeField]
        private Text currencyText;
        [SerializeField]
        private bool displayIcon = true;

        private CSCurrencyManager CurrencyManager;
        protected EventBus EventBus;

        protected override void Awake()
        {
            base.Awake();

            CurrencyManager = Manager<Main>.Instance.CurrencyManager;
            EventBus = Manager<Main>.Instance.EventBus;

            AddEvents();
        }

        private void OnDestroy()
        {
            RemoveEvents();
        }

        private void AddEvents()
        {
            EventBus.AddListener((int)Events.CURRENCY_UPDATED, OnCurrencyUpdated);
            // Called with null so the label shows the current balance before any event arrives;
            // the handler ignores its argument.
            OnCurrencyUpdated(null);
        }

        private void RemoveEvents()
        {
            EventBus.RemoveListener((int)Events.CURRENCY_UPDATED, OnCurrencyUpdated);
        }

        private void OnCurrencyUpdated(object eventData)
        {
            string formattedText = StringFormatHelper.FormatCurrencyAmountShort(CurrencyManager.CoinBalance,
                                                                                          LocalizedMagnitude((int)CurrencyAbbreviationMagnitudes.Thousands),
                                                                                          LocalizedMagnitude((int)CurrencyAbbreviationMagnitudes.Millions));
            if (displayIcon)
            {
                // The square brackets are literal text, not a format item: a formatted amount T
                // becomes "[0] T".
                currencyText.text = string.Format("[0] {0}", formattedText);
            }
            else
            {
                currencyText.text = formattedText;
            }
        }

        private string LocalizedMagnitude(int magnitudeIndex)
        {
            string localizationKey = MagnitudeKeys[magnitudeIndex];
            // Suffixes are looked up on every update rather than cached.
            return L10n.GetText(localizationKey);
        }
    }
}
