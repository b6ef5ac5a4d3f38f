/*
 * Postfix test that is true when its single operand reports IsNull false, as an assigned variable
 * does. It is written after the operand, using the alias provider's IsNotNull text when a provider
 * is set.
 */
using Vision.Expression.Tokens;
using Vision.Expression.Interface;

namespace Vision.Expression.Elements.Unary
{
	public class IsNotNullOperator : UnaryOperator, IBooleanElement
	{
		public IsNotNullOperator(OperatorToken operatorToken) : base(operatorToken)
		{
			this.isPostOperand = false;
		}

		public override object Resolve()
		{			
			return ResolveBoolean();			
		}

		public bool ResolveBoolean()
		{			
			return !singleOperand.IsNull();			
		}

		public bool MayBeBoolean()
		{			
			return true;			
		}

		protected override string GetAlias()
		{
			if (context.AliasProvider == null)
			{
				return base.GetAlias();
			}
			return context.AliasProvider.IsNotNull;
		}

	}
}
