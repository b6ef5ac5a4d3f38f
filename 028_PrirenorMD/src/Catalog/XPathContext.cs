/*
 * Holds three integer ids: global context, scope definition and context entity.
 */
namespace Prirenor.MD.Catalog
{
    public class XPathContext
    {
        public int IdGlobalContext { get; set; }
        public int IdScopeDef { get; set; }
        public int IdContextEntity { get; set; }

    }
}
