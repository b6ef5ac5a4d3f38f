/*
 * Unary minus node that is numeric and never boolean. It negates its single operand's decimal
 * value and renders with the alias provider's Negation text when the context has one.
 */
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Tokens;
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Interface;

namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements.Unary
{
    public class NegationOperator : UnaryOperator, INumericElement     
    {
        public NegationOperator(OperatorToken operatorToken) : base(operatorToken) { }

        public override object Resolve()
        {
            return ResolveNumeric();
        }

        public decimal ResolveNumeric()
        {
            // Decimal's range is symmetric, so negating a decimal cannot overflow; the operand
            // must still cast to INumericElement.
            return -((INumericElement)singleOperand).ResolveNumeric();
        }

        public bool IsNumeric()
        {
            return true;
        }

        public bool ResolveBoolean()
        {
            return false;
        }

        public bool MayBeBoolean()
        {
            return false;
        }

        protected override string GetAlias()
        {
            if (context.AliasProvider == null)
            {
                return base.GetAlias();
            }
            return context.AliasProvider.Negation;
        }
    }
}
