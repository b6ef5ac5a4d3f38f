/*
 * Multiplies two numeric operands and yields a double, after the base class's numeric operand
 * validation has run.
 */
using PrireNor.PAL.ExpressionEvaluator.Interface;
using PrireNor.PAL.ExpressionEvaluator.Token;

namespace PrireNor.PAL.ExpressionEvaluator.Element.BinaryOperators
{
    public class MultiplyOperator : BinaryOperator, INumericElement
    {
        public MultiplyOperator(OperatorToken token)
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

            return ((INumericElement)leftOperand).resolveDouble() *
                 ((INumericElement)rightOperand).resolveDouble();
        }

        /// <summary>
        /// A product never resolves as a boolean, and mayBeBoolean says the same.
        /// </summary>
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
