/*
 * Adds two numeric operands as doubles after the shared numeric check, which throws for string,
 * boolean or null literal operands. mayBeBoolean and resolveBoolean both return false, so a sum
 * never takes the boolean equality rule.
 */
using PrireNor.PAL.ExpressionEvaluator.Interface;
using PrireNor.PAL.ExpressionEvaluator.Token;

namespace PrireNor.PAL.ExpressionEvaluator.Element.BinaryOperators
{
    public class AddOperator : BinaryOperator, INumericElement
    {
        public AddOperator(OperatorToken token) : base(token)
        {
        }

        public override object resolve()
        {
            return resolveDouble();
        }

        public double resolveDouble()
        {
            applyNumericOperandsValidation();
            // Nested operators skip the literal-only check and are cast directly, so a boolean
            // subexpression here fails with InvalidCastException.
            return ((INumericElement) leftOperand).resolveDouble() + ((INumericElement) rightOperand).resolveDouble();
        }

        #region IBooleanElement implementation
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
