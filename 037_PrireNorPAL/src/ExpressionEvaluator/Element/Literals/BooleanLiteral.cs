/*
 * Holds a boolean fixed when the factory built it from true or false text; resolve boxes that
 * flag. print tags it with $B$, which separates it from numeric $N$ and string $S$ literals in
 * debug output.
 */
using PrireNor.PAL.ExpressionEvaluator.Interface;
using PrireNor.PAL.ExpressionEvaluator.Token;

namespace PrireNor.PAL.ExpressionEvaluator.Element.Literals
{
    public class BooleanLiteral : Literal, IBooleanElement
    {
        public BooleanLiteral(Token.Token token, bool bValue) : base(token)
        {
            this.bValue = bValue;
        }

        #region  Element Implementation
        public override void  print()
        {
            System.Console.Out.Write("$B$" + token.toString());
        }
        #endregion
        #region  Element Implementation
        public override object resolve()
        {
            return resolveBoolean();
        }
        #endregion
        #region  IBooleanElement Implementation
        public bool resolveBoolean()
        {
            return bValue;
        }
        #endregion

        private bool bValue;
    }
}
