/*
 * Evaluates inequality between two operands as a boolean, picking the first comparison that fits:
 * null checks, then booleans, numbers, dates, and finally object equality on the resolved values.
 */
using System;
using PrireNor.PAL.ExpressionEvaluator.Interface;
using PrireNor.PAL.ExpressionEvaluator.Token;

namespace PrireNor.PAL.ExpressionEvaluator.Element.BinaryOperators
{
    public class NotEqualsOperator : BinaryOperator, IBooleanElement
    {
        public NotEqualsOperator(OperatorToken token)
            : base(token)
        {
        }

        public override object resolve()
        {
            return resolveBoolean();
        }

        /// <summary>
        /// Two nulls are treated as equal and give false, while exactly one null gives true, so the
        /// typed comparisons below never see a null operand.
        /// </summary>
        public bool resolveBoolean()
        {
            // Check nulls
            if (leftOperand.isNull())
            {
                if (rightOperand.isNull())
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                if (rightOperand.isNull())
                {
                    if (leftOperand.isNull())
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }

            // When the operands can be read as booleans, an operand that is not an IBooleanElement
            // is cast to INumericElement and asked for its boolean form.
            if (canResolveBoolean())
            {
                Boolean leftBoolean = false;
                Boolean rightBoolean = false;

                if (leftOperand is IBooleanElement)
                {
                    leftBoolean = ((IBooleanElement)leftOperand).resolveBoolean();
                }
                else
                {
                    leftBoolean = ((INumericElement)leftOperand).resolveBoolean();
                }

                if (rightOperand is IBooleanElement)
                {
                    rightBoolean = ((IBooleanElement)rightOperand).resolveBoolean();
                }
                else
                {
                    rightBoolean = ((INumericElement)rightOperand).resolveBoolean();
                }

                return (!(leftBoolean == rightBoolean));
            }
            else
            {
                // Numbers are compared by exact double equality, so 0.1 + 0.2 and 0.3 count as
                // different.
                if (leftOperand is INumericElement && rightOperand is INumericElement)
                {
                    return !(((INumericElement)leftOperand).resolveDouble() == ((INumericElement)rightOperand).resolveDouble());
                }
                else
                {
                    // Dates are compared with the Equals method of the value that resolveDate
                    // returns.
                    if (canResolveDateTime())
                    {
                        return !((IDateTimeElement)leftOperand).resolveDate().Equals(((IDateTimeElement)rightOperand).resolveDate());
                    }
                    else
                    {
                        // In every other case the left resolved object's Equals decides, so the
                        // result depends on how that type defines equality.
                        return !(leftOperand.resolve().Equals(rightOperand.resolve()));
                    }
                }
            }
        }
    }
}
