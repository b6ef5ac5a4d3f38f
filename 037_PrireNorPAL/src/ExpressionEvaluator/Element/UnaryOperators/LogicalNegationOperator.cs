/*
 * Inverts a boolean subexpression. The operand is cast to IBooleanElement, so a numeric literal
 * such as 1 throws InvalidCastException instead of being read as true.
 */
using PrireNor.PAL.ExpressionEvaluator.Interface;
using PrireNor.PAL.ExpressionEvaluator.Token;

namespace PrireNor.PAL.ExpressionEvaluator.Element.UnaryOperators
{
    public class LogicalNegationOperator : UnaryOperator, IBooleanElement
    {
        public LogicalNegationOperator(OperatorToken operatorToken) : base(operatorToken)
        {
        }

        public override object resolve()
        {
            return resolveBoolean();
        }

        public bool resolveBoolean()
        {
            return !((IBooleanElement) postOperand).resolveBoolean();
        }
    }
}
