/*
 * VariableLiteral subtype that adds no behavior of its own.
 */
using Vision.Expression.Tokens;

namespace Vision.Expression.Elements.Literals
{
	public class ParameterLiteral : VariableLiteral
	{
		public ParameterLiteral(Token token) : base(token)
		{
		}
	}
}
