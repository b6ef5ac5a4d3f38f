/*
 * Evaluates a strict less-than comparison, comparing dates by tick count when the operands resolve
 * as dates and comparing decimals otherwise. The operator text comes from the alias provider when
 * the context has one.
 */
using Prirenor.Expression.Interface;
using Prirenor.Expression.Tokens;

namespace Prirenor.Expression.Elements.Binary
{
    public class LessThanOperator : BinaryOperator, IBooleanElement
    {
        public LessThanOperator(OperatorToken token) : base(token)
        {
            // Lets do nothing
        }

        public override object Resolve()
        {
            return ResolveBoolean();
        }

        public bool ResolveBoolean()
        {
            // Dates are tried before numbers. A failed date validation yields false; otherwise the
            // tick counts are compared, so 100 < 250 is true and 250 < 250 is false.
            if (canResolveDateTime())
            {
                if (!validateBothArgumentsDateTimeNotNull()) {
                    return false;
                }

                return ((IDateTimeElement)leftOperand).ResolveDate().Ticks <
                    ((IDateTimeElement)rightOperand).ResolveDate().Ticks;
            }
            // Any operand reaching here must implement INumericElement, or the cast throws
            // InvalidCastException.
            return ((INumericElement)leftOperand).ResolveNumeric() <
                ((INumericElement)rightOperand).ResolveNumeric();
        }

        protected override string GetAlias()
        {
            if (context.AliasProvider == null)
            {
                return base.GetAlias();
            }
            return context.AliasProvider.LessThan;
        }
    }
}
