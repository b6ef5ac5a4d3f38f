namespace Prirenor.Expression.Elements.Unary
{
    using Prirenor.Expression.Interface;
    using Prirenor.Expression.Tokens;

    /// <summary>
    ///     Mathematical negation
    /// </summary>
    public class NegationOperator : UnaryOperator, INumericElement
    {
        public NegationOperator(OperatorToken operatorToken) : base(operatorToken)
        {
        }

        /// <summary>
        ///     Every operand in an expression
        ///     has a token. Unary tokens are generated
        ///     as tokens that are not part of the
        ///     expression. For example, (- 1)
        ///     we do not know if the minus symbol is
        ///     actually a negation operator or an
        ///     subtraction operator since both have the same
        ///     token. To build a new token for the unary operator,
        ///     we use the combined token
        /// </summary>
        /// <returns></returns>
        public Token GetCombinedToken()
        {
            // The minus token and the operand token are joined into one token, so "-" and "5"
            // become "-5", which InOperator turns into a single IN value.
            return Token + SingleOperand.Token;
        }

        public override object Resolve()
        {
            return ResolveNumeric();
        }

        public decimal ResolveNumeric()
        {
            // The operand must implement INumericElement; the value is negated as a decimal, so
            // -(2.5) gives -2.5 with no rounding.
            return -((INumericElement) singleOperand).ResolveNumeric();
        }

        public bool IsNumeric()
        {
            return true;
        }

        /// <summary>
        /// Negation is always numeric and never boolean, so ResolveBoolean and MayBeBoolean always
        /// return false.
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
            if (context.AliasProvider == null) return base.GetAlias();

            return context.AliasProvider.Negation;
        }
    }
}
