/*
 * Raised when a variable is read before any value is assigned.
 */
using Vision.Expression.Tokens;

namespace Vision.Expression.Exceptions
{
	public class UndeclaredVariableException : ExpressionParserException
	{

		public UndeclaredVariableException(Token token) : base("Variable " + token + " not assigned")
		{
		}
	}
}
