/*
 * Visitor over XPath elements with three hooks per element, of which only Visit returns a value.
 */
using Prirenor.Cloud.Catalog.Common.XPath.Elements;

namespace Prirenor.Cloud.Catalog.Common.XPath.Interfaces
{
    public interface IXPathVisitor
    {
        void PreVisit(XPathElement element);

        object Visit(XPathElement element);

        void PostVisit(XPathElement element);
    }
}
