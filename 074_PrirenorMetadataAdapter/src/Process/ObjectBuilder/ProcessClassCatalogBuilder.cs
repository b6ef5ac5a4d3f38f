/*
 * Stores the change-set content as it is in a new process class catalog object, without parsing
 * it.
 */
using Prirenor.Metadata.Process.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Adapter.Process.ObjectBuilder
{
    internal class ProcessClassCatalogBuilder : ICatalogObjectBuilder
    {
        public MetadataObjectAdapter MapChangeSetToCatalogObject(string content)
        {
            var processClassObject = new ProcessClassCatalog();
            processClassObject.Content = content;
            return processClassObject;
        }
    }
}
