/*
 * Builds the CultureInfo objects the application formats with. It starts from the culture named by
 * the GlobalCulture setting, or en-US when that is unset, and overrides date, time and number
 * details from further settings read through CSettingsFactory.Settings. CurrentUICulture creates a
 * new culture on every read and applies the date and time patterns. CurrencyCulture takes that
 * result and layers the currency and number settings on top, falling back to a second, untouched
 * copy of the GlobalCulture culture. Both getters rely on ReadAppSettings, which turns a missing
 * or empty setting into a default, so every check here compares against the empty string.
 */
namespace PrireNor.Commons.Culture
{
    using System;
    using System.Globalization;
    using Prirenor.Settings;

    /// <summary>
    /// Esta clase es usada para obtener la cultura actual donde se esta ejecutando 
    /// el multi-cultureller
    /// </summary>
    public class CCulture
    {
        /// <summary>
        /// Gets the current UI culture.
        /// </summary>
        /// <value>The current UI culture.</value>
        public static CultureInfo CurrentUICulture
        {
            // A new CultureInfo is built on each read, so a caller may change what it gets without
            // affecting other callers, and a changed setting shows up on the next read.
            // CreateSpecificCulture throws CultureNotFoundException when the setting names no
            // known culture.
            get
            {
                string strGlobalCulture = ReadAppSettings("GlobalCulture");
                // ReadAppSettings returns the empty string, never null, for a missing key, so a
                // Length check is enough. For example, with GlobalCulture unset the culture is
                // en-US.
                if (strGlobalCulture.Length == 0)
                {
                    //Start default culture it's only EN-US
                    strGlobalCulture = "en-US";
                    //End default culture it's only EN-US
                }

                //Create global culture object based on web.config settings
                CultureInfo GlobalCulture = CultureInfo.CreateSpecificCulture(strGlobalCulture);

                //Apply ShortTimePattern
                string strShortTimePattern = ReadAppSettings("GlobalCultureShortTimePattern", "");
                if (strShortTimePattern != "")
                {
                    // One setting drives both time patterns. With GlobalCultureShortTimePattern
                    // set to HH:mm, long time formatting also drops the seconds.
                    GlobalCulture.DateTimeFormat.ShortTimePattern = strShortTimePattern;
                    GlobalCulture.DateTimeFormat.LongTimePattern = strShortTimePattern;
                }

                //Apply ShortDatePattern
                string strShortDatePattern = ReadAppSettings("GlobalCultureShortDatePattern", "");
                if (strShortDatePattern != "")
                {
                    GlobalCulture.DateTimeFormat.ShortDatePattern = strShortDatePattern;
                }

                //Apply LongDatePattern
                string strLongDatePattern = ReadAppSettings("GlobalCultureLongDatePattern", "");
                if (strLongDatePattern != "")
                {
                    GlobalCulture.DateTimeFormat.LongDatePattern = strLongDatePattern;
                }

                return GlobalCulture;
            }
        }

        /// <summary>
        /// Gets the currency culture.
        /// </summary>
        /// <value>The currency culture.</value>
        public static CultureInfo CurrencyCulture
        {
            // Starts from the CurrentUICulture result, so the date and time overrides are kept. It
            // then applies currency settings in a fixed order: decimal digits, decimal separator,
            // group separator, the separator check, group size, symbol and finally the negative
            // pattern.
            get
            {
                CultureInfo CurUICulture = CurrentUICulture;

                //Ser WGlobalCulture if not defined in Web.Config uses a default culture empty
                string strGlobalCulture = ReadAppSettings("GlobalCulture");
                // wGlobalCulture is created only when GlobalCulture is set. Every else-if branch
                // below tests the same Length condition before reading it, so it is never
                // dereferenced while null.
                CultureInfo wGlobalCulture = null;
                if (strGlobalCulture.Length != 0)
                {
                    wGlobalCulture = CultureInfo.CreateSpecificCulture(strGlobalCulture);
                }

                //Apply Decimal digits
                string strCurrencyDecimalDigits = ReadAppSettings("CurrencyCultureCurrencyDecimalDigits", "");
                if (strCurrencyDecimalDigits != "")
                {
                    // Currency and plain number digits are set together, so N and C formatting
                    // round the same way. Convert.ToInt32 throws FormatException on non-numeric
                    // text, and the NumberFormatInfo setters reject counts outside 0 to 99.
                    CurUICulture.NumberFormat.CurrencyDecimalDigits = Convert.ToInt32(strCurrencyDecimalDigits);
                    CurUICulture.NumberFormat.NumberDecimalDigits = Convert.ToInt32(strCurrencyDecimalDigits);
                }
                else if (strGlobalCulture.Length != 0)
                {
                    CurUICulture.NumberFormat.CurrencyDecimalDigits = wGlobalCulture.NumberFormat.CurrencyDecimalDigits;
                    CurUICulture.NumberFormat.NumberDecimalDigits = wGlobalCulture.NumberFormat.CurrencyDecimalDigits;
                }

                //Apply Decimal separator
                string strCurrencyDecimalSeparator = ReadAppSettings("CurrencyCultureCurrencyDecimalSeparator", "");
                if (strCurrencyDecimalSeparator != "")
                {
                    // Each separator is copied onto both the currency and the number field. The
                    // fallback also uses the culture's currency separator for the number field.
                    CurUICulture.NumberFormat.CurrencyDecimalSeparator = strCurrencyDecimalSeparator;
                    CurUICulture.NumberFormat.NumberDecimalSeparator = strCurrencyDecimalSeparator;
                }
                else if (strGlobalCulture.Length != 0)
                {
                    CurUICulture.NumberFormat.CurrencyDecimalSeparator = wGlobalCulture.NumberFormat.CurrencyDecimalSeparator;
                    CurUICulture.NumberFormat.NumberDecimalSeparator = wGlobalCulture.NumberFormat.CurrencyDecimalSeparator;
                }

                //Apply Group SepAt
                string strCurrencyGroupSeparator = ReadAppSettings("CurrencyCultureCurrencyGroupSeparator", "");
                if (strCurrencyGroupSeparator != "")
                {
                    CurUICulture.NumberFormat.CurrencyGroupSeparator = strCurrencyGroupSeparator;
                    CurUICulture.NumberFormat.NumberGroupSeparator = strCurrencyGroupSeparator;
                }
                else if (strGlobalCulture.Length != 0)
                {
                    CurUICulture.NumberFormat.CurrencyGroupSeparator = wGlobalCulture.NumberFormat.CurrencyGroupSeparator;
                    CurUICulture.NumberFormat.NumberGroupSeparator = wGlobalCulture.NumberFormat.CurrencyGroupSeparator;
                }

                //Check integrity
                if (CurUICulture.NumberFormat.CurrencyGroupSeparator == CurUICulture.NumberFormat.CurrencyDecimalSeparator)
                {
                    // This check runs after both separators are final, whichever branch set them.
                    // For example, a group separator setting of a comma on a culture whose decimal
                    // separator is also a comma fails here, instead of producing amounts that
                    // cannot be read back.
                    throw new Exception(string.Format("'Currency Group Separator' must be different from 'Currency Decimal Separator' ('{0}')", CurUICulture.NumberFormat.CurrencyGroupSeparator));
                }

                //Apply Group size
                string strCurrencyGroupSize = ReadAppSettings("CurrencyCulture_CurrencyGroupSize", "");
                // This key contains an underscore, unlike the other CurrencyCulture keys, and must
                // be spelled that way in settings to take effect.
                if (strCurrencyGroupSize != "")
                {
                    // Only the first group size changes. With a setting of 4, sizes [3] become [4]
                    // and 1234567 groups as 123,4567, while sizes such as [3,2] become [4,2] and
                    // keep their later groups.
                    CurUICulture.NumberFormat.CurrencyGroupSizes = WithFirstGroupSize(CurUICulture.NumberFormat.CurrencyGroupSizes, Convert.ToInt32(strCurrencyGroupSize));
                    CurUICulture.NumberFormat.NumberGroupSizes = WithFirstGroupSize(CurUICulture.NumberFormat.NumberGroupSizes, Convert.ToInt32(strCurrencyGroupSize));
                }
                else if (strGlobalCulture.Length != 0)
                {
                    CurUICulture.NumberFormat.CurrencyGroupSizes = WithFirstGroupSize(CurUICulture.NumberFormat.CurrencyGroupSizes, wGlobalCulture.NumberFormat.CurrencyGroupSizes[0]);
                    CurUICulture.NumberFormat.NumberGroupSizes = WithFirstGroupSize(CurUICulture.NumberFormat.NumberGroupSizes, wGlobalCulture.NumberFormat.CurrencyGroupSizes[0]);
                }

                //Apply Currency Symbol
                string strCurrencyCurrencySymbol = ReadAppSettings("CurrencyCultureCurrencySymbol", "");
                if (strCurrencyCurrencySymbol != "")
                {
                    CurUICulture.NumberFormat.CurrencySymbol = strCurrencyCurrencySymbol;
                }
                else if (strGlobalCulture.Length != 0)
                {
                    CurUICulture.NumberFormat.CurrencySymbol = wGlobalCulture.NumberFormat.CurrencySymbol;
                }

                //Apply Currency Negative Pattern based on CurrencyPositivePattern
                switch (CurUICulture.NumberFormat.CurrencyPositivePattern)
                {
                    // The negative pattern is derived from the positive one, so the minus sign
                    // leads while the symbol keeps its place and spacing: $n maps to -$n (1), n$
                    // to -n$ (5), $ n to -$ n (9) and n $ to -n $ (8). Any other value falls back
                    // to 1.
                    case 0: CurUICulture.NumberFormat.CurrencyNegativePattern = 1;
                        break;
                    case 1: CurUICulture.NumberFormat.CurrencyNegativePattern = 5;
                        break;
                    case 2: CurUICulture.NumberFormat.CurrencyNegativePattern = 9;
                        break;
                    case 3: CurUICulture.NumberFormat.CurrencyNegativePattern = 8;
                        break;
                    default: CurUICulture.NumberFormat.CurrencyNegativePattern = 1;
                        break;
                }

                return CurUICulture;
            }
        }

        /// <summary>
        /// Sets the first group size on a copy of the group sizes.
        /// </summary>
        /// <param name="sizes">The group sizes.</param>
        /// <param name="size">The first group size.</param>
        /// <returns>The updated group sizes.</returns>
        private static int[] WithFirstGroupSize(int[] sizes, int size)
        {
            // Writes size into element 0 of the passed array and returns that same array, which
            // the caller assigns back through the property setter. An empty array makes the index
            // throw IndexOutOfRangeException.
            sizes[0] = size;
            return sizes;
        }

        /// <summary>
        /// Reads the app settings.
        /// </summary>
        /// <param name="sKey">The Key to search for on config file.</param>
        /// <returns>string config.</returns>
        private static string ReadAppSettings(string sKey)
        {
            return ReadAppSettings(sKey, "");
        }

        /// <summary>
        /// Reads the app settings.
        /// </summary>
        /// <param name="sKey">The Key to search for on config file.</param>
        /// <param name="sDefaultValue">The Default Value.</param>
        /// <returns>string config.</returns>
        private static string ReadAppSettings(string sKey, string sDefaultValue)
        {
            string sValue = CSettingsFactory.Settings[sKey];

            // A key whose value is null or empty is treated like a missing one, so an empty
            // configuration entry cannot clear a setting; the default comes back instead.
            if (sValue == null || sValue == "")
            {
                sValue = sDefaultValue;
            }

            return sValue;
        }
    }
}
