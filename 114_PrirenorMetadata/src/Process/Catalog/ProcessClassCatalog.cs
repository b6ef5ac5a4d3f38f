using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Process.Catalog
{
    /// <summary>
    /// A process class (the workflow class of its versions). The adapter keeps its JSON content as is and parses it when it maps the object.
    /// </summary>
    public class ProcessClassCatalog : MetaDataCatalogObject
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.ProcessClass; }
        }

        public string DisplayName { get; set; }
    }
}
