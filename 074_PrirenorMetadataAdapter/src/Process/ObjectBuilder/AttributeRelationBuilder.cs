/*
 * Builds an attribute catalog object by handing the change-set content to the injected metadata
 * serializer and returning the deserialized Attrib.
 */
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Interfaces;

namespace Prirenor.Metadata.Adapter.Process.ObjectBuilder
{
    internal class AttributeRelationBuilder : ICatalogObjectBuilder
    {
        private readonly IMetadataSerializer _metadataSerializer;

        public AttributeRelationBuilder(IMetadataSerializer metadataSerializer)
        {
            _metadataSerializer = metadataSerializer;
        }

        public MetadataObjectAdapter MapChangeSetToCatalogObject(string content)
        {
            return _metadataSerializer.Deserialize<Metadata.Entities.Attrib>(content);
        }
    }
}
