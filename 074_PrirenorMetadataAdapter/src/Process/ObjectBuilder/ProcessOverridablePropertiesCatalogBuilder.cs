/*
 * Creates a process overridable properties catalog object and stores the change-set content in it
 * unparsed, so each call returns a new object.
 */
using Prirenor.Metadata.Process.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Adapter.Process.ObjectBuilder
{
    internal class ProcessOverridablePropertiesCatalogBuilder : ICatalogObjectBuilder
    {
        public MetadataObjectAdapter MapChangeSetToCatalogObject(string content)
        {
            var processOverridablePropertiesCatalogObject = new ProcessOverridablePropertiesCatalog();
            processOverridablePropertiesCatalogObject.Content = content;
            return processOverridablePropertiesCatalogObject;
        }
    }
}
