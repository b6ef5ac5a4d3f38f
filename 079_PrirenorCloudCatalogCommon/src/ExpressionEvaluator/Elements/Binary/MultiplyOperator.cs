/*
 * Multiplication node that is numeric and never boolean. It validates both operands through the
 * base, then multiplies their decimal values. It renders with the alias provider's Multiply text
 * when the context has one.
 */
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Tokens;
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Interface;

namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements.Binary
{
    public class MultiplyOperator : BinaryOperator, INumericElement
    {
        public MultiplyOperator(OperatorToken token) : base(token) { }

        public override object Resolve()
        {
            return ResolveNumeric();
        }

        public decimal ResolveNumeric()
        {
            applyNumericOperandsValidation();
            // The left operand is resolved first, and decimal multiplication throws
            // OverflowException when the product exceeds decimal's range.
            return ((INumericElement)leftOperand).ResolveNumeric() * ((INumericElement)rightOperand).ResolveNumeric();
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
            return context.AliasProvider.Multiply;
        }
    }
}
