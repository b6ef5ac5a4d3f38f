/*
 * Leaf XPath element that only records the raw token text it was built from.
 */
namespace Prirenor.Cloud.Catalog.Common.XPath.Elements
{
    public sealed class XPathLexicalElement : XPathElement
    {
        internal XPathLexicalElement(string token) : base()
        {
            this.Token = token;
        }
    }
}
