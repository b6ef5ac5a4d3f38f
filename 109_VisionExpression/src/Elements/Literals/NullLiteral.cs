/*
 * Literal for the null keyword: resolves to null, always reports IsNull true and sets its alias to
 * "null".
 */
using System;
using Vision.Expression.Tokens;

namespace Vision.Expression.Elements.Literals
{
	public class NullLiteral : Literal
	{
		public NullLiteral(Token token) : base(token)
		{
			sAlias = "null";
		}
		public override void Print()
		{
			Console.Write("[null]");
		}

		public override object Resolve()
		{
			return null;
		}

		public override bool IsNull()
		{
			return true;
		}
	}
}
