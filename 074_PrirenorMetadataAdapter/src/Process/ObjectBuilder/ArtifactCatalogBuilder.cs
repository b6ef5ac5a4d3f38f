/*
 * Wraps the raw change-set content in a new artifact catalog object without parsing it; the string
 * is stored as it is.
 */
using Prirenor.Metadata.Process.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Adapter.Process.ObjectBuilder
{
    internal class ArtifactCatalogBuilder : ICatalogObjectBuilder
    {
        public MetadataObjectAdapter MapChangeSetToCatalogObject(string content)
        {
            var artifactObject = new ArtifactCatalog();
            artifactObject.Content = content;
            return artifactObject;
        }
    }
}
