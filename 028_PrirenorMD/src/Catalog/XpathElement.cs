/*
 * Groups an XPath string with both its integer-id context and its Guid-based context.
 */
using Prirenor.MD.Persistence;

namespace Prirenor.MD.Catalog
{
    public class XpathElement
    {
        public XPathContext Context { get; set; }

        public XpathContext GuidContext { get; set; }

        public string XPathValue { get; set; }
    }
}
