/*
 * Stores the change-set content as it is in a new flow element catalog object, without parsing it.
 */
using Prirenor.Metadata.Process.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Adapter.Process.ObjectBuilder
{
    internal class FlowElementCatalogBuilder : ICatalogObjectBuilder
    {
        public MetadataObjectAdapter MapChangeSetToCatalogObject(string content)
        {
            var flowElementCatalogObject = new FlowElementCatalog();
            flowElementCatalogObject.Content = content;
            return flowElementCatalogObject;
        }
    }
}
