/*
 * Logical conjunction of two boolean operands, rendered as AND in SQL and through the provider's
 * And alias in expressions.
 */
namespace Prirenor.Expression.Elements.Binary
{
    using Prirenor.Expression.Interface;
    using Prirenor.Expression.Tokens;

    /// <summary>
    ///     Logical and operator.
    /// </summary>
    public class AndOperator : BinaryOperator, IBooleanElement
    {
        public AndOperator(OperatorToken token) : base(token)
        {
        }

        public override string SQLToken
        {
            get { return "AND"; }
        }

        public override object Resolve()
        {
            return ResolveBoolean();
        }

        public bool ResolveBoolean()
        {
            // The && short-circuits, so the right operand is not resolved when the left is false;
            // each operand must implement IBooleanElement or the cast throws InvalidCastException.
            return ((IBooleanElement) leftOperand).ResolveBoolean() && ((IBooleanElement) rightOperand).ResolveBoolean();
        }

        protected override string GetAlias()
        {
            if (context.AliasProvider == null) return base.GetAlias();

            return context.AliasProvider.And;
        }

    }
}
