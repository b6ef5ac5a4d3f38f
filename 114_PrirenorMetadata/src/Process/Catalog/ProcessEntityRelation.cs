using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Process.Catalog
{
    /// <summary>
    /// The relation of a process class to its case entity. The adapter keeps its JSON content as is and parses it when it maps the object.
    /// </summary>
    public class ProcessEntityRelation : MetaDataCatalogObject
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.ProcessEntityRelation; }
        }
    }
}
