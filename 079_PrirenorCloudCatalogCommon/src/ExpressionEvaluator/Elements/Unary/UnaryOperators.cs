/*
 * Three unary operators that each yield a bool: two test their single operand's IsNull and one
 * negates its operand's boolean result. Resolve only forwards to ResolveBoolean, and the operand
 * is set by UnaryOperator.FillArguments, which must run before resolving. Each operator's text
 * comes from the context's alias provider when one is set, else from its token text.
 */
namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements.Unary
{
    using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Interface;
    using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Tokens;

    /// <summary>
    /// IsNotNull Operator
    /// </summary>
    public class IsNotNullOperator : UnaryOperator, IBooleanElement
    {
        public IsNotNullOperator(OperatorToken operatorToken) : base(operatorToken)
        {
            // Clearing isPostOperand makes UnaryOperator.GetExpression write the operand before
            // the alias, such as "( x is not null )" instead of prefix form.
            this.isPostOperand = false;
        }

        public override object Resolve()
        {
            return ResolveBoolean();
        }

        public bool ResolveBoolean()
        {
            // Negates the operand's own IsNull; Element.IsNull returns false unless overridden, so
            // an operand without its own IsNull reads as not null.
            return !this.singleOperand.IsNull();
        }

        public bool MayBeBoolean()
        {
            return true;
        }

        protected override string GetAlias()
        {
            if(context.AliasProvider == null)
            {
                return base.GetAlias();
            }

            return context.AliasProvider.IsNotNull;
        }
    }
    /// <summary>
    /// IsNull Operator
    /// </summary>
    public class IsNullOperator : UnaryOperator, IBooleanElement
    {
        public IsNullOperator(OperatorToken operatorToken) : base(operatorToken)
        {
            this.isPostOperand = false;
        }

        public override object Resolve()
        {
            return ResolveBoolean();
        }

        public bool ResolveBoolean()
        {
            return this.singleOperand.IsNull();
        }

        public bool MayBeBoolean()
        {
            return true;
        }

        protected override string GetAlias()
        {
            if(context.AliasProvider == null)
            {
                return base.GetAlias();
            }

            return context.AliasProvider.IsNull;
        }
    }

    /// <summary>
    /// Logical Negation Operator
    /// </summary>
    public class LogicalNegationOperator : UnaryOperator, IBooleanElement
    {
        public LogicalNegationOperator(OperatorToken operatorToken) : base(operatorToken) {}

        public override object Resolve()
        {
            return ResolveBoolean();
        }

        public bool ResolveBoolean()
        {
            // The operand must implement IBooleanElement; any other element makes this cast throw
            // InvalidCastException.
            return !((IBooleanElement)this.singleOperand).ResolveBoolean();
        }

        protected override string GetAlias()
        {
            if(context.AliasProvider == null)
            {
                return base.GetAlias();
            }

            return context.AliasProvider.LogicalNegation;
        }
    }
}
