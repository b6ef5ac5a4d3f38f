/*
 * Converts character arrays to doubles by hand, accepting an optional leading minus, digits and
 * one separator that may be either a point or a comma. The fraction is then rounded to the number
 * of decimal digits read.
 */
using PrireNor.PAL.ExpressionEvaluator.Exception;
namespace PrireNor.PAL.ExpressionEvaluator.Util
{
	public class Utility
	{
        private const int POINT_SEPARATOR = (int)'.';
        private const int COMMA_SEPARATOR = (int)',';
        private const int ZERO_CHAR = (int)'0';
        private const int MINUS_TOKEN = (int)'-';

		/// <summary>
		/// Trace for -12,5: the minus sets isPositive to false; 1 then 2 give 12; the comma starts
		/// the fraction; 5 adds 5/10, giving 12.5 with one decimal, which is rounded to 12.5 and
		/// negated. A second separator or any other character throws with the full text, and an
		/// empty array throws IndexOutOfRangeException on the first check.
		/// </summary>
		public static double charArray2Double(char[] incomingArray)
		{
			double result = 0;
			double divFactor = 10;
			bool bDecimalPoint = false;
			bool isPositive = true;
			int decimalCounter = 0;
			int charCounter = 0;
			
			if (incomingArray[0] == MINUS_TOKEN)
			{
				isPositive = false;
				charCounter++;
			}
			
			for (; charCounter < incomingArray.Length; charCounter++)
			{
				if ((incomingArray[charCounter] == POINT_SEPARATOR) || (incomingArray[charCounter] == COMMA_SEPARATOR))
				{
					if (bDecimalPoint)
					{
						throw new ExpressionEvaluatorInvalidNumericValueException(new System.String(incomingArray));
					}
					bDecimalPoint = true;
				}
				else if (char.IsDigit(incomingArray[charCounter]))
				{
					if (bDecimalPoint)
					{
						result += (incomingArray[charCounter] - ZERO_CHAR) / divFactor;
						divFactor *= 10;
						decimalCounter++;
					}
					else
					{
						result = ((long) result * 10) + (incomingArray[charCounter] - ZERO_CHAR);
					}
				}
				else
				{
					throw new ExpressionEvaluatorInvalidNumericValueException(new System.String(incomingArray));
				}
			}
			
			if (bDecimalPoint)
			{
				result = roundToDecimals(result, decimalCounter);
			}
			if (!isPositive)
			{
				return - result;
			}
			
			return result;
		}
		
		public static double roundToDecimals(double d, int c)
		{
			double temp = System.Math.Round(d * System.Math.Pow((double) 10, (double) c));
			return (temp / System.Math.Pow((double) 10, (double) c));
		}
	}
}
