/*
 * Formats money as en-US currency with no decimals, so 1234 becomes $1,234; every overload goes
 * through the float version.
 */
using System.Globalization;
using UE = UnityEngine;

namespace UI
{
	public static class MoneyFormatter
    {
        public static string Format(int amount)
        {
            // Ints above 16,777,216 can round when converted to float.
            return Format((float)amount);
        }

        public static string Format(float amount)
        {
            var cultureInfo = CultureInfo.GetCultureInfo("en-US");
            return string.Format(cultureInfo, "{0:C0}", amount);
        }

        public static string FormatWithoutCurrencySign(float amount)
        {
            var numberString = Format(amount);
            // Replaces the sign with a space instead of removing it, so the result keeps a leading
            // space.
            return numberString.Replace('$', ' ');
        }
    }
}
