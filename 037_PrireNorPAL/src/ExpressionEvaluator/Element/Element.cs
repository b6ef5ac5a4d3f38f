using PrireNor.PAL.ExpressionEvaluator.Element.Literals;
using PrireNor.PAL.ExpressionEvaluator.Token;

namespace PrireNor.PAL.ExpressionEvaluator.Element
{
    /// <summary>
    /// Base of the expression tree; every node keeps the token it was built from.
    /// </summary>
    public abstract class Element
    {
        protected Token.Token token;

        /// <summary>
        /// Builds a new element
        /// </summary>
        /// <param name="token">Str element</param>
        public Element(Token.Token token)
        {
            this.token = token;
        }

        /// <summary>
        /// Print the element
        /// </summary>
        public abstract void  print();

        /// <summary>
        /// Resolves the expression assigned to this element
        /// </summary>
        /// <returns>Resolved value</returns>
        public abstract object resolve();

        /// <summary>
        /// Gets the token associated to this element
        /// </summary>
        /// <returns>The token associated to this element</returns>
        public Token.Token getToken()
        {
            return token;
        }

        /// <summary>
        /// Indicates if a literal has a null value
        /// </summary>
        public virtual bool isNull()
        {
            return false;
        }

        /// <summary>
        /// In boolean expressions We need to find what value is comparing a certain literal variable variable.
        /// In expressions like "#foo and #bar == true" returns "true", so it can be calculated as advanced query
        /// </summary>
        /// <param name="literal">Literal to find the value that its comparing with</param>
        /// <return>String that represents the value</return>
        public virtual string findLiteralValue(VariableLiteral literal)
        {
            return "";
        }
    }
}
