/*
 * Picks the element subclass for a grammar rule type name. Checks run in order, so Function maps
 * to the function element before the set lookups are tried, and a name found in no set falls back
 * to a plain XPathElement.
 */
namespace Prirenor.Cloud.Catalog.Common.XPath.Elements
{
    internal static class XPathElementFactory
    {
        internal static XPathElement CreateElement(string type)
        {
            if (type == XPathElementTypes.Function)
            {
                return new XPathFunctionElement(type);
            }
            if (XPathElementTypes.KnownConstants.Contains(type))
            {
                return new XPathConstantElement(type);
            }
            if (XPathElementTypes.KnownFunctions.Contains(type))
            {
                return new XPathFunctionIdentifierElement(type);
            }
            if (XPathElementTypes.KnownOperators.Contains(type))
            {
                return new XPathOperatorElement(type);
            }
            if (XPathElementTypes.WithExpression == type)
            {
                return new XPathWithElement(type);
            }
            return new XPathElement(type);
        }

        internal static XPathElement CreateLexicalElement(string type, string token)
        {
            // Only operator types get a typed element. Any other type, including the empty type
            // the parser uses for merged tokens, becomes a lexical element that holds just the
            // text.
            return XPathElementTypes.KnownOperators.Contains(type)
                ? (XPathElement) new XPathOperatorElement(type, token)
                : (XPathElement) new XPathLexicalElement(token);
        }
    }
}
