using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata
{
    /// <summary>
    /// A file kept inside a catalog object.
    /// </summary>
    public class CatalogFile : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.File; }
        }

        public byte[] File { get; set; }
    }
}
