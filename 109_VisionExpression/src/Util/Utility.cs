/*
 * Parses a character array into a decimal by hand and truncates a decimal to a given number of
 * places. CharArray2Decimal builds up digits and switches to fraction mode at the first '.' or
 * ','. A second separator or any other non-digit throws InvalidNumericValueException.
 */
using System;
using Vision.Expression.Exceptions;
namespace Vision.Expression.Util
{
    public class Utility
    {
        const int POINT_SEPARATOR = (int)'.';
        const int COMMA_SEPARATOR = (int)',';
        const int ZERO_CHAR = (int)'0';
        const int MINUS_TOKEN = (int)'-';

        public static decimal CharArray2Decimal(char[] incomingArray)
        {
            decimal repr = new decimal(0);

            decimal pow = new decimal(10);
            bool doDecs = false;
            bool isPositive = true;
            int decCounter = 0;
            int i = 0;

            // Element 0 is read before any length check, so the array must not be empty; only a
            // leading '-' is accepted as a sign.
            if (incomingArray[0] == MINUS_TOKEN)
            {
                isPositive = false;
                i++;
            }

            while (i < incomingArray.Length)
            {
                if (incomingArray[i] == POINT_SEPARATOR || incomingArray[i] == COMMA_SEPARATOR)
                {
                    if (doDecs)
                    {
                        throw new InvalidNumericValueException(new String(incomingArray));
                    }
                    else
                    {
                        doDecs = true;
                    }
                }
                else if (!Char.IsDigit(incomingArray[i]))
                {
                    throw new InvalidNumericValueException(new String(incomingArray));
                }
                else
                {
                    if (!doDecs)
                    {
                        // Integer part: multiply by ten and add the digit, so "12" gives 1 and
                        // then 12.
                        repr = repr * (new decimal(10)) + (incomingArray[i] - ZERO_CHAR);
                    }
                    else
                    {
                        // Fraction part: each digit is divided by the next power of ten. "-12.5"
                        // gives 12 + 5/10 = 12.5, which becomes -12.5 on return.
                        repr = repr + (incomingArray[i] - ZERO_CHAR) / pow;
                        pow = pow * (new decimal(10));
                        decCounter++;
                    }
                }

                i++;
            }
            // Truncates to the number of fraction digits read, so "1,50" keeps two places.
            if (doDecs)
            {
                repr = RoundToDecimals(repr, decCounter);
            }
            return isPositive ? repr : -repr;
        }

        /// <summary>
        /// Truncates toward zero instead of rounding: 1.239 with 2 decimals gives Truncate(123.9) =
        /// 123, then 123 / 100 = 1.23.
        /// </summary>
        public static decimal RoundToDecimals(decimal d, int nDecimals)
        {
            decimal x = Decimal.Truncate(d * Convert.ToDecimal(Math.Pow(10, nDecimals)));
            return x / (Convert.ToDecimal(Math.Pow(10, nDecimals)));

        }
    }
}
