/*
 * Number literal read from its token text through Utility.CharArray2Decimal on every call, with
 * nothing cached. As a boolean, only 1 counts as true and every other value as false, while
 * MayBeBoolean accepts just 1 and 0. ContainsDecimals reports whether the text holds a period or a
 * comma.
 */
using System;
using Vision.Expression.Interface;
using Vision.Expression.Tokens;
using Vision.Expression.Util;

namespace Vision.Expression.Elements.Literals
{
	public class NumericLiteral : Literal, INumericElement, IBooleanElement
	{
		public NumericLiteral(Token token) : base(token)
		{
		}

		public override void Print()
		{
			Console.Write("$N$" + token);
		}

		public override object Resolve()
		{
			return ResolveNumeric();
		}

		public decimal ResolveNumeric()
		{
			return Utility.CharArray2Decimal(token.Representation);
		}

		public bool IsNumeric()
		{
			return true;
		}

		public bool ResolveBoolean()
		{
			if (ResolveNumeric() == 1M)
			{
				return true;
			}
			return ResolveNumeric() == 0M ? false : false;
		}

		public bool MayBeBoolean()
		{
			return (ResolveNumeric() == 1M || ResolveNumeric() == 0M);
		}

		public bool ContainsDecimals()
		{
			foreach (char c in token.Representation)
			{
				if (c == '.' || c == ',')
				{
					return true;
				}
			}
			return false;
		}

	}
}
