/*
 * A function-name leaf. The parser puts the grammar symbol handle in Token, and OriginalToken
 * keeps the source text used when the expression is rebuilt as text.
 */
namespace Prirenor.Cloud.Catalog.Common.XPath.Elements
{
    public sealed class XPathFunctionIdentifierElement : XPathElement
    {
        public string OriginalToken { get; set; }

        internal XPathFunctionIdentifierElement(string type) : base(type)
        {
            Type = type;
        }

        public override string CombineTokens(string joinCharacter = "")
        {
            return OriginalToken;
        }
    }
}
