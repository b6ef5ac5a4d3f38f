using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Process.Catalog
{
    /// <summary>
    /// The overridable properties of a process. The adapter keeps its JSON content as is and parses it when it maps the object.
    /// </summary>
    public class ProcessOverridablePropertiesCatalog : MetaDataCatalogObject
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.ProcessOverridableProperties; }
        }
    }
}
