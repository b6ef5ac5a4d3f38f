/*
 * Raised by OperatorFactory when no operator class matches a token's code.
 */
using Vision.Expression.Tokens;

namespace Vision.Expression.Exceptions
{
	public class InvalidOperatorException : ExpressionParserException
	{

		public InvalidOperatorException(Token token) : base("Cannot parse operator token --> " + token)
		{
		}
	}
}
