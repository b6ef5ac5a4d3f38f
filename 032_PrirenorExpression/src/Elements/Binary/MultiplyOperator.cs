/*
 * Multiplies two operands as decimals after the shared numeric-operand validation. It reports
 * itself as numeric and never boolean, so callers treat its result only as a number.
 */
using Prirenor.Expression.Interface;
using Prirenor.Expression.Tokens;

namespace Prirenor.Expression.Elements.Binary
{
    public class MultiplyOperator : BinaryOperator, INumericElement
    {
        public MultiplyOperator(OperatorToken token) : base(token)
        {
            // Lets do nothing
        }

        public override object Resolve()
        {
            return ResolveNumeric();
        }

        public decimal ResolveNumeric()
        {
            // Validation runs before the operand casts below. Decimal multiplication throws
            // OverflowException when the product exceeds the decimal range.
            applyNumericOperandsValidation();
            return ((INumericElement)leftOperand).ResolveNumeric() *
                ((INumericElement)rightOperand).ResolveNumeric();
        }

        public bool IsNumeric()
        {
            return true;
        }

        /// <summary>
        /// Always false regardless of operands, matching MayBeBoolean below.
        /// </summary>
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
