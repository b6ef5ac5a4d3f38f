/*
 * Raised when an operand's type does not fit the operator; the message embeds both elements'
 * ToString text.
 */
using Vision.Expression.Elements;
using Vision.Expression.Elements.Binary;

namespace Vision.Expression.Exceptions
{
	public class InvalidDataTypeException : ExpressionParserException
	{

		public InvalidDataTypeException(Element resolvingElement, Element invalidElement) : base("Cannot resolve expression [" + resolvingElement + "], incompatible datatype for " + invalidElement)
		{
		}
	}
}
