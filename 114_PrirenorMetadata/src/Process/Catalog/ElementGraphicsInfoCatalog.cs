using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Process.Catalog
{
    /// <summary>
    /// Graphics info (location, size) of a process element. The adapter keeps its JSON content as is and parses it when it maps the object.
    /// </summary>
    public class ElementGraphicsInfoCatalog : MetaDataCatalogObject
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.ElementGraphicsInfo; }
        }
    }
}
