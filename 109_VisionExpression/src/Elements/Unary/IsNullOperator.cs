/*
 * Postfix test that is true when its operand reports IsNull, as NullLiteral always does and an
 * unassigned VariableLiteral does. It is written after the operand, using the alias provider's
 * IsNull text when a provider is set.
 */
using Vision.Expression.Tokens;
using Vision.Expression.Interface;

namespace Vision.Expression.Elements.Unary
{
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
			return singleOperand.IsNull();			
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
			return context.AliasProvider.IsNull;
		}
	}
}
