/*
 * Evaluates a logical and of two boolean subexpressions; both operands are cast to
 * IBooleanElement, so a numeric or string operand fails with InvalidCastException.
 */
using PrireNor.PAL.ExpressionEvaluator.Interface;
using PrireNor.PAL.ExpressionEvaluator.Token;

namespace PrireNor.PAL.ExpressionEvaluator.Element.BinaryOperators
{
    public class AndOperator :BinaryOperator, IBooleanElement
    {
        public AndOperator(OperatorToken token):base(token)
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
            // && short-circuits, so the right side is not resolved when the left is false.
            return ((IBooleanElement) leftOperand).resolveBoolean() && ((IBooleanElement) rightOperand).resolveBoolean();
        }
        #endregion
    }
}
