using System;
using System.Collections.Generic;
using Vision.Expression.Tokens;

namespace Vision.Expression.Elements.Literals
{
	public class InClauseLiteral : Literal
	{
		private List<Literal> innerLiterals = new List<Literal>();
		public InClauseLiteral(Token token) : base(token)
		{
			// The token text is split on commas, and each item becomes its own literal.
			SimpleCommaTokenizer tokenizer = new SimpleCommaTokenizer(token.ToString());
			foreach (Token innerToken in tokenizer)
			{
				innerLiterals.Add(LiteralFactory.CreateLiteral(innerToken, context));
			}
		}

		public override void Print()
		{
			Console.Write("$IN$" + token);
		}

		public override object Resolve()
		{
			// Resolves to the list of inner literals, not to their values.
			return innerLiterals;
		}
	}
}
