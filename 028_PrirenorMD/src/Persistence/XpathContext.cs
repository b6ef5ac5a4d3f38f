/*
 * Integer-id form of an XPath context; each id defaults to 0.
 */
namespace Prirenor.MD.Persistence
{
    public class XPathContext
    {
        public int IdGlobalContext { get; set; }

        public int IdScopeDef { get; set; }

        public int IdContextEntity { get; set; }
    }
}
