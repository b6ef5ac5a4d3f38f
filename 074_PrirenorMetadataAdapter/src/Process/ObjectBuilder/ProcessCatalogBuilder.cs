/*
 * Wraps the change-set content, unparsed, in a new process catalog object, creating a new object
 * on each call.
 */
using Prirenor.Metadata.Process.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Adapter.Process.ObjectBuilder
{
    internal class ProcessCatalogBuilder : ICatalogObjectBuilder
    {
        public MetadataObjectAdapter MapChangeSetToCatalogObject(string content)
        {
            var processObject = new ProcessCatalog();
            processObject.Content = content;
            return processObject;
        }
    }
}
