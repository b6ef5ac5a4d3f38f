/*
 * Inverts the boolean value of its single operand, using the provider's LogicalNegation alias when
 * one is set.
 */
namespace Prirenor.Expression.Elements.Unary
{
    using Prirenor.Expression.Interface;
    using Prirenor.Expression.Tokens;

    /// <summary>
    ///     Unary operator for logical negation. Example: !true
    /// </summary>
    public class LogicalNegationOperator : UnaryOperator, IBooleanElement
    {
        public LogicalNegationOperator(OperatorToken operatorToken) : base(operatorToken)
        {
        }

        public override object Resolve()
        {
            return ResolveBoolean();
        }

        public bool ResolveBoolean()
        {
            // The operand must implement IBooleanElement, otherwise the cast throws
            // InvalidCastException; !true resolves to false.
            return !((IBooleanElement) singleOperand).ResolveBoolean();
        }

        protected override string GetAlias()
        {
            if (context.AliasProvider == null) return base.GetAlias();

            return context.AliasProvider.LogicalNegation;
        }
    }
}
