/*
 * Builds CultureInfo objects for formatting from application settings. CurrentUICulture creates a
 * specific culture from the GlobalCulture setting, falling back to en-US, and overrides its date
 * and time patterns with any non-empty pattern settings. CurrencyCulture starts from that result,
 * then sets currency and number digits, separators, group size and symbol. Every setting is read
 * through ReadAppSettings, which turns a missing or empty value into a default. Each property call
 * builds a new culture instance, so a caller can change the result without affecting later calls.
 */
using System;
using System.Globalization;
using Prirenor.Settings;
namespace PrireNor.WFES.Util
{
    /// <summary>
    /// Return current culture reading setset object
    /// </summary>
    public class CCulture
    {
        /// <summary>
        /// Return the current UI Culture info
        /// </summary>
        public static CultureInfo CurrentUICulture
        {
            get
            {
                // With no default given, a missing key reads as an empty string, so the Length
                // check alone is enough to select en-US.
                string sCultureName = CCulture.ReadAppSettings("GlobalCulture");
                if (sCultureName.Length == 0)
                    sCultureName = "en-US";
                // CreateSpecificCulture returns a writable instance, which the pattern and number
                // assignments below need.
                CultureInfo ciReturn = CultureInfo.CreateSpecificCulture(sCultureName);

                string sShortTimePattern = CCulture.ReadAppSettings("GlobalCultureShortTimePattern", "");
                if (sShortTimePattern != "")
                {
                    // The long time pattern gets the same value as the short one, so "T" and "t"
                    // print alike; with "HH:mm" both print 14:05.
                    ciReturn.DateTimeFormat.ShortTimePattern = sShortTimePattern;
                    ciReturn.DateTimeFormat.LongTimePattern = sShortTimePattern;
                }
                string sShortDatePattern = CCulture.ReadAppSettings("GlobalCultureShortDatePattern", "");
                if (sShortDatePattern != "")
                    ciReturn.DateTimeFormat.ShortDatePattern = sShortDatePattern;
                string sLongDatePattern = CCulture.ReadAppSettings("GlobalCultureLongDatePattern", "");
                if (sLongDatePattern != "")
                    ciReturn.DateTimeFormat.LongDatePattern = sLongDatePattern;

                return ciReturn;
            }
        }

        /// <summary>
        /// Return the current Currency culture info
        /// </summary>
        public static CultureInfo CurrencyCulture
        {
            get
            {
                // ciCulture is a second, unmodified copy of the GlobalCulture culture and is used
                // only as the source of fallback values. It stays null when GlobalCulture is
                // empty, so every else-if branch is skipped and ciReturn keeps its en-US values.
                CultureInfo ciReturn = CurrentUICulture;
                CultureInfo ciCulture = null;

                string sCultureName = CCulture.ReadAppSettings("GlobalCulture");
                if (sCultureName.Length != 0)
                    ciCulture = CultureInfo.CreateSpecificCulture(sCultureName);

                string sCurrencyDecimalDigits = CCulture.ReadAppSettings("CurrencyCultureCurrencyDecimalDigits", "");
                if (sCurrencyDecimalDigits != "")
                {
                    // Each currency setting goes into both the Currency and Number fields, so "N"
                    // formatting matches currency formatting; Convert.ToInt32 throws
                    // FormatException on non-numeric text.
                    ciReturn.NumberFormat.CurrencyDecimalDigits = Convert.ToInt32(sCurrencyDecimalDigits);
                    ciReturn.NumberFormat.NumberDecimalDigits = Convert.ToInt32(sCurrencyDecimalDigits);
                }
                else if (sCultureName.Length != 0)
                {
                    // Without a setting, the culture's currency value is copied into both fields;
                    // for de-DE that means 2 digits, "," as the decimal separator and "." as the
                    // group separator.
                    ciReturn.NumberFormat.CurrencyDecimalDigits = ciCulture.NumberFormat.CurrencyDecimalDigits;
                    ciReturn.NumberFormat.NumberDecimalDigits = ciCulture.NumberFormat.CurrencyDecimalDigits;
                }
                string sCurrencyDecimalSeparator = CCulture.ReadAppSettings("CurrencyCultureCurrencyDecimalSeparator", "");
                if (sCurrencyDecimalSeparator != "")
                {
                    ciReturn.NumberFormat.CurrencyDecimalSeparator = sCurrencyDecimalSeparator;
                    ciReturn.NumberFormat.NumberDecimalSeparator = sCurrencyDecimalSeparator;
                }
                else if (sCultureName.Length != 0)
                {
                    ciReturn.NumberFormat.CurrencyDecimalSeparator = ciCulture.NumberFormat.CurrencyDecimalSeparator;
                    ciReturn.NumberFormat.NumberDecimalSeparator = ciCulture.NumberFormat.CurrencyDecimalSeparator;
                }

                string sCurrencyGroupSeparator = CCulture.ReadAppSettings("CurrencyCultureCurrencyGroupSeparator", "");
                if (sCurrencyGroupSeparator != "")
                {
                    ciReturn.NumberFormat.CurrencyGroupSeparator = sCurrencyGroupSeparator;
                    ciReturn.NumberFormat.NumberGroupSeparator = sCurrencyGroupSeparator;
                }
                else if (sCultureName.Length != 0)
                {
                    ciReturn.NumberFormat.CurrencyGroupSeparator = ciCulture.NumberFormat.CurrencyGroupSeparator;
                    ciReturn.NumberFormat.NumberGroupSeparator = ciCulture.NumberFormat.CurrencyGroupSeparator;
                }

                // This check runs only after both separators are final, so settings that make them
                // equal, such as "," for both, end the build with an exception.
                if (ciReturn.NumberFormat.CurrencyGroupSeparator == ciReturn.NumberFormat.CurrencyDecimalSeparator)
                    throw new Exception(string.Format("'Currency Group Separator' must be different from 'Currency Decimal Separator' ('{0}')",
                                                                        ciReturn.NumberFormat.CurrencyGroupSeparator));

                string sCurrencyGroupSize = CCulture.ReadAppSettings("CurrencyCulture_CurrencyGroupSize", "");
                if (sCurrencyGroupSize != "")
                {
                    // Index 0 of the array is changed and the array is assigned back through the
                    // setter; a setting of 4 prints 1234567 as 123,4567.
                    int[] aiCurrencyGroupSizes = ciReturn.NumberFormat.CurrencyGroupSizes;
                    aiCurrencyGroupSizes[0] = Convert.ToInt32(sCurrencyGroupSize);
                    ciReturn.NumberFormat.CurrencyGroupSizes = aiCurrencyGroupSizes;
                    int[] aiNumberGroupSizes = ciReturn.NumberFormat.NumberGroupSizes;
                    aiNumberGroupSizes[0] = Convert.ToInt32(sCurrencyGroupSize);
                    ciReturn.NumberFormat.NumberGroupSizes = aiNumberGroupSizes;
                }
                else if (sCultureName.Length != 0)
                {
                    ciReturn.NumberFormat.CurrencyGroupSizes[0] = ciCulture.NumberFormat.CurrencyGroupSizes[0];
                    ciReturn.NumberFormat.NumberGroupSizes[0] = ciCulture.NumberFormat.CurrencyGroupSizes[0];
                }

                string sCurrencySymbol = CCulture.ReadAppSettings("CurrencyCultureCurrencySymbol", "");
                if (sCurrencySymbol != "")
                    ciReturn.NumberFormat.CurrencySymbol = sCurrencySymbol;
                else if (sCultureName.Length != 0)
                    ciReturn.NumberFormat.CurrencySymbol = ciCulture.NumberFormat.CurrencySymbol;

                // Each case picks the .NET negative pattern that puts a leading minus before the
                // positive layout: 0 maps to 1 "-$n", 1 maps to 5 "-n$", 2 maps to 9 "-$ n" and 3
                // maps to 8 "-n $".
                switch (ciReturn.NumberFormat.CurrencyPositivePattern)
                {
                    case 0: // "$n", It will be suffixed by a minus on client side
                        ciReturn.NumberFormat.CurrencyNegativePattern = 1;
                        break;
                    case 1: //"n$", It will be suffixed by a minus on client side
                        ciReturn.NumberFormat.CurrencyNegativePattern = 5;
                        break;
                    case 2: //"$ n", It will be suffixed by a minus on client side
                        ciReturn.NumberFormat.CurrencyNegativePattern = 9;
                        break;
                    case 3: //" n$", It will be suffixed by a minus on client side
                        ciReturn.NumberFormat.CurrencyNegativePattern = 8;
                        break;
                    default: //Other, It will be suffixed by a minus on client side
                        ciReturn.NumberFormat.CurrencyNegativePattern = 1;
                        break;
                }

                return ciReturn;
            }
        }

        private static string ReadAppSettings(string sKey)
        {
            return ReadAppSettings(sKey, "");
        }
        private static string ReadAppSettings(string sKey, string sDefaultValue)
        {
            // Every caller passes "" as the default, so each read returns a non-null string.
            string sValue = CSettingsFactory.Settings[sKey];
            if (sValue == null || sValue == "")
                sValue = sDefaultValue;

            return sValue;
        }

    }
}
