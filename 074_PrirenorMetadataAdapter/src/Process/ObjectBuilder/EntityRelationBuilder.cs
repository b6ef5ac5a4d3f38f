/*
 * Builds an entity catalog object by passing the change-set content to the injected metadata
 * serializer and returning the deserialized Entity.
 */
using Prirenor.Metadata.Entities;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Interfaces;

namespace Prirenor.Metadata.Adapter.Process.ObjectBuilder
{
    internal class EntityRelationBuilder : ICatalogObjectBuilder
    {
        private readonly IMetadataSerializer _metadataSerializer;

        public EntityRelationBuilder(IMetadataSerializer metadataSerializer)
        {
            _metadataSerializer = metadataSerializer;
        }

        public MetadataObjectAdapter MapChangeSetToCatalogObject(string content)
        {
            return _metadataSerializer.Deserialize<Entity>(content);
        }
    }
}
