/*
 * Compares two operands with strict greater-than, as dates by Ticks when the date check passes and
 * as decimals otherwise.
 */
namespace Prirenor.Expression.Elements.Binary
{
    using Prirenor.Expression.Interface;
    using Prirenor.Expression.Tokens;

    /// <summary>
    ///     Relational greater than operator.
    /// </summary>
    public class GreaterThanOperator : BinaryOperator, IBooleanElement
    {
        public GreaterThanOperator(OperatorToken token) : base(token)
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

                // Equal instants give false, since the comparison is strict.
                return ((IDateTimeElement) leftOperand).ResolveDate().Ticks >
                       ((IDateTimeElement) rightOperand).ResolveDate().Ticks;
            }

            // There is no type guard on this path, so a non-numeric operand fails the cast with
            // InvalidCastException; 3 > 3 gives false.
            return ((INumericElement) leftOperand).ResolveNumeric() > ((INumericElement) rightOperand).ResolveNumeric();
        }

        protected override string GetAlias()
        {
            // Falls back to the base alias when the context has no alias provider.
            if (context.AliasProvider == null) return base.GetAlias();

            return context.AliasProvider.GreaterThan;
        }
    }
}
