/*
 * Leaf for a function name: Token holds the production's handle text, which is used to find
 * FunctionType, while CombineTokens returns OriginalToken, the source text.
 */
using System;

namespace Prirenor.Expression.XPath.Elements
{
    public sealed class XPathFunctionIdentifierElement : XPathElement
    {
        public string OriginalToken { get; set; }

        internal XPathFunctionIdentifierElement(string type)
            : base(type)
        {
            Type = type;
        }

        public override string CombineTokens(string joinCharacter = "")
        {
            return OriginalToken;
        }
    }
}
