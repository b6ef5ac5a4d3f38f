/*
 * Static helpers that turn a character array into a decimal and remove backslash escapes from
 * quotes in string literals.
 */
using System;
using Prirenor.Expression.Exceptions;

namespace Prirenor.Expression.Util
{
    public class Utility
    {
        private const int POINT_SEPARATOR = 46;
        private const int COMMA_SEPARATOR = 44;
        private const int ZERO_CHAR = 48;
        private const int MINUS_TOKEN = 45;

        /// <summary>
        /// Accepts an optional leading '-', digits, and at most one '.' or ',' as the decimal
        /// separator; e.g. "-12,5" builds 12, adds 5/10 and returns -12.5. Any other character or a
        /// second separator throws InvalidNumericValueException, an empty array throws on index 0,
        /// and "-" alone returns 0.
        /// </summary>
        public static decimal CharArray2Decimal(char[] incomingArray)
        {
            decimal resultDecimal = new decimal();
            decimal resultPower = 10;

            bool isFloating = false;
            bool positiveSign = true;
            int iDecimals = 0;
            int i = 0;

            if (incomingArray[0] == MINUS_TOKEN)
            {
                positiveSign = false;
                i++;
            }

            while (i < incomingArray.Length)
            {
                if (incomingArray[i] == POINT_SEPARATOR || incomingArray[i] == COMMA_SEPARATOR)
                {
                    if (isFloating)
                        throw new InvalidNumericValueException(new String(incomingArray));

                    isFloating = true;
                    i++;
                    continue;
                }
                else if (!Char.IsDigit(incomingArray[i]))
                {
                    throw new InvalidNumericValueException(new String(incomingArray));
                }

                if (!isFloating)
                {
                    resultDecimal = resultDecimal * 10 + (incomingArray[i] - ZERO_CHAR);
                }
                else
                {
                    resultDecimal = resultDecimal + (incomingArray[i] - ZERO_CHAR) / resultPower;
                    resultPower = resultPower * 10;
                    iDecimals++;
                }

                i++;
            }

            if (isFloating)
                resultDecimal = RoundToDecimals(resultDecimal, iDecimals);

            if (!positiveSign)
                return resultDecimal * -1;
            else
                return resultDecimal;
        }

        /// <summary>
        /// Truncates toward zero instead of rounding, e.g. 1.239 with c=2 gives 1.23.
        /// </summary>
        public static decimal RoundToDecimals(decimal d, int c)
        {
            return decimal.Truncate(d * Convert.ToDecimal(Math.Pow(10, c))) / (Convert.ToDecimal(Math.Pow(10, c)));
        }


        /// <summary>
        /// Null or empty input returns an empty string; otherwise each backslash followed by a
        /// single or double quote becomes the bare quote.
        /// </summary>
        public static String UnescapeQuotes(String rawString)
        {
            if (String.IsNullOrEmpty(rawString)) {

                return String.Empty;
            }

            return rawString.Replace("\\\"", "\"").Replace("\\'", "'");
        }
    }
}
