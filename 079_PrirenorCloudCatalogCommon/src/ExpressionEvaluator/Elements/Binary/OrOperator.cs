/*
 * Logical OR node that evaluates both sides as booleans and renders with the alias provider's Or
 * text when one is set.
 */
using System;

using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Interface;
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Tokens;

namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements.Binary
{
    public class OrOperator : BinaryOperator, IBooleanElement
    {
        public OrOperator(OperatorToken token)
            : base(token)
        {
        }

        public override Object Resolve()
        {
            return ResolveBoolean();
        }

        public bool ResolveBoolean()
        {
            // Each operand is cast to IBooleanElement, so a non-boolean operand throws
            // InvalidCastException; || skips the right side when the left is true.
            return ((IBooleanElement)leftOperand).ResolveBoolean() || ((IBooleanElement)rightOperand).ResolveBoolean();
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
