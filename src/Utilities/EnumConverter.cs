/*
 * Maps setting text to the AdType, AdMethod and CurrencyKind enums. Each converter first compares
 * against the names, ignoring letter case where asked, and otherwise parses the text as an integer
 * index with its own fixed numbering. Convert<T> picks the converter from the requested type.
 * Unknown numbers and unsupported types raise InvalidCastException, and text that is neither a
 * name nor a number fails inside the integer parse.
 */
using System;
using SeldaLor.Advertising;
using SeldaLor.Payment;

namespace SeldaLor.Utilities
{
    /// <summary>
    /// Provides methods to get string or Enum.
    /// Enum -> String is performed to extend the ToString method.
    /// </summary>
    internal class EnumConverter
    {
        /// <summary>
        /// Convert string to AdType enum.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        internal static AdType ToAdType(string value, bool ignoreCase)
        {
            // Comparison is ordinal and, unless ignoreCase is set, case-sensitive: then "banner"
            // falls through to the numeric parse and fails there.
            if (Same(value, "Banner", ignoreCase))
            {
                return AdType.Banner;
            }
            else if (Same(value, "FullScreen", ignoreCase))
            {
                return AdType.FullScreen;
            }
            else if (Same(value, "Interstitial", ignoreCase))
            {
                return AdType.Interstitial;
            }
            else
            {
                // Convert.ToInt32 throws FormatException for non-numeric text and returns 0 for
                // null, so a null value maps to FullScreen; the numbering here is its own, with 0
                // FullScreen, 1 Interstitial and 2 Banner.
                switch (System.Convert.ToInt32(value))
                {
                    case 0:
                        return AdType.FullScreen;
                    case 1:
                        return AdType.Interstitial;
                    case 2:
                        return AdType.Banner;
                    default:
                        throw new InvalidCastException();
                }
            }
        }

        internal static AdMethod ToAdMethod(string value, bool ignoreCase)
        {
            if (Same(value, "Store", ignoreCase))
            {
                return AdMethod.Store;
            }
            else if (Same(value, "Web", ignoreCase))
            {
                return AdMethod.Web;
            }
            else
            {
                // 0 maps to Store and 1 to Web; a null value parses to 0 and therefore also gives
                // Store.
                switch (System.Convert.ToInt32(value))
                {
                    case 0:
                        return AdMethod.Store;
                    case 1:
                        return AdMethod.Web;
                    default:
                        throw new InvalidCastException();
                }
            }
        }

        internal static CurrencyKind ToCurrency(string value, bool ignoreCase)
        {
            if (Same(value, "CNY", ignoreCase))
            {
                return CurrencyKind.CNY;
            }
            else if (Same(value, "USD", ignoreCase))
            {
                return CurrencyKind.USD;
            }
            else
            {
                // E.g. "1" gives USD, "2" throws InvalidCastException, and a null value parses to
                // 0 and gives CNY.
                switch (System.Convert.ToInt32(value))
                {
                    case 0:
                        return CurrencyKind.CNY;
                    case 1:
                        return CurrencyKind.USD;
                    default:
                        throw new InvalidCastException();
                }
            }
        }

        private static bool Same(string value, string name, bool ignoreCase)
        {
            return string.Equals(value, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }

        /// <summary>
        /// Dispatches on typeof(T); the cast through object unboxes the enum returned by the
        /// matching converter into T.
        /// </summary>
        internal static T Convert<T>(string value, bool ignoreCase)
        {
            if (typeof(T) == typeof(AdType))
            {
                return (T)(object)ToAdType(value, ignoreCase);
            }
            else if (typeof(T) == typeof(AdMethod))
            {
                return (T)(object)ToAdMethod(value, ignoreCase);
            }
            else if (typeof(T) == typeof(CurrencyKind))
            {
                return (T)(object)ToCurrency(value, ignoreCase);
            }
            else
            {
                throw new InvalidCastException();
            }
        }
    }
}
