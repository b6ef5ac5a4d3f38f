using System;
using System.Globalization;
using System.Threading;
using System.Text;
using System.Web;

namespace Prirenor.BusinessEntities.Rules.Policies {
    /// <summary>
    /// Summary description for BusinessRulesUtil.
    /// </summary>
    public class BusinessRulesUtil {

        /// <summary>
        /// Places new Environment.NewLine between strings
        /// and puts quotes. Example: Input hello\nmy\ndear,
        /// Output: 'hello' + Environement.NewLine + 'my' + Environment.NewLine + 'dear'
        /// We assume that strings are spearated by \n
        /// </summary>
        /// <param name="sText">Input string</param>
        /// <returns>New parsed string</returns>
        public static string ParseNewLineString(string sText) {
            StringBuilder sbResult = new StringBuilder();
            // Split never returns an empty array, so the Length == 0 branch never runs.
            string[] strings = sText.Split("\n".ToCharArray());
            if (strings.Length == 0) {
                return quoteString(sText);
            }
            if (strings.Length == 1) {
                return quoteString(strings[0]);
            }
            bool bFirst = true;
            foreach (string str in strings) {
                if (bFirst) {
                    bFirst = false;
                }
                else {
                    sbResult.Append(" + Environment.NewLine + ");
                }
                // Pieces are wrapped in quotes as they are; a quote inside a piece is not escaped.
                sbResult.Append("'").Append(str).Append("'");
            }

            return sbResult.ToString();
        }

        /// <summary>
        /// Does the oposite of the method ParseNewLineString
        /// </summary>
        /// <param name="sText">Input string</param>
        /// <returns>New parsed string</returns>
        public static string UnParseNewLineString(string sText) {
            // Removes the quotes placed around the pieces, keeping quotes inside the text.
            string sResult = sText.Replace("' + Environment.NewLine + '", "\n");
            if (sResult.Length > 1 && sResult.StartsWith("'") && sResult.EndsWith("'")) {
                sResult = sResult.Substring(1, sResult.Length - 2);
            }
            return sResult;
        }

        /// <summary>
        /// Quotes a string with simple quotes if it is not already quoted
        /// </summary>
        /// <param name="text">The text to quote</param>
        public static string quoteString(string text) {
            string sResult = text;
            // Empty text is returned unquoted; only the first character is checked, so "'abc"
            // stays unchanged.
            if (text.Length > 0) {
                if (!text.Substring(0, 1).Equals("'")) {
                    sResult = "'" + text + "'";
                }
            }
            return sResult;
        }

        /// <summary>
        /// Quotes a string with double quotes if it is not already quoted
        /// </summary>
        /// <param name="text">The text to quote</param>
        public static string doubleQuoteString(string text) {
            string sResult = text;
            if (text.Length > 0) {
                if (!text.Substring(0, 1).Equals("\"")) {
                    sResult = "\"" + text + "\"";
                }
            }
            return sResult;
        }

        public static string EscapeBackSlash(string text) {
            // Every '\' is escaped using C# and .NET escaping, so '\' becomes '\\'.
            return text.Replace(@"\", EscapedBackSlash);
        }

        public static string EscapeSingleQuote(string text) {
            // Replace already escaped single quotes -> \'.
            text = text.Replace(@"\'", ALREADY_ESCAPED_PLACEHOLDER);

            // Second, replace unescaped single quotes. This will convert "something's" into "something\'s".
            text = text.Replace(@"'", @"\'");
            // Last, replace the placeholders with the escaped quote '\'
            text = text.Replace(ALREADY_ESCAPED_PLACEHOLDER, @"\'");
            return text;
        }

        public static string EscapeDoubleQuote(string text) {
            // Replace already escaped double quotes -> \".
            text = text.Replace(@"\""", ALREADY_ESCAPED_PLACEHOLDER);

            // Second, replace unescaped double quotes. This will convert 'a "string"' into 'a \"string\"'.
            text = text.Replace(@"""", @"\""");
            // Last, replace the placeholders with the escaped quote '\"'
            text = text.Replace(ALREADY_ESCAPED_PLACEHOLDER, @"\""");
            return text;
        }

        public static string UnescapeQuotes(string rawString) {
            if (string.IsNullOrEmpty(rawString))
            {
                return string.Empty;
            }
            return rawString.Replace("\\\"", "\"").Replace("\\'", "'");
        }

        /// <summary>
        /// Unquotes a string if it is already quoted
        /// </summary>
        /// <param name="text">The text to unquote</param>
        public static string unquoteString(string text) {
            string sResult = text;
            if (text.Length > 0) {
                if (text.Substring(0, 1).Equals("'") || text.Substring(0, 1).Equals("\"")) {
                    // Assumes a matching closing quote and drops the last character without
                    // checking it; a single quote character alone throws.
                    sResult = text.Substring(1, text.Length - 2);
                }
            }
            return sResult;
        }

        /// <summary>
        /// DeSerializes the string representation of the value
        /// </summary>
        /// <param name="sValue">Serialized value</param>
        /// <returns>A string value to represent the serialized value, to be stored on our XML file</returns>
        public static string deserializeDecimalValue(string sValue) {
            if (string.IsNullOrWhiteSpace(sValue))
            {
                // Example: under a culture using "," this returns "0,0".
                return "0" + Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberDecimalSeparator + "0";
            }

            return FormatNumericValueToCulture(sValue, Thread.CurrentThread.CurrentUICulture);
        }

        public static decimal DeserializeDecimalValue(string sValue) {
            if (string.IsNullOrWhiteSpace(sValue))
            {
                return decimal.Zero;
            }

            return Convert.ToDecimal(FormatNumericValueToCulture(sValue, Thread.CurrentThread.CurrentUICulture), Thread.CurrentThread.CurrentUICulture);
        }

        public static double DeserializeDoubleValue(string sValue) {
            if (string.IsNullOrWhiteSpace(sValue))
            {
                return 0d;
            }

            return Convert.ToDouble(FormatNumericValueToCulture(sValue, Thread.CurrentThread.CurrentUICulture), Thread.CurrentThread.CurrentUICulture);
        }

        /// <summary>
        /// Serializes the string representation of the value  to this way: int:1234567890,dec:0 
        /// and it may be used for internal purposes
        /// </summary>
        /// <returns>A serialized string of the value</returns>
        public static string serializeDecimalValue(string sValue) {
            if (sValue == null || sValue.Length == 0) {
                return "int:0,dec:0";
            }

            string thousandsSeparator = ",";
            string decimalSeparator = ".";

            // If the value is not alredy serialized then we serialize it
            if (!(sValue.Contains(INT_TAG) && sValue.Contains(DEC_TAG))) {
                // Both "," and "." become the culture's decimal separator, so a thousands
                // separator is read as a decimal point: "1,234.5" does not parse.
                sValue = sValue.Replace(thousandsSeparator, Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberDecimalSeparator);
                sValue = sValue.Replace(decimalSeparator, Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberDecimalSeparator);
                double numberValue = Convert.ToDouble(sValue, Thread.CurrentThread.CurrentUICulture);
                bool isNegative = numberValue < 0;
                double dblInt = Math.Floor(Math.Abs(numberValue));
                double dblDec = (Math.Abs(numberValue) - Math.Floor(Math.Abs(numberValue)));
                // When there is no separator IndexOf returns -1 and decSize becomes length plus
                // one; the rounding is capped at 15 digits, Math.Round's limit for doubles.
                int decSize = sValue.Length - sValue.IndexOf(Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberDecimalSeparator);
                dblDec = Math.Round(dblDec, (decSize > 15 ? 15 : decSize));

                if (isNegative) {
                    dblInt = 0 - dblInt;
                }

                string intText = isNegative && dblInt == 0 ? "-0" : dblInt.ToString();

                if (dblDec == 0) {
                    return INT_TAG + intText + DEC_TAG + "0";
                }

                else {
                    // Substring(2) removes the leading "0."; example: 12.25 gives
                    // "int:12,dec:25".
                    return INT_TAG + intText + DEC_TAG + dblDec.ToString("0.###############", CultureInfo.InvariantCulture).Substring(2);
                }
            }

            else {
                return sValue;
            }
        }

        /// <summary>
        /// Serializes a date time value (this way: yyyy-MM-ddTHH:mm:sszzz) 
        /// and it may be used for internal purposes
        /// </summary>
        public static string serializeDateTimeValue(DateTime dtValue) {
            return dtValue.ToString(DATETIME_FORMAT_UTC);
        }

        /// <summary>
        /// Serializes a date time value (this way: yyyy-MM-ddTHH:mm:sszzz) 
        /// and it may be used for internal purposes
        /// </summary>
        public static string serializeDateTimeValueToUTC(DateTime dtValue) {
            // Serialize value to "yyyy-MM-ddTHH:mm:sszzz" which is always the input format
            return dtValue.ToString(DATETIME_FORMAT_UTC);
        }

        /// <summary>
        /// The culture-aware parse is tried first, then the default culture; if both fail, the
        /// exception escapes.
        /// </summary>
        public static string serializeDateTimeValue(string sValue) {
            try {
                return serializeDateTimeValue(Convert.ToDateTime(sValue, Thread.CurrentThread.CurrentUICulture));
            }
            catch { return serializeDateTimeValue(Convert.ToDateTime(sValue)); }
        }

        public static string serializeDateTimeValueToUTC(string sValue) {
            try {
                return serializeDateTimeValueToUTC(Convert.ToDateTime(sValue, Thread.CurrentThread.CurrentUICulture));
            }
            catch { return serializeDateTimeValueToUTC(Convert.ToDateTime(sValue)); }
        }

        public static DateTime deserializeDateTimeValue(string sValue) {
            return deserializeDateTimeValue(sValue, Thread.CurrentThread.CurrentUICulture);
        }

        /// <summary>
        /// Deserializes the string representation of a date time value (yyyy#MM#dd#HH#mm#ss or a culture format)
        /// </summary>
        public static DateTime deserializeDateTimeValue(string sValue, System.Globalization.CultureInfo culture) {
            DateTime result;
            // Any "#" selects the exact "yyyy#MM#dd#HH#mm#ss" format; ParseExact throws if the
            // text does not match.
            if (sValue.Contains("#")) {
                return DateTime.ParseExact(sValue, DATETIME_FORMAT, culture);
            }
            else {
                // The text is lowercased and dotted "a.m."/"p.m." forms are turned into AM/PM so
                // standard parsing accepts them.
                sValue = sValue.ToLower().Replace("a. m.", "AM");
                sValue = sValue.ToLower().Replace("a.m.", "AM");
                sValue = sValue.ToLower().Replace("p. m.", "PM");
                sValue = sValue.ToLower().Replace("p.m.", "PM");
                if (!DateTime.TryParse(sValue, culture, DateTimeStyles.None, out result)) {
                    try {
                        return Convert.ToDateTime(sValue, culture);
                    }
                    catch {
                        try { return Convert.ToDateTime(sValue); }
                        catch (Exception) { return result; }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Converts a date to a format using the current culture
        /// </summary>
        /// <param name="sValue">The date to convert</param>
        /// <param name="sFormat">The format</param>
        public static string convertDateTimeValue(string sValue, string sFormat) {
            string sConvertedValue = "";
            try {
                DateTime dt = Convert.ToDateTime(sValue, Thread.CurrentThread.CurrentUICulture);
                sConvertedValue = dt.ToString(sFormat, Thread.CurrentThread.CurrentUICulture);
            }
            catch {
                try { sConvertedValue = Convert.ToDateTime(sValue).ToString(sFormat); }
                catch { }
            }
            return sConvertedValue;
        }

        /// <summary>
        /// Converts a date to the UTC format using the current culture
        /// </summary>
        /// <param name="sValue">The date to convert</param>
        public static string convertDateTimeValueToUTC(string sValue) {
            string sConvertedValue = "";
            try {
                DateTime dt = Convert.ToDateTime(sValue, Thread.CurrentThread.CurrentUICulture);
                sConvertedValue = dt.ToString(DATETIME_FORMAT_UTC);
            }
            catch {
                try { sConvertedValue = Convert.ToDateTime(sValue).ToString(DATETIME_FORMAT_UTC); }
                catch { }
            }
            return sConvertedValue;
        }


        private static string FormatNumericValueToCulture(string sValue, CultureInfo culture) {
            string newValue = sValue;
            // Example: "int:12,dec:5" becomes "12" + separator + "5".
            if (sValue.Contains(INT_TAG) && sValue.Contains(DEC_TAG)) {
                int decPos = sValue.IndexOf(DEC_TAG);
                newValue = sValue.Substring(INT_TAG.Length, decPos - INT_TAG.Length);
                newValue += culture.NumberFormat.NumberDecimalSeparator;
                newValue += sValue.Substring(decPos + DEC_TAG.Length);
            }
            // Every "." and "," is replaced with the current UI culture's decimal separator, not
            // with that of the culture argument.
            newValue = newValue.Replace(".", Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberDecimalSeparator).Replace(",", Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberDecimalSeparator);
            return newValue;
        }

        /// <summary>
        /// Encodes one backslash as the escaped pair "\\".
        /// </summary>
        private static readonly string EscapedBackSlash = HttpUtility.JavaScriptStringEncode(@"\");

        const string INT_TAG = "int:";
        const string DEC_TAG = ",dec:";
        const string DATETIME_FORMAT = "yyyy#MM#dd#HH#mm#ss";
        const string DATETIME_FORMAT_UTC = "yyyy-MM-ddTHH:mm:sszzz";

        private const string ALREADY_ESCAPED_PLACEHOLDER = "<A_E_😊>"; // A_E = Already_Escaped
    }
}
