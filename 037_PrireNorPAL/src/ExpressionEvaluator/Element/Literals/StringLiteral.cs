using System;
using PrireNor.PAL.ExpressionEvaluator.Interface;
using PrireNor.PAL.ExpressionEvaluator.Token;
using Prirenor.Expression.Util;
using Prirenor.BusinessEntities.Rules.Policies;

namespace PrireNor.PAL.ExpressionEvaluator.Element.Literals
{
    /// <summary>
    /// Text in single or double quotes; it also claims to be a date, so it takes part in date
    /// comparisons with a date variable.
    /// </summary>
    public class StringLiteral:Literal, IDateTimeElement
    {
        public StringLiteral(Token.Token token): base(token)
        {
        }
        #region  Element Implementation
        public override void  print()
        {
            System.Console.Out.Write("$S$" + token.toString());
        }
        /// <summary>
        /// Resolves a string literal, removing quotes delimiters and unescaping quotes
        /// </summary>
        /// <returns>Unescaped string without quote delimiters</returns>
        public override object resolve()
        {
            return Utility.UnescapeQuotes(new System.String(token.getRepresentation(), 1, token.getRepresentation().Length - 2));
        }
        #endregion

        #region  IDateTimeElement Implementation
        /// <summary>
        /// Resolves as date value
        /// </summary>
        /// <returns>DateTime value</returns>
        public DateTime resolveDate()
        {
            return BusinessRulesUtil.deserializeDateTimeValue(BusinessRulesUtil.unquoteString(token.toString()));
        }

        /// <summary>
        /// Determines if this element may be a date
        /// </summary>
        /// <returns>true, if the literal may be a date, false otherwise</returns>
        public bool isDate()
        {
            return true;
        }
        #endregion
    }
}
