/*
 * Stands for the null keyword: resolve returns null and isNull returns true, which lets
 * EqualsOperator settle null comparisons before resolving anything.
 */
using PrireNor.PAL.ExpressionEvaluator.Token;

namespace PrireNor.PAL.ExpressionEvaluator.Element.Literals
{
    public class NullLiteral : Literal
    {
        public NullLiteral(Token.Token token):base(token)
        {
        }
        #region  Element Implementation
        public override void print()
        {
            System.Console.Out.Write("[null]");
        }
        public override object resolve()
        {
            return null;
        }
        public override bool isNull()
        {
            return true;
        }
        #endregion
    }
}
