/*
 * Wraps the change-set content, unparsed, in a new element graphics info catalog object and
 * returns it.
 */
using Prirenor.Metadata.Process.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Adapter.Process.ObjectBuilder
{
    internal class ElementGraphicsInfoCatalogBuilder : ICatalogObjectBuilder
    {
        public MetadataObjectAdapter MapChangeSetToCatalogObject(string content)
        {
            var elementGraphicsInfoCatalog = new ElementGraphicsInfoCatalog();
            elementGraphicsInfoCatalog.Content = content;
            return elementGraphicsInfoCatalog;
        }
    }
}
