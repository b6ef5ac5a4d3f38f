/*
 * Adds two numeric operands as decimals. It reports itself as numeric and never as boolean, so
 * callers treat the sum as a number.
 */
namespace Prirenor.Expression.Elements.Binary
{
    using Prirenor.Expression.Exceptions;
    using Prirenor.Expression.Interface;
    using Prirenor.Expression.Tokens;

    public class AddOperator : BinaryOperator, INumericElement
    {
        public AddOperator(OperatorToken token) : base(token)
        {
            
        }

        public override object Resolve()
        {
            return ResolveNumeric();
        }

        public decimal ResolveNumeric()
        {
            // The base operand check runs before the casts below. For example, 2 + 3.5 resolves to
            // 5.5, and a sum beyond the decimal range throws OverflowException.
            this.applyNumericOperandsValidation();
            return ((INumericElement) leftOperand).ResolveNumeric() + ((INumericElement) rightOperand).ResolveNumeric();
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
            // Without an alias provider, the base alias is used.
            if (context.AliasProvider == null) return base.GetAlias();

            return context.AliasProvider.Add;
        }
    }
}
