using System;
namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Tokens
{
	public class OperatorToken : Token, IComparable
	{
		private int precedence;
		private int operatorCreationCode;
		public OperatorToken(Token token, int precedence, int opCreationCode) : base(token.Representation)
		{
			this.precedence = precedence;
			operatorCreationCode = opCreationCode;
		}
		public int Precedence => precedence;
	    public int OperatorCreationCode => operatorCreationCode;
	    public override int GetHashCode()
		{
			// The character-sum hash is non-negative and far below int.MaxValue for normal
			// lengths, so the modulo leaves it unchanged.
			return (int)(GetTokenHashCode() % int.MaxValue);
		}
		/// <summary>
		/// An int argument is compared with this token's hash and another operator token with its
		/// own hash; any other argument makes the result always 0.
		/// </summary>
		public int CompareTo(object obj)
		{
			long compareValue;
			if (obj is int)
			{
				compareValue = (int)obj;
			}
			else if (obj is OperatorToken)
			{
				compareValue = ((OperatorToken)obj).GetTokenHashCode();
			}
			else
			{
				compareValue = GetTokenHashCode();
			}
			return (int)(GetTokenHashCode() - compareValue);
		}
	}
}
