/*
 * Inverts the boolean result of its single operand, which must implement IBooleanElement or the
 * cast throws InvalidCastException; it uses the alias provider's LogicalNegation text when a
 * provider is set.
 */
using Vision.Expression.Tokens;
using Vision.Expression.Interface;

namespace Vision.Expression.Elements.Unary
{
	public class LogicalNegationOperator : UnaryOperator, IBooleanElement
	{
		public LogicalNegationOperator(OperatorToken operatorToken) : base(operatorToken)
		{
		}

		public override object Resolve()
		{			
			return ResolveBoolean();			
		}

        public bool ResolveBoolean()
        {
            return !((IBooleanElement)singleOperand).ResolveBoolean();
		}

		protected override string GetAlias()
		{
			if (context.AliasProvider == null)
			{
				return base.GetAlias();
			}
			return context.AliasProvider.LogicalNegation;
		}
    }
}
