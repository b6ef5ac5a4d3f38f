/*
 * Error whose message carries the offending numeric text.
 */
using Vision.Expression.Tokens;

namespace Vision.Expression.Exceptions
{
	public class InvalidNumericValueException : ExpressionParserException
	{

		public InvalidNumericValueException(string invalidValue) : base("Invalid numeric value --> " + invalidValue)
		{
		}
	}
}
