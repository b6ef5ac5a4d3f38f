/*
 * Token that also carries the operator's precedence and the code OperatorFactory uses to pick its
 * class; both are fixed at construction, and the text is copied from the given token.
 */
using System;

namespace Vision.Expression.Tokens
{
	public class OperatorToken : Token, IComparable
	{
		private int precedence;

		public int Precedence
		{
			get { return precedence; }
		}

		private int operatorCreationCode;

		public int OperatorCreationCode
		{
			get { return operatorCreationCode; }
		}

		public OperatorToken(Token token, int precedence, int opCreationCode) : base(token.Representation)
		{
			this.precedence = precedence;
			this.operatorCreationCode = opCreationCode;
		}

		public override int GetHashCode()
		{
			return (int)((this.GetTokenHashCode() % int.MaxValue));
		}

		/// <summary>
		/// Compares character-sum codes: an int argument is used as the code directly, another
		/// OperatorToken gives its own code, and anything else is compared with this token itself,
		/// giving 0.
		/// </summary>
		public int CompareTo(System.Object obj)
		{
			long toCompareWith;
			if (obj is System.Int32)
			{
				toCompareWith = (int)obj;
			}
			else if (obj is OperatorToken)
			{
				toCompareWith = ((OperatorToken)obj).GetTokenHashCode();
			}
			else
			{
				toCompareWith = GetTokenHashCode();
			}
			long myHash = GetTokenHashCode();
			return (int)(myHash - toCompareWith);
		}
	}
}
