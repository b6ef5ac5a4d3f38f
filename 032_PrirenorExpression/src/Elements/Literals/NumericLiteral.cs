/*
 * A numeric literal whose decimal value is read from its token text on each resolve; the values 1
 * and 0 can also act as booleans.
 */
namespace Prirenor.Expression.Elements.Literals
{
    using System;
    using Prirenor.Expression.Interface;
    using Prirenor.Expression.Tokens;
    using Prirenor.Expression.Util;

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
            // Only exactly 1 gives true; 0 and every other value give false, so 2 resolves to
            // false.
            if (ResolveNumeric() == decimal.One) return true;

            if (ResolveNumeric() == decimal.Zero) return false;

            return false;
        }

        public bool MayBeBoolean()
        {
            // This lets a caller tell 2, which ResolveBoolean also maps to false, apart from a
            // real 0.
            return ResolveNumeric() == decimal.One || ResolveNumeric() == decimal.Zero;
        }

        public bool ContainsDecimals()
        {
            // Either '.' or ',' counts as a decimal separator, so "1,5" and "1.5" both give true.
            foreach (var c in token.Representation)
                if (c == '.' || c == ',')
                    return true;

            return false;
        }
    }
}
