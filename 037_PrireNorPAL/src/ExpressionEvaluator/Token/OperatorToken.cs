/*
 * Pairs an operator token with its precedence and creation code. It also caches the product of the
 * token's character codes, the same value Token.getTokenHashCode computes, which serves as its key
 * in OperatorTokenArray.
 */
namespace PrireNor.PAL.ExpressionEvaluator.Token
{	
	public class OperatorToken
	{
		private Token token;
		private int precedence;
		private int operatorCreationCode;
		private int iHashCode;

		public OperatorToken(Token token, int precedence, int opCreationCode)
		{
			this.token = token;
			this.precedence = precedence;
			this.operatorCreationCode = opCreationCode;
			this.iHashCode = calculateHashCode();
		}
		
		private int calculateHashCode()
		{
			int i = 1;
			for (int c = 0; c < token.getRepresentation().Length; c++)
			{
				i *= token.getRepresentation()[c];
			}
			return i;
		}
		
		public Token getToken()
		{
			return token;
		}
		public int getPrecedence()
		{
			return precedence;
		}
		public int getOperatorCreationCode()
		{
			return operatorCreationCode;
		}
		public int hashCode()
		{
			return iHashCode;
		}
	}
}
