/*
 * Builds an application catalog object by deserializing the change-set content through the
 * injected metadata serializer, reading the content as an Application.
 */
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Interfaces;

namespace Prirenor.Metadata.Adapter.Process.ObjectBuilder
{
    internal class ApplicationCatalogBuilder : ICatalogObjectBuilder
    {
        private readonly IMetadataSerializer _metadataSerializer;

        public ApplicationCatalogBuilder(IMetadataSerializer metadataSerializer)
        {
            _metadataSerializer = metadataSerializer;
        }

        public MetadataObjectAdapter MapChangeSetToCatalogObject(string content)
        {
            return _metadataSerializer.Deserialize<Metadata.ProcessEngine.Applications.Application>(content);
        }
    }
}
