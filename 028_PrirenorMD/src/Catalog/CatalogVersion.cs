/*
 * Pairs a catalog object type with an integer version; a parameterless constructor leaves both at
 * defaults.
 */
using Prirenor.Catalog;

namespace Prirenor.MD.Catalog
{
    public class CatalogVersion
    {
        public Objects Type { get; set; }

        public int Version { get; set; }

        public CatalogVersion() { }

        public CatalogVersion(Objects type, int version)
        {
            Type = type;
            Version = version;
        }
    }
}
