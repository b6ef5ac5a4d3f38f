/*
 * Converts a character array into a decimal by hand, independent of culture. The accepted form is
 * an optional leading '-', then digits, with at most one '.' or ',' as the decimal separator.
 */
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Exceptions;
namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Util
{
	public class Utility
	{
		private const int POINT_SEPARATOR = '.';
		private const int COMMA_SEPARATOR = ',';
		private const int ZERO_CHAR = '0';
		private const int MINUS_TOKEN = '-';
		/// <summary>
		/// A second separator or any non-digit throws InvalidNumericValueException, and an empty
		/// array fails at the first index. Example: for "-12,5" the sign is noted, the integer part
		/// is 12, then 5 / 10 adds 0.5 with one decimal, giving -12.5.
		/// </summary>
		public static decimal CharArray2Decimal(char[] incomingArray)
		{
			decimal value = 0;
			decimal tenPow = new decimal(10);
			bool isDecimal = false;
			bool isPositive = true;
			int numDecimals = 0;
			int pos = 0;
			if (incomingArray[0] == MINUS_TOKEN)
			{
				isPositive = false;
				pos++;
			}
			while (pos < incomingArray.Length) 
			{
				if (incomingArray[pos] == POINT_SEPARATOR || incomingArray[pos] == ',') 
				{
					if (isDecimal)
					{
						throw new InvalidNumericValueException(new string(incomingArray));
					}
					else
					{
						isDecimal = true;
					}
				}
				else if (!char.IsDigit(incomingArray[pos])) 
				{
					throw new InvalidNumericValueException(new string(incomingArray));
				}
				else 
				{
					if (!isDecimal)
					{
						value = value * 10 + (incomingArray[pos] - ZERO_CHAR);
					}
					else
					{
						// Each fractional digit is divided by the next power of ten: 10, then 100,
						// and so on.
						value += ((incomingArray[pos] - ZERO_CHAR)) / tenPow;
						tenPow *= new decimal(10);
						numDecimals++;
					}
				}
				pos++;
			}
			if (isDecimal) 
			{
				value = RoundToDecimals(value, numDecimals);
			}
			if (!isPositive) 
			{
				return -value;
			}
			return value;
		}
	    /// <summary>
	    /// Truncates toward zero to c decimals rather than rounding: RoundToDecimals(1.239m, 2) is
	    /// 1.23.
	    /// </summary>
	    public static decimal RoundToDecimals(decimal d, int c)
		{
			return decimal.Truncate(d * System.Convert.ToDecimal(System.Math.Pow(10, c))) / System.Convert.ToDecimal(System.Math.Pow(10, c));
		}
	}
}
