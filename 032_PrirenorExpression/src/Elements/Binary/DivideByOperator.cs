/*
 * Divides one numeric operand by another as decimals; it always reports itself as numeric and
 * never as boolean.
 */
namespace Prirenor.Expression.Elements.Binary
{
    using Prirenor.Expression.Exceptions;
    using Prirenor.Expression.Interface;
    using Prirenor.Expression.Tokens;

    public class DivideByOperator : BinaryOperator, INumericElement
    {
        public DivideByOperator(OperatorToken token) : base(token)
        {
        }

        public override object Resolve()
        {
            return ResolveNumeric();
        }

        public decimal ResolveNumeric()
        {
            // The check runs before the casts. For example, 7 / 2 resolves to 3.5 because decimal
            // keeps the fraction, and a zero divisor makes decimal division throw
            // DivideByZeroException.
            this.applyNumericOperandsValidation();
            return ((INumericElement) leftOperand).ResolveNumeric() / ((INumericElement) rightOperand).ResolveNumeric();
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
            // Falls back to the base alias when the context has no alias provider.
            if (context.AliasProvider == null) return base.GetAlias();

            return context.AliasProvider.DivideBy;
        }
    }
}
