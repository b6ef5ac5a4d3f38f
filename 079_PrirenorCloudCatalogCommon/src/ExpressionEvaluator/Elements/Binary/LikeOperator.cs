/*
 * Case-insensitive LIKE match against a quoted pattern in which % counts only at its ends. A % at
 * both ends gives a contains test, a leading one an ends-with test, a trailing one a starts-with
 * test, and none an exact match. Nulls are settled first: two nulls match, and a single null does
 * not.
 */
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Interface;

namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements.Binary
{
    public class LikeOperator : BinaryOperator, IBooleanElement
    {

        public LikeOperator(Tokens.OperatorToken token) : base(token)
        {
        }

        private const int LIKE_WILDCARD = 37; //'%' -> (int)'%'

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
                    return true;
                }
                return false;
            }
            if (rightOperand.IsNull())
            {
                if (leftOperand.IsNull())
                {
                    return true;
                }
                return false;
            }

            // The left value is lowercased, as is each pattern below, so matching ignores case
            // under the current culture's rules.
            var leftOperandEval = leftOperand.Resolve().ToString().ToLower();
            // Index 1 and Length - 2 are the first and last characters inside the quotes. For
            // example, '%ab%' has Length 6, with wildcards at 1 and 4.
            bool rightOperandStartsWith = rightOperand.Token.GetCharAt(1) == LIKE_WILDCARD;
            bool rightOperandEndsWith = rightOperand.Token.GetCharAt(rightOperand.Token.Length - 2) == LIKE_WILDCARD;
            var righ = "";
            // A % anywhere between the ends is matched as a plain character, not a wildcard.
            if (rightOperandStartsWith && rightOperandEndsWith)
            {
                righ = rightOperand.Token.GetStringFromTo(2, rightOperand.Token.Length - 2).ToLower();
                return leftOperandEval.ToString().Contains(righ);
            }
            if (rightOperandStartsWith && !rightOperandEndsWith)
            {
                righ = rightOperand.Token.GetStringFromTo(2, rightOperand.Token.Length - 1).ToLower();
                return leftOperandEval.ToString().EndsWith(righ);
            }
            if (!rightOperandStartsWith && rightOperandEndsWith)
            {
                righ = rightOperand.Token.GetStringFromTo(1, rightOperand.Token.Length - 2).ToLower();
                return leftOperandEval.StartsWith(righ);
            }
            // With no wildcard, the whole quoted text must equal the left value, ignoring case.
            righ = rightOperand.Token.GetStringFromTo(1, rightOperand.Token.Length - 1).ToLower();
            return leftOperandEval.Equals(righ);
        }

        protected override string GetAlias()
        {
            if (context.AliasProvider == null)
            {
                return base.GetAlias();
            }
            return context.AliasProvider.Like;
        }
    }
}
