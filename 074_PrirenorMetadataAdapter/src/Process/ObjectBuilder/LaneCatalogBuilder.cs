/*
 * Wraps the change-set content in a new lane catalog object without parsing it.
 */
using Prirenor.Metadata.Process.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Adapter.Process.ObjectBuilder
{
    internal class LaneCatalogBuilder : ICatalogObjectBuilder
    {
        public MetadataObjectAdapter MapChangeSetToCatalogObject(string content)
        {
            var laneCatalog = new LaneCatalog();
            laneCatalog.Content = content;
            return laneCatalog;
        }
    }
}
