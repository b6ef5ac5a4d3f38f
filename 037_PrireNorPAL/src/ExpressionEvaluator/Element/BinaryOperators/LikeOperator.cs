/*
 * Evaluates a LIKE comparison between two operands as a boolean, matching the left value's text
 * against the right operand's token text, where a '%' at the start and/or end of the pattern
 * selects a contains, ends-with, starts-with or exact match.
 */
using PrireNor.PAL.ExpressionEvaluator.Element.Literals;
using PrireNor.PAL.ExpressionEvaluator.Interface;
using PrireNor.PAL.ExpressionEvaluator.Token;

namespace PrireNor.PAL.ExpressionEvaluator.Element.BinaryOperators
{
    public class LikeOperator : BinaryOperator, IBooleanElement
    {
        public LikeOperator(OperatorToken token)
            : base(token)
        {
        }

        public override object resolve()
        {
            return resolveBoolean();
        }

        /// <summary>
        /// Both operands null gives true and exactly one null gives false; otherwise both sides are
        /// lower-cased before comparing, so "ABC" matches a pattern written as "abc".
        /// </summary>
        public bool resolveBoolean()
        {
            if (leftOperand.isNull())
            {
                if (rightOperand.isNull())
                {
                    return true;
                }

                return false;
            }
            else
            {
                if (rightOperand.isNull())
                {
                    if (leftOperand.isNull())
                    {
                        return true;
                    }

                    return false;
                }
            }

            // Comparing string with wildcards
            string value = leftOperand.resolve().ToString().ToLower();
            // The start wildcard is read at index 1 of the token, not index 0, so the first
            // character of the token text is skipped when looking for '%'.
            bool containsStartWildcard = rightOperand.getToken().getCharAt(1) == '%';
            // The end wildcard is read one character before the token's last character: for a
            // token of length 6 this checks index 4.
            bool containsEndWildcard = rightOperand.getToken().getCharAt(rightOperand.getToken().getLength() - 2) == '%';

            string valueToCompare;
            // A '%' at both ends strips a character at each end before the substring test.
            if (containsStartWildcard && containsEndWildcard)
            {
                // contains
                valueToCompare = (rightOperand.getToken().getStringFromTo(2, rightOperand.getToken().getLength() - 2)).ToLower();
                return value.ToString().Contains(valueToCompare);
            }
            else
            {
                // Only the leading '%' is removed, and the value must end with the rest of the
                // pattern.
                if (containsStartWildcard && !containsEndWildcard)
                {
                    // end with
                    valueToCompare = (rightOperand.getToken().getStringFromTo(2, rightOperand.getToken().getLength() - 1)).ToLower();
                    return value.ToString().EndsWith(valueToCompare);
                }
                else
                {
                    // Only the trailing '%' is removed, and the value must start with the rest of
                    // the pattern.
                    if (!containsStartWildcard && containsEndWildcard)
                    {
                        // start with
                        valueToCompare = (rightOperand.getToken().getStringFromTo(1, rightOperand.getToken().getLength() - 2)).ToLower();
                        return value.ToString().StartsWith(valueToCompare);
                    }
                    else
                    {
                        // With no wildcard at either end, the full pattern text must equal the
                        // value; a '%' anywhere else is compared as a literal character.
                        valueToCompare = (rightOperand.getToken().getStringFromTo(1, rightOperand.getToken().getLength() - 1)).ToLower();
                        return value.ToString().Equals(valueToCompare);
                    }
                }
            }

        }
    }
}
