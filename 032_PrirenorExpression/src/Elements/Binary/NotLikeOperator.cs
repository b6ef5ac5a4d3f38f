/*
 * Evaluates the negation of a case-insensitive LIKE match. The pattern is read from the right
 * operand's raw token, and the position of the wildcard selects a contains, ends-with, starts-with
 * or equality test. Null handling is the same as for the positive LIKE, both null giving true and
 * exactly one null giving false, so null cases are not inverted.
 */
using Prirenor.Expression.Interface;
using Prirenor.Expression.Tokens;
using System;

namespace Prirenor.Expression.Elements.Binary
{
    public class NotLikeOperator : BinaryOperator, IBooleanElement
    {
        private const int LIKE_WILDCARD = 0x25;

        public NotLikeOperator(OperatorToken token)
            : base(token)
        {
            // Lets do nothing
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
                    return true;   // Both are null. So is Not like
                }
                else
                {
                    return false; // one is null, the other is not, then cannot be not like
                }
            }

            if (rightOperand.IsNull())
            {
                if (leftOperand.IsNull())
                {
                    return true;   // Both are null. So is Not like
                }
                else
                {
                    return false; // one is null, the other is not, then cannot be not like
                }
            }

            // Lowercasing both sides with ToLower makes the comparison case-insensitive under the
            // current culture.
            String sLeftResolved = leftOperand.Resolve().ToString().ToLower();

            // Only positions 1 and Length - 2 of the token are tested for the wildcard;
            // bDoesNotEndWith is true when the wildcard is at Length - 2.
            Boolean bStartsWith = rightOperand.Token.GetCharAt(1) == LIKE_WILDCARD;
            Boolean bDoesNotEndWith = rightOperand.Token.GetCharAt(rightOperand.Token.Length - 2) == LIKE_WILDCARD;

            if (bStartsWith && bDoesNotEndWith)
            {
                String sRightResolved = rightOperand.Token.GetStringFromTo(2, rightOperand.Token.Length - 2).ToLower();
                // Example: left "Hello" against a pattern with wildcards on both edges and inner
                // text "ell" is contained, so the result is false.
                return !sLeftResolved.Contains(sRightResolved);
            }

            if (bStartsWith && !bDoesNotEndWith)
            {
                String sRightResolved = rightOperand.Token.GetStringFromTo(2, rightOperand.Token.Length - 1).ToLower();
                return !sLeftResolved.EndsWith(sRightResolved);
            }

            if (!bStartsWith && bDoesNotEndWith)
            {
                String sRightResolved = rightOperand.Token.GetStringFromTo(1, rightOperand.Token.Length - 2).ToLower();
                return !sLeftResolved.StartsWith(sRightResolved);
            }

            // Without edge wildcards, the result is true only when the lowercased texts differ.
            String sRightResolvedEquals = rightOperand.Token.GetStringFromTo(1, rightOperand.Token.Length - 1).ToLower();
            return !sLeftResolved.Equals(sRightResolvedEquals);
        }

        protected override string GetAlias()
        {
            if (context.AliasProvider == null)
            {
                return base.GetAlias();
            }
            return context.AliasProvider.NotLike;
        }
	}
}
