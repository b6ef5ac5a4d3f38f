/*
 * Divides the left operand by the right as doubles after the shared numeric check. It reports
 * itself as never boolean, so comparisons treat a quotient as a plain number.
 */
using PrireNor.PAL.ExpressionEvaluator.Interface;
using PrireNor.PAL.ExpressionEvaluator.Token;

namespace PrireNor.PAL.ExpressionEvaluator.Element.BinaryOperators
{
    public class DivideByOperator : BinaryOperator, INumericElement
    {
        public DivideByOperator(OperatorToken token) : base(token)
        {
        }

        #region  Element Implementation

        public override object resolve()
        {
            return resolveDouble();
        }
        #endregion
        #region  INumericElement Implementation
        public double resolveDouble()
        {
            applyNumericOperandsValidation();
            // This is floating-point division, so a zero divisor gives a value instead of an
            // exception: 1/0 yields PositiveInfinity and 0/0 yields NaN.
            return ((INumericElement) leftOperand).resolveDouble() / ((INumericElement) rightOperand).resolveDouble();
        }
        #endregion
        #region  IBooleanElement Implementation
        public bool resolveBoolean()
        {
            return false;
        }

        public bool mayBeBoolean()
        {
            return false;
        }
        #endregion
    }
}
