using System;
using System.Collections.Generic;
using Vision.Expression.Tokens;

namespace Vision.Expression.Elements.Literals
{
	public class InClauseLiteral : Literal
	{
		private List<Literal> innerLiterals;
		public InClauseLiteral(Token token) : base(token)
		{
		}

		public override void Print()
		{
			Console.Write("$IN$" + token);
		}

		public override object Resolve()
		{
			// Resolves to the list of inner literals, not to their values. The list is built on
			// first use, once the context has been set.
			if (innerLiterals == null)
			{
				innerLiterals = new List<Literal>();
				// The token text is split on commas, and each item becomes its own literal.
				SimpleCommaTokenizer tokenizer = new SimpleCommaTokenizer(token.ToString());
				foreach (Token innerToken in tokenizer)
				{
					innerLiterals.Add(LiteralFactory.CreateLiteral(innerToken, context));
				}
			}
			return innerLiterals;
		}
	}
}
