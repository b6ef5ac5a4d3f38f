/*
 * Unary minus flips the sign of its operand's double value, so -x with x holding 3 gives -3.0. It
 * answers false to mayBeBoolean, which keeps a negated value out of the boolean equality rule.
 */
using PrireNor.PAL.ExpressionEvaluator.Interface;
using PrireNor.PAL.ExpressionEvaluator.Token;

namespace PrireNor.PAL.ExpressionEvaluator.Element.UnaryOperators
{
    public class NegationOperator:UnaryOperator, INumericElement
    {
        public NegationOperator(OperatorToken operatorToken):base(operatorToken)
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
            return - ((INumericElement) postOperand).resolveDouble();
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
