/*
 * Builds a category catalog object by deserializing the change-set content with the injected
 * metadata serializer into a Category, which is returned as the catalog object.
 */
using Prirenor.Metadata.ProcessEngine.Applications;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Interfaces;

namespace Prirenor.Metadata.Adapter.Process.ObjectBuilder
{
    internal class CategoryCatalogBuilder : ICatalogObjectBuilder
    {
        private readonly IMetadataSerializer _metadataSerializer;

        public CategoryCatalogBuilder(IMetadataSerializer metadataSerializer)
        {
            _metadataSerializer = metadataSerializer;
        }

        public MetadataObjectAdapter MapChangeSetToCatalogObject(string content)
        {
            return _metadataSerializer.Deserialize<Category>(content);
        }
    }
}
