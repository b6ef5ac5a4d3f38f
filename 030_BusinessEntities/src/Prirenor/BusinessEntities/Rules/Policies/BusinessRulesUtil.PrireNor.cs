/*
 * Static helpers for rule text. They quote and unquote literals, split multi-line text into quoted
 * pieces joined by Environment.NewLine, and convert numbers and dates between a stored form and
 * the current UI culture. Numbers are stored as "int:<integer>,dec:<fraction digits>" and dates as
 * "yyyy#MM#dd#HH#mm#ss". The deserialize methods accept either these stored forms or plain culture
 * text. Each culture-dependent step reads the calling thread's CurrentUICulture, so results depend
 * on the thread that makes the call.
 */
using System;
using System.Globalization;
using System.Text;
using System.Threading;

namespace PrireNor.BusinessEntities.Rules.Policies
{
    public class BusinessRulesUtil
    {
        #region Constants

        const string INT_TAG = "int:";
        const string DEC_TAG = ",dec:";
        const string DATETIME_FORMAT = "yyyy#MM#dd#HH#mm#ss";

        #endregion

        public static string ParseNewLineString(string sText)
        {
            StringBuilder sRet = new StringBuilder();
            string[] sTokens = sText.Split('\n');

            // Split on '\n' yields at least one element; when there is only one piece, the text is
            // quoted only if it does not already start with a single quote.
            if (sTokens.Length == 0)
            {
                return quoteString(sText);
            }
            else if (sTokens.Length == 1)
            {
                return quoteString(sTokens[0]);
            }
            else
            {
                // Each piece after the first is preceded by the join text, and every piece is
                // wrapped in single quotes even if it already has them, so "a\nb" gives 'a' +
                // Environment.NewLine + 'b'.
                bool isFirst = true;
                foreach (string sToken in sTokens)
                {
                    if (isFirst)
                    {
                        isFirst = false;
                    }
                    else
                    {
                        sRet.Append(" + Environment.NewLine + ");
                    }
                    sRet.Append("'").Append(sToken).Append("'");
                }
            }

            return sRet.ToString();
        }

        public static string UnParseNewLineString(string sText)
        {
            // Removes the quotes placed around the pieces, keeping quotes inside the text.
            string resultText = sText.Replace("' + Environment.NewLine + '", "\n");
            // Example: "'a' + Environment.NewLine + 'b'" becomes "'a\nb'" after the replace, and
            // stripping the outer quotes gives "a\nb"; the length check keeps a lone "'"
            // unchanged.
            if (resultText.Length > 1 && resultText.StartsWith("'") && resultText.EndsWith("'"))
            {
                resultText = resultText.Substring(1, resultText.Length - 2);
            }
            return resultText;
        }

        public static string quoteString(string text)
        {
            string resultText = text;
            // Empty text, or text already starting with a single quote, is returned unchanged;
            // otherwise "abc" becomes "'abc'".
            if (text.Length > 0 && !text.Substring(0, 1).Equals("'"))
            {
                resultText = "'" + text + "'";
            }
            return resultText;
        }

        public static string doubleQuoteString(string text)
        {
            string resultText = text;
            if (text.Length > 0 && !text.Substring(0, 1).Equals("\""))
            {
                resultText = "\"" + text + "\"";
            }
            return resultText;
        }

        public static string unquoteString(string text)
        {
            string resultText = text;
            if (text.Length > 0)
            {
                // The first and last characters are dropped whenever the first is a single or
                // double quote, so "'abc'" gives "abc".
                if (text.Substring(0, 1).Equals("'") || text.Substring(0, 1).Equals("\""))
                {
                    resultText = text.Substring(1, text.Length - 2);
                }
            }
            return resultText;
        }

        #region Numeric and DateTime Serialization

        /// <summary>
        /// Deserialize a numeric value
        /// </summary>
        public static string deserializeDecimalValue(string sValue)
        {
            if(string.IsNullOrWhiteSpace(sValue))
            {
                // Blank input becomes zero written with the culture's separator, for example "0,0"
                // when that separator is a comma.
                return "0" + Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberDecimalSeparator + "0";
            }
            return FormatNumericValueToCulture(sValue, Thread.CurrentThread.CurrentUICulture);
        }

        /// <summary>
        ///  Deserialize a numeric value
        /// </summary>
        public static decimal DeserializeDecimalValue(string sValue)
        {
            if (String.IsNullOrWhiteSpace(sValue))
            {
                return 0m;
            }

            string deserializedValue = FormatNumericValueToCulture(sValue, Thread.CurrentThread.CurrentUICulture);

            // With a comma-separator culture, "int:3,dec:25" is rebuilt as "3,25" and parsed as
            // 3.25m.
            return Convert.ToDecimal(deserializedValue, Thread.CurrentThread.CurrentUICulture);
        }

        /// <summary>
        /// Deserialize a double value
        /// </summary>
        public static double DeserializeDoubleValue(string sValue)
        {
            if (String.IsNullOrWhiteSpace(sValue))
            {
                return 0;
            }

            string deserializedValue = FormatNumericValueToCulture(sValue, Thread.CurrentThread.CurrentUICulture);

            return Convert.ToDouble(deserializedValue, Thread.CurrentThread.CurrentUICulture);
        }

        /// <summary>
        /// Serializes a numerical value using the int; dec format
        /// </summary>
        public static string serializeDecimalValue(string sValue)
        {
            if (sValue == null || sValue.Length == 0)
            {
                return INT_TAG + "0" + DEC_TAG + "0";
            }

            string commaString = ",";
            string pointString = ".";

            // Text that already contains both tags is returned as is. Any other text has each ','
            // and '.' turned into the UI decimal separator before it is parsed as a double.
            if (!sValue.Contains(INT_TAG) || !sValue.Contains(DEC_TAG))
            {
                sValue = sValue.Replace(commaString, Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberDecimalSeparator);
                sValue = sValue.Replace(pointString, Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberDecimalSeparator);

                double intValue = Convert.ToDouble(sValue, Thread.CurrentThread.CurrentUICulture);
                bool isNegative = intValue < 0;
                // The parts are taken from the absolute value: 3.25 gives intPart 3 and decPart
                // 0.25.
                double intPart = Math.Floor(Math.Abs(intValue));
                double decPart = Math.Abs(intValue) - Math.Floor(Math.Abs(intValue));

                // decimalLen counts from the separator to the end, so "3.25" gives 4 - 1 = 3. With
                // no separator, IndexOf returns -1 and the count is the length plus one. The cap
                // of 15 matches the most digits Math.Round accepts for a double.
                int decimalSeparatorIndex = sValue.IndexOf(Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberDecimalSeparator);
                int decimalLen = sValue.Length - decimalSeparatorIndex;
                decimalLen = decimalLen > 15 ? 15 : decimalLen;
                decPart = Math.Round(decPart, decimalLen);

                if(isNegative)
                {
                    // Negative values keep the sign on the integer part only: -3.25 becomes
                    // "int:-3,dec:25", and -0.5 becomes "int:-0,dec:5".
                    intPart = 0 - intPart;
                }

                string intText = isNegative && intPart == 0 ? "-0" : intPart.ToString();

                // A whole number such as 7 is stored as "int:7,dec:0".
                if (decPart == 0)
                {
                    return INT_TAG + intText + DEC_TAG + "0";
                }

                // Substring(2) drops the leading "0." of the fraction, written without exponent.
                return INT_TAG + intText + DEC_TAG + decPart.ToString("0.###############", CultureInfo.InvariantCulture).Substring(2);
            }
            return sValue;
        }

        /// <summary>
        /// Serializes a DateTime value
        /// </summary>
        public static string serializeDateTimeValue(DateTime dtValue)
        {
            // The '#' characters are copied literally between zero-padded fields, and HH gives a
            // 24-hour clock.
            return dtValue.ToString(DATETIME_FORMAT);
        }

        public static string serializeDateTimeValue(string sValue)
        {
            try
            {
                // Parsing in the UI culture is tried first. If that throws, the value is parsed in
                // the thread's current culture, and an exception from that second parse
                // propagates.
                return serializeDateTimeValue(Convert.ToDateTime(sValue, Thread.CurrentThread.CurrentUICulture));
            }
            catch (Exception)
            {
                return serializeDateTimeValue(Convert.ToDateTime(sValue));
            }
        }

        /// <summary>
        /// Deserializes a serialized DateTime value in the specified format
        /// </summary>
        public static DateTime deserializeDateTimeValue(string sValue)
        {
            return deserializeDateTimeValue(sValue, Thread.CurrentThread.CurrentUICulture);
        }

        /// <summary>
        /// Deserializes a serialized DateTime value in the specified format (Culture passed as a parameter)
        /// </summary>
        public static DateTime deserializeDateTimeValue(string sValue, CultureInfo culture)
        {
            // Any '#' marks the stored form, which must match DATETIME_FORMAT exactly or
            // ParseExact throws. Other text goes through TryParse in the given culture.
            if (sValue.Contains("#"))
            {
                return DateTime.ParseExact(sValue, DATETIME_FORMAT, culture);
            }
            DateTime convertedFormat;

            bool couldConvert = DateTime.TryParse(sValue, culture, DateTimeStyles.None, out convertedFormat);

            DateTime dtRet;
            // When TryParse fails, Convert.ToDateTime is tried in the given culture and then in
            // the thread's current culture; a failure in the last attempt propagates.
            if (!couldConvert)
            {
                try
                {
                    dtRet = Convert.ToDateTime(sValue, culture);
                }
                catch (Exception)
                {
                    dtRet = Convert.ToDateTime(sValue);
                }
            }
            else
            {
                return convertedFormat;
            }
            return dtRet;
        }

        /// <summary>
        /// Converts a datetime value in the format passed by parameter to the current UI culture
        /// </summary>
        public static string convertDateTimeValue(string sValue, string sFormat)
        {
            string sRet = "";
            try
            {
                DateTime dtRet = Convert.ToDateTime(sValue, Thread.CurrentThread.CurrentUICulture);
                sRet = dtRet.ToString(sFormat, Thread.CurrentThread.CurrentUICulture);
            }
            catch (Exception)
            {
                // If both parses fail, the result stays an empty string instead of an exception.
                try
                {
                    sRet = Convert.ToDateTime(sValue).ToString(sFormat);
                }
                catch (Exception) { }
            }

            return sRet;
        }

        private static string FormatNumericValueToCulture(string sValue, CultureInfo culture)
        {
            string retValue = sValue;
            // Only text with both tags is rebuilt, so "int:-3,dec:25" becomes "-3" plus the
            // separator plus "25". Afterwards every '.' and ',' becomes the thread's UI separator,
            // not the separator of the culture argument.
            if (sValue.Contains(INT_TAG) && sValue.Contains(DEC_TAG))
            {
                int endInt = sValue.IndexOf(DEC_TAG);

                retValue = sValue.Substring(INT_TAG.Length, endInt - INT_TAG.Length);
                retValue += culture.NumberFormat.NumberDecimalSeparator;
                retValue += sValue.Substring(endInt + DEC_TAG.Length);
            }

            retValue = retValue.Replace(".", Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberDecimalSeparator)
                               .Replace(",", Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberDecimalSeparator);

            return retValue;
        }

        #endregion
    }
}
