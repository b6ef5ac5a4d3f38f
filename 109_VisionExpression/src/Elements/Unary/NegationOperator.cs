/*
 * Unary minus that returns the operand's number with its sign flipped, so an operand of 3 gives
 * -3. The operand must implement INumericElement or the cast throws. It never counts as boolean
 * and uses the alias provider's Negation text when one is set.
 */
using Vision.Expression.Tokens;
using Vision.Expression.Interface;

namespace Vision.Expression.Elements.Unary
{
	public class NegationOperator : UnaryOperator, INumericElement
	{
		public NegationOperator(OperatorToken operatorToken) : base(operatorToken)
		{
		}

		public override object Resolve()
		{			
			return ResolveNumeric();			
		}

		public decimal ResolveNumeric()
		{			
			return -((INumericElement)singleOperand).ResolveNumeric();			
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
			return context.AliasProvider.Negation;
		}
	}
}
