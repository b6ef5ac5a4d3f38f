/*
 * Wraps a number written in the expression, parsing the token characters to a double on every call
 * instead of caching the result. It can also act as a boolean, with 1 as true and 0 as false, and
 * mayBeBoolean lets canResolveBoolean accept it only for those two values.
 */
using System;
using PrireNor.PAL.ExpressionEvaluator.Interface;
using PrireNor.PAL.ExpressionEvaluator.Token;
using PrireNor.PAL.ExpressionEvaluator.Util;

namespace PrireNor.PAL.ExpressionEvaluator.Element.Literals
{
    public class NumericLiteral:Literal, INumericElement
    {
        public NumericLiteral(Token.Token token):base(token)
        {
        }

        #region  Element Implementation
        public override void  print()
        {
            System.Console.Out.Write("$N$" + token.toString());
        }
        #endregion
        #region  Element Implementation
        public override object resolve()
        {
            return resolveDouble();
        }
        #endregion
        #region  INumericElement Implementation
        public double resolveDouble()
        {
            return Utility.charArray2Double(token.getRepresentation());
        }
        #endregion
        #region  IBooleanElement Implementation
        /// <summary>
        /// Any value other than exactly 1, such as 0 or 2, resolves to false.
        /// </summary>
        public bool resolveBoolean()
        {
            if (resolveDouble() == 1)
                return true;
            else 
                resolveDouble();
            return false;
        }

        public bool mayBeBoolean()
        {
            return (resolveDouble() == 1 || resolveDouble() == 0);
        }
        #endregion
    }
}
