/*
 * Builds a scope attribute catalog object by deserializing the change-set content with the
 * injected metadata serializer and returning the resulting ScopeAttribute.
 */
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Scopes;

namespace Prirenor.Metadata.Adapter.Process.ObjectBuilder
{
    internal class ScopeAttributeCatalogBuilder : ICatalogObjectBuilder
    {
        private readonly IMetadataSerializer _metadataSerializer;

        public ScopeAttributeCatalogBuilder(IMetadataSerializer metadataSerializer)
        {
            _metadataSerializer = metadataSerializer;
        }

        public MetadataObjectAdapter MapChangeSetToCatalogObject(string content)
        {
            return _metadataSerializer.Deserialize<ScopeAttribute>(content);
        }
    }
}
