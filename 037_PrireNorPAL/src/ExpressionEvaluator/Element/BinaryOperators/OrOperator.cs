/*
 * Evaluates a logical OR of two operands that must both be IBooleanElement.
 */
using PrireNor.PAL.ExpressionEvaluator.Element.Literals;
using PrireNor.PAL.ExpressionEvaluator.Interface;
using PrireNor.PAL.ExpressionEvaluator.Token;

namespace PrireNor.PAL.ExpressionEvaluator.Element.BinaryOperators
{
    public class OrOperator : BinaryOperator, IBooleanElement
    {
        public OrOperator(OperatorToken token)
            : base(token)
        {
        }

        public override object resolve()
        {
            return resolveBoolean();
        }

        public bool resolveBoolean()
        {
            // The || operator short-circuits, so the right operand is not resolved when the left
            // one is true; a non-boolean operand makes the cast throw an InvalidCastException.
            return ((IBooleanElement)leftOperand).resolveBoolean() ||
                 ((IBooleanElement)rightOperand).resolveBoolean();
        }
    }
}
