/*
 * Compares two operands with greater-than-or-equal, as dates when the date check passes and as
 * decimals otherwise.
 */
namespace Prirenor.Expression.Elements.Binary
{
    using Prirenor.Expression.Interface;
    using Prirenor.Expression.Tokens;

    /// <summary>
    ///     Relational greater than or equals operator.
    /// </summary>
    public class GreaterOrEqualsThanOperator : BinaryOperator, IBooleanElement
    {
        public GreaterOrEqualsThanOperator(OperatorToken token) : base(token)
        {
        }

        public override object Resolve()
        {
            return ResolveBoolean();
        }

        public bool ResolveBoolean()
        {
            if (this.canResolveDateTime())
            {
                // Solve cases '> null' with dates',  in this case we return false
                if (!this.validateBothArgumentsDateTimeNotNull()) return false;

                // Ticks are compared, so two equal instants give true, and DateTime.Kind plays no
                // part.
                return ((IDateTimeElement) leftOperand).ResolveDate().Ticks >=
                       ((IDateTimeElement) rightOperand).ResolveDate().Ticks;
            }

            // If the operands are not both numeric, the result is false instead of a failed cast;
            // 5 >= 5 gives true.
            return leftOperand is INumericElement && rightOperand is INumericElement &&
                   ((INumericElement) leftOperand).ResolveNumeric() >= ((INumericElement) rightOperand).ResolveNumeric();
        }

        protected override string GetAlias()
        {
            // Falls back to the base alias when the context has no alias provider.
            if (context.AliasProvider == null) return base.GetAlias();

            return context.AliasProvider.GreaterThanOrEquals;
        }
    }
}
