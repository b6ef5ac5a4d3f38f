/*
 * Builds a scope item definition catalog object by deserializing the change-set content with the
 * injected metadata serializer and returning the resulting ScopeItemDefinition.
 */
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Scopes;

namespace Prirenor.Metadata.Adapter.Process.ObjectBuilder
{
    internal class ScopeItemDefinitionCatalogBuilder : ICatalogObjectBuilder
    {
        private readonly IMetadataSerializer _metadataSerializer;

        public ScopeItemDefinitionCatalogBuilder(IMetadataSerializer metadataSerializer)
        {
            _metadataSerializer = metadataSerializer;
        }

        public MetadataObjectAdapter MapChangeSetToCatalogObject(string content)
        {
            return _metadataSerializer.Deserialize<ScopeItemDefinition>(content);
        }
    }
}
