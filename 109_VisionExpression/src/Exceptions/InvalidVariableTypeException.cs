/*
 * Raised when a variable's value cannot be converted to the type named in the message.
 */
using Vision.Expression.Tokens;

namespace Vision.Expression.Exceptions
{
	public class InvalidVariableTypeException : ExpressionParserException
	{
		public InvalidVariableTypeException(object internalValue, string newType) : base("Cannot convert " + internalValue + " into a " + newType + " value")
		{
		}
	}
}
