/*
 * Logical AND node: both operands are cast to IBooleanElement and joined with C#'s short-circuit
 * &&, so the right operand is resolved only when the left yields true. It renders with the alias
 * provider's And text when one is set.
 */
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Tokens;
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Interface;

namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements.Binary
{
    public class AndOperator : BinaryOperator, IBooleanElement
    {
        public AndOperator(OperatorToken token) : base(token) { }

        public override object Resolve()
        {            
            return ResolveBoolean();
        }

        public bool ResolveBoolean()
        {
            return ((IBooleanElement)leftOperand).ResolveBoolean() && ((IBooleanElement)rightOperand).ResolveBoolean();
        }

        protected override string GetAlias()
        {
            if (context.AliasProvider == null)
            {
                return base.GetAlias();
            }
            return context.AliasProvider.And;
        }
    }
}
