/*
 * Returns a new message flow catalog object holding the change-set content as an unparsed string.
 */
using Prirenor.Metadata.Process.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Adapter.Process.ObjectBuilder
{
    internal class MessageFlowCatalogBuilder : ICatalogObjectBuilder
    {
        public MetadataObjectAdapter MapChangeSetToCatalogObject(string content)
        {
            var messageFlowCatalogObject = new MessageFlowCatalog();
            messageFlowCatalogObject.Content = content;
            return messageFlowCatalogObject;
        }
    }
}
