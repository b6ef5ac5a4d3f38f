/*
 * Subtracts the right numeric operand from the left one and yields a double, after the base
 * class's numeric operand validation has run.
 */
using PrireNor.PAL.ExpressionEvaluator.Interface;
using PrireNor.PAL.ExpressionEvaluator.Token;

namespace PrireNor.PAL.ExpressionEvaluator.Element.BinaryOperators
{
    public class SubstractOperator : BinaryOperator, INumericElement
    {
        public SubstractOperator(OperatorToken token)
            : base(token)
        {
        }

        public override object resolve()
        {
            return resolveDouble();
        }

        public double resolveDouble()
        {
            // Validation runs before the casts to INumericElement below.
            applyNumericOperandsValidation();

            // The order of the operands matters: a left of 5 and a right of 3 give 2, not -2.
            return ((INumericElement)leftOperand).resolveDouble() -
                 ((INumericElement)rightOperand).resolveDouble();
        }

        public bool resolveBoolean()
        {
            return false;
        }

        public bool mayBeBoolean()
        {
            return false;
        }
    }
}
