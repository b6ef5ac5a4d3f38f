/*
 * Subtracts the right operand from the left as decimals after the shared numeric validation, and
 * reports itself as numeric only.
 */
using Prirenor.Expression.Interface;
using Prirenor.Expression.Tokens;

namespace Prirenor.Expression.Elements.Binary
{
	public class SubstractOperator : BinaryOperator, INumericElement
	{
        public SubstractOperator(OperatorToken token) : base(token)
        {
        }
        
        public override object Resolve()
        {
            return ResolveNumeric();
        }

        public decimal ResolveNumeric()
        {
            // Example: 10.5 - 3 gives 7.5. Decimal subtraction throws OverflowException if the
            // difference falls outside the decimal range.
            applyNumericOperandsValidation();
            return ((INumericElement)leftOperand).ResolveNumeric() -
                ((INumericElement)rightOperand).ResolveNumeric();
        }

        public bool IsNumeric()
        {
            return true;
        }

        /// <summary>
        /// Returns false regardless of operands, matching MayBeBoolean below.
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
            if(context.AliasProvider == null)
            {
                return base.GetAlias();
            }
            return context.AliasProvider.Substract;
        }
    }
}
