/*
 * Builds an entity value catalog object: the change-set content goes through the injected metadata
 * serializer, and the resulting EntityValue is returned.
 */
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Entities.Values;
using Prirenor.Metadata.Interfaces;

namespace Prirenor.Metadata.Adapter.Process.ObjectBuilder
{
    internal class EntityValueRelationBuilder : ICatalogObjectBuilder
    {
        private readonly IMetadataSerializer _metadataSerializer;

        public EntityValueRelationBuilder(IMetadataSerializer metadataSerializer)
        {
            _metadataSerializer = metadataSerializer;
        }

        public MetadataObjectAdapter MapChangeSetToCatalogObject(string content)
        {
            return _metadataSerializer.Deserialize<EntityValue>(content);
        }
    }
}
