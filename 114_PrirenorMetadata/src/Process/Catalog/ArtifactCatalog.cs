using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Process.Catalog
{
    /// <summary>
    /// An artifact (annotation, data object, ...) of a process. The adapter keeps its JSON content as is and parses it when it maps the object.
    /// </summary>
    public class ArtifactCatalog : MetaDataCatalogObject
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.Artifact; }
        }
    }
}
