/*
 * Decides equality by trying rules in a fixed order: nulls first, then a boolean rule, then
 * doubles, then dates, and finally Object.Equals on the resolved values. The order matters: the
 * null checks run before any resolve could throw for an unassigned variable, and a literal 1
 * against a bool variable takes the boolean rule instead of a double comparison.
 */
using PrireNor.PAL.ExpressionEvaluator.Interface;
using PrireNor.PAL.ExpressionEvaluator.Token;

namespace PrireNor.PAL.ExpressionEvaluator.Element.BinaryOperators
{
    public class EqualsOperator : BinaryOperator, IBooleanElement
    {
        public EqualsOperator(OperatorToken token) : base(token)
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
            // Two nulls are equal and a null against anything else is not, so an unassigned
            // variable compared with 0 gives false rather than throwing.
            if (leftOperand.isNull())
            {
                if (rightOperand.isNull())
                    return true;
                else
                    return false;
            }
            else if (rightOperand.isNull())
            {
                if (leftOperand.isNull())
                    return true;
                else
                    return false;
            }
            else if (canResolveBoolean())
            {
                bool bLeft = false;
                bool bRight = false;

                // A numeric literal side reads as true only for exactly 1; canResolveBoolean has
                // already limited it to 0 or 1.
                if (leftOperand is IBooleanElement)
                {
                    bLeft = ((IBooleanElement) leftOperand).resolveBoolean();
                }
                else
                {
                    bLeft = ((INumericElement) leftOperand).resolveBoolean();
                }

                if (rightOperand is IBooleanElement)
                {
                    bRight = ((IBooleanElement) rightOperand).resolveBoolean();
                }
                else
                {
                    bRight = ((INumericElement) rightOperand).resolveBoolean();
                }

                return bLeft == bRight;
            }
            else if ((leftOperand is INumericElement) && rightOperand is INumericElement)
            {
                return ((INumericElement) leftOperand).resolveDouble() == ((INumericElement) rightOperand).resolveDouble();
            }
            else if (canResolveDateTime())
            {
                return (((IDateTimeElement) leftOperand).resolveDate() == ((IDateTimeElement) rightOperand).resolveDate());
            }
            else
            {
                // String values land here and compare by value, case-sensitively, so a quoted abc
                // equals a variable holding abc.
                return leftOperand.resolve().Equals(rightOperand.resolve());
            }
        }
        #endregion
    }
}
