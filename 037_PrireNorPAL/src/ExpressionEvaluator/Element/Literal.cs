using PrireNor.PAL.ExpressionEvaluator.Token;

namespace PrireNor.PAL.ExpressionEvaluator.Element
{
    /// <summary>
    /// Leaf element whose text form is the token representation.
    /// </summary>
    public abstract class Literal:Element
    {
        /// <summary>
        /// Creates a new literal
        /// </summary>
        /// <param name="token">Str literal</param>
        public Literal(Token.Token token):base(token)
        {
        }

        #region  Element Implementation
        public override void  print()
        {
            System.Console.Out.Write(token.toString());
        }
        
        /// <summary> 
        /// Returns the literal representation
        /// </summary>
        public override System.String ToString()
        {
            return base.token.toString();
        }
        #endregion
    }
}
