/*
 * Evaluates a case-insensitive LIKE match between an operand's resolved text and a pattern read
 * from the right operand's raw token. A wildcard at the start, end or both ends of the pattern
 * selects an ends-with, starts-with or contains test, and no wildcard means exact equality. For
 * SQL it writes the left operand, the LIKE keyword and the right operand in sequence, with no
 * parentheses.
 */
using Prirenor.Expression.Elements.Literals;
using Prirenor.Expression.Interface;
using Prirenor.Expression.Tokens;
using System;
using System.Text;

namespace Prirenor.Expression.Elements.Binary
{
    public class LikeOperator : BinaryOperator, IBooleanElement
    {
        /// <summary>
        /// Only the two edge positions of the pattern are compared against this code; a wildcard
        /// anywhere else stays in the extracted text and is matched as a literal character.
        /// </summary>
        private const int LIKE_WILDCARD = 0x25;
        private const string SQL_OPEN = "( ";
        private const string SQL_CLOSE = " )";
        private const string SQL_OPERATOR = " {0} ";

        public LikeOperator(OperatorToken token)
            : base(token)
        {
            // Lets do nothing
        }

        public override string SQLToken
        {
            get
            {
                return "LIKE";
            }
        }

        public override object Resolve()
        {
            return ResolveBoolean();
        }

        public bool ResolveBoolean()
        {
            if (leftOperand.IsNull())
            {
                if (rightOperand.IsNull())
                {
                    return true;   // Both are null. So is like
                }
                else
                {
                    return false; // one is null, the other is not, then cannot be like
                }
            }

            // By this point the left operand is known to be non-null, so a null right operand
            // always gives false.
            if (rightOperand.IsNull())
            {
                if (leftOperand.IsNull())
                {
                    return true;   // Both are null. So is like
                }
                else
                {
                    return false; // one is null, the other is not, then cannot be like
                }
            }

            // ToLower on both sides makes the match case-insensitive under the current culture.
            String sLeftResolved = leftOperand.Resolve().ToString().ToLower();

            // The pattern is read from the right operand's token text, not from its resolved
            // value, and positions 1 and Length - 2 are the edges inspected. bDoesNotEndWith is
            // true when position Length - 2 holds the wildcard.
            Boolean bStartsWith = rightOperand.Token.GetCharAt(1) == LIKE_WILDCARD;
            Boolean bDoesNotEndWith = rightOperand.Token.GetCharAt(rightOperand.Token.Length - 2) == LIKE_WILDCARD;

            if (bStartsWith && bDoesNotEndWith)
            {
                // Example: a token of length 7 with wildcards at positions 1 and 5 keeps
                // GetStringFromTo(2, 5) and tests whether the left text contains it.
                String sRightResolved = rightOperand.Token.GetStringFromTo(2, rightOperand.Token.Length - 2).ToLower();
                return sLeftResolved.Contains(sRightResolved);
            }

            if (bStartsWith && !bDoesNotEndWith)
            {
                // With a wildcard only at position 1, the text from position 2 to Length - 1 must
                // end the left text.
                String sRightResolved = rightOperand.Token.GetStringFromTo(2, rightOperand.Token.Length - 1).ToLower();
                return sLeftResolved.EndsWith(sRightResolved);
            }

            if (!bStartsWith && bDoesNotEndWith)
            {
                String sRightResolved = rightOperand.Token.GetStringFromTo(1, rightOperand.Token.Length - 2).ToLower();
                return sLeftResolved.StartsWith(sRightResolved);
            }

            // With no edge wildcard, the text between positions 1 and Length - 1 must equal the
            // left text exactly.
            String sRightResolvedEquals = rightOperand.Token.GetStringFromTo(1, rightOperand.Token.Length - 1).ToLower();
            return sLeftResolved.Equals(sRightResolvedEquals);
        }

        protected override string GetAlias()
        {
            if (context.AliasProvider == null)
            {
                return base.GetAlias();
            }
            return context.AliasProvider.Like;
        }

        public override void BuildSQLExpression(StringBuilder sbSQL, Boolean isBetweenAnd = false)
        {
            // isBetweenAnd is ignored; both operands are always built with false.
            leftOperand.BuildSQLExpression(sbSQL, false);
            sbSQL.AppendFormat(SQL_OPERATOR, SQLToken);
            rightOperand.BuildSQLExpression(sbSQL, false);
        }
    }


}
