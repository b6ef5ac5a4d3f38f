/*
 * Numeric constant converted from the token's characters on every resolve. It doubles as a boolean
 * in which 1 means true, and it can report whether its text holds a decimal point or comma.
 */
using System;
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Tokens;
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Util;
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Interface;

namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements.Literals
{
    public class NumericLiteral : Literal, INumericElement, IBooleanElement
    {
        public NumericLiteral(Token token) : base(token) { } 
        
        public override void Print()
        {
            Console.Write("$N$" + token);
        }
        
        public override Object Resolve()
        {
            return ResolveNumeric();
        }
        
        public decimal ResolveNumeric()
        {
            // Nothing is cached: each call reconverts the character array, and the boolean methods
            // may call this twice.
            return Utility.CharArray2Decimal(token.Representation);
        }
        
        public bool IsNumeric()
        {
            return true;
        }

        public bool ResolveBoolean()
        {
            // Only 1 maps to true; 0 and every other value, such as 2 or 0.5, give false.
            if (ResolveNumeric() == 1M)
            {
                return true;
            }
            else if (ResolveNumeric() == 0)
            {
                return false;
            }
            return false;
        }

        public bool MayBeBoolean()
        {
            // True only for 1 and 0, the two values with a boolean reading.
            return (ResolveNumeric() == 1M || ResolveNumeric() == 0);
        }

        public bool ContainsDecimals()
        {
            // The raw characters are checked, so 1.0 counts as having decimals even though its
            // value is whole.
            char[] tokenRepresentation = token.Representation;
            for (int i = 0; i < tokenRepresentation.Length; i++)
            {
                if (tokenRepresentation[i] == '.' || tokenRepresentation[i] == ',')
                {
                    return true;
                }
            }
            return false;
        }
    }
}
