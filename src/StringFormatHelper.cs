using System.Globalization;

namespace Renrebex.ColorSwitch
{
    public static class StringFormatHelper
    {
        private const string HairSpace = "\u200A";

        /// <summary>
        /// Amounts from ten thousand on are cut to whole thousands or millions with the given suffix,
        /// for example 12345 with "K" gives "12K"; smaller ones are grouped with a hair space.
        /// </summary>
        public static string FormatCurrencyAmountShort(int amount, string thousandsSuffix, string millionsSuffix)
        {
            if (amount >= 1000000)
            {
                return (amount / 1000000) + millionsSuffix;
            }
            if (amount >= 10000)
            {
                return (amount / 1000) + thousandsSuffix;
            }
            return FormatWithHairSpace(amount);
        }

        /// <summary>
        /// Thousands grouped with a hair space, for example 1234567 gives "1 234 567".
        /// </summary>
        public static string FormatWithHairSpace(int value)
        {
            NumberFormatInfo format = new NumberFormatInfo { NumberGroupSeparator = HairSpace, NumberGroupSizes = new[] { 3 } };
            return value.ToString("#,0", format);
        }
    }
}
