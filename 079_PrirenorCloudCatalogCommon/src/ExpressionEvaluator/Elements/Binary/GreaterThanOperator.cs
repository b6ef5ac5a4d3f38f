/*
 * Strict greater-than node producing a boolean. When the base date check passes, both sides are
 * compared by DateTime ticks; otherwise they are compared by their decimal values.
 */
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Interface;

namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements.Binary
{
    public class GreaterThanOperator : BinaryOperator, IBooleanElement
    {
        public GreaterThanOperator(Tokens.OperatorToken token) : base(token)
        {
        }

        public override object Resolve()
        {
            return ResolveBoolean();
        }

        public bool ResolveBoolean()
        {
            // The date check comes first, so a date pair never reaches the numeric casts. Equal
            // values give false on either path.
            if (this.canResolveDateTime())
                return ((IDateTimeElement)leftOperand).ResolveDate().Ticks > ((IDateTimeElement)rightOperand).ResolveDate().Ticks;

            return ((INumericElement)leftOperand).ResolveNumeric() > ((INumericElement)rightOperand).ResolveNumeric();
        }

        /// <summary>
        /// Renders with the provider's GreaterThan text.
        /// </summary>
        protected override string GetAlias()
        {
            if (context.AliasProvider == null)
            {
                return base.GetAlias();
            }
            return context.AliasProvider.GreaterThan;
        }
    }
}
