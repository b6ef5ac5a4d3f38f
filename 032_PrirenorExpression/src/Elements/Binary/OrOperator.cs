/*
 * Combines two boolean operands with a short-circuiting OR and writes OR as its SQL token.
 */
using Prirenor.Expression.Interface;
using Prirenor.Expression.Tokens;

namespace Prirenor.Expression.Elements.Binary
{
    public class OrOperator : BinaryOperator, IBooleanElement
    {
        public OrOperator(OperatorToken token) : base(token)
        {
            // Lets do nothing
        }

        public override string SQLToken
        {
            get
            {
                return "OR";
            }
        }

        public override object Resolve()
        {
            return ResolveBoolean();
        }

        public bool ResolveBoolean()
        {
            // The right operand is resolved only when the left one is false. Each operand must
            // implement IBooleanElement, or the cast throws InvalidCastException.
            return
                ((IBooleanElement)leftOperand).ResolveBoolean() ||
                ((IBooleanElement)rightOperand).ResolveBoolean();
        }
        protected override string GetAlias()
        {
            if (context.AliasProvider == null)
            {
                return base.GetAlias();
            }
            return context.AliasProvider.Or;
        }
    }
}
