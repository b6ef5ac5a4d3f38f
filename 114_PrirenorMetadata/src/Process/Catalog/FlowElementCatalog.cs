using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Process.Catalog
{
    /// <summary>
    /// A flow element (task, event, gateway, ...) of a process. The adapter keeps its JSON content as is and parses it when it maps the object.
    /// </summary>
    public class FlowElementCatalog : MetaDataCatalogObject
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.FlowElement; }
        }

        public string DisplayName { get; set; }

        public Prirenor.Metadata.Process.ElementType ElementType { get; set; }
    }
}
