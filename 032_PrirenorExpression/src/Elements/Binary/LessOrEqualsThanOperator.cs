/*
 * Evaluates a less-than-or-equal comparison. It compares dates by their tick counts when the
 * operands can resolve as dates, and compares decimals otherwise. The operator text comes from the
 * context's alias provider when one is set.
 */
using Prirenor.Expression.Interface;
using Prirenor.Expression.Tokens;

namespace Prirenor.Expression.Elements.Binary
{
    public class LessOrEqualsThanOperator : BinaryOperator, IBooleanElement
    {
        public LessOrEqualsThanOperator(OperatorToken token) : base(token)
        {
            // Lets do nothing
        }

        public override object Resolve()
        {
            return ResolveBoolean();
        }

        public bool ResolveBoolean()
        {
            // The date check comes first, so operands that resolve as dates return from this block
            // and never reach the decimal casts below.
            if (canResolveDateTime())
            {
                if (!validateBothArgumentsDateTimeNotNull()) {
                    // When the date validation fails, the comparison is false rather than a result
                    // from the tick counts.
                    return false;
                }

                // Comparing Ticks ignores DateTimeKind, so a local and a UTC value with the same
                // tick count count as equal here.
                return ((IDateTimeElement)leftOperand).ResolveDate().Ticks <=
                    ((IDateTimeElement)rightOperand).ResolveDate().Ticks;
            }
            return ((INumericElement)leftOperand).ResolveNumeric() <=
                ((INumericElement)rightOperand).ResolveNumeric();
        }
        protected override string GetAlias()
        {
            if (context.AliasProvider == null)
            {
                return base.GetAlias();
            }
            return context.AliasProvider.LessOrEquals;
        }
    }
}
