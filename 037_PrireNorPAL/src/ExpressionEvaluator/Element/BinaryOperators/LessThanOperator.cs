/*
 * Tests left < right using the same date-then-double choice as the other comparisons. A numeric
 * literal is not an IDateTimeElement, so a date variable compared with a number falls to the
 * double cast.
 */
using PrireNor.PAL.ExpressionEvaluator.Interface;
using PrireNor.PAL.ExpressionEvaluator.Token;

namespace PrireNor.PAL.ExpressionEvaluator.Element.BinaryOperators
{
    public class LessThanOperator : BinaryOperator, IBooleanElement
    {
        public LessThanOperator(OperatorToken token) : base(token)
        {
        }

        #region  Element Implementation

        public override object resolve()
        {
            return resolveBoolean();
        }
        #endregion
        #region  IBooleanElement Implementation
        public bool resolveBoolean()
        {
            if (canResolveDateTime())
            {
                return ((IDateTimeElement) leftOperand).resolveDate() < ((IDateTimeElement) rightOperand).resolveDate();
            }
            else
            {
                return ((INumericElement) leftOperand).resolveDouble() < ((INumericElement) rightOperand).resolveDouble();
            }
        }
        #endregion
    }
}
