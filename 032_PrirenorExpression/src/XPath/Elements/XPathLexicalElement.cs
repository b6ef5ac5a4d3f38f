/*
 * Wraps one lexical token string as an XPath element in the inherited Token member.
 */
namespace Prirenor.Expression.XPath.Elements
{
    public sealed class XPathLexicalElement : XPathElement
    {
        internal XPathLexicalElement( string token ) : base()
        {
            this.Token = token;
        }
    }

}
