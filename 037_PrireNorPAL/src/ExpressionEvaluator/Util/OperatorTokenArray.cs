/*
 * Builds the table of known operator tokens, each with a precedence value and a creation code,
 * keyed directly by the product of its character codes. The values are: ! 5, * and / 10, + and -
 * 20, comparisons and %% 30, && and || 40, and parentheses 0. = and == share creation code 7, !=
 * and <> share 8, and ( and ) share 13.
 */
using PrireNor.PAL.ExpressionEvaluator.Token;


namespace PrireNor.PAL.ExpressionEvaluator.Util
{
	public class OperatorTokenArray : PerformanceHashArray
	{
		/// <summary>
		/// The size must exceed the largest key: || gives 124 * 124 = 15376, the biggest product
		/// here, so 15377 slots suffice in direct mode.
		/// </summary>
		public OperatorTokenArray() : base(15377, true)
		{
			PrireNor.PAL.ExpressionEvaluator.Token.Token t = new PrireNor.PAL.ExpressionEvaluator.Token.Token(new char[]{'!'});
			addOperatorToken(new OperatorToken(t, 5, 14));
			
			t = new PrireNor.PAL.ExpressionEvaluator.Token.Token(new char[]{'*'});
			addOperatorToken(new OperatorToken(t, 10, 1));
			
			t = new PrireNor.PAL.ExpressionEvaluator.Token.Token(new char[]{'/'});
			addOperatorToken(new OperatorToken(t, 10, 2));
			
			t = new PrireNor.PAL.ExpressionEvaluator.Token.Token(new char[]{'+'});
			addOperatorToken(new OperatorToken(t, 20, 3));
			
			t = new PrireNor.PAL.ExpressionEvaluator.Token.Token(new char[]{'-'});
			addOperatorToken(new OperatorToken(t, 20, 4));
			
			t = new PrireNor.PAL.ExpressionEvaluator.Token.Token(new char[]{'='});
			addOperatorToken(new OperatorToken(t, 30, 7));
			
			t = new PrireNor.PAL.ExpressionEvaluator.Token.Token(new char[]{'=', '='});
			addOperatorToken(new OperatorToken(t, 30, 7));
			
			t = new PrireNor.PAL.ExpressionEvaluator.Token.Token(new char[]{'!', '='});
			addOperatorToken(new OperatorToken(t, 30, 8));
			
			t = new PrireNor.PAL.ExpressionEvaluator.Token.Token(new char[]{'<', '>'});
			addOperatorToken(new OperatorToken(t, 30, 8));
			
			t = new PrireNor.PAL.ExpressionEvaluator.Token.Token(new char[]{'>'});
			addOperatorToken(new OperatorToken(t, 30, 9));
			
			t = new PrireNor.PAL.ExpressionEvaluator.Token.Token(new char[]{'>', '='});
			addOperatorToken(new OperatorToken(t, 30, 10));
			
			t = new PrireNor.PAL.ExpressionEvaluator.Token.Token(new char[]{'<'});
			addOperatorToken(new OperatorToken(t, 30, 11));
			
			t = new PrireNor.PAL.ExpressionEvaluator.Token.Token(new char[]{'<', '='});
			addOperatorToken(new OperatorToken(t, 30, 12));
			
            t = new PrireNor.PAL.ExpressionEvaluator.Token.Token(new char[] { '%', '%' });
            addOperatorToken(new OperatorToken(t, 30, 15));

			t = new PrireNor.PAL.ExpressionEvaluator.Token.Token(new char[]{'&', '&'});
			addOperatorToken(new OperatorToken(t, 40, 5));
			
			t = new PrireNor.PAL.ExpressionEvaluator.Token.Token(new char[]{'|', '|'});
			addOperatorToken(new OperatorToken(t, 40, 6));
			
			t = new PrireNor.PAL.ExpressionEvaluator.Token.Token(new char[]{'('});
			addOperatorToken(new OperatorToken(t, 0, 13));
			
			t = new PrireNor.PAL.ExpressionEvaluator.Token.Token(new char[]{')'});
			addOperatorToken(new OperatorToken(t, 0, 13));
			
			
		}
		
		/// <summary>
		/// Keys must be unique, because a second token with the same character product would
		/// overwrite the first one's slot.
		/// </summary>
		private void  addOperatorToken(OperatorToken operatorToken)
		{
			add(operatorToken.hashCode(), operatorToken);
		}
	}
}
