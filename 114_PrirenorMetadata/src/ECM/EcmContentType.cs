using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.ECM
{
    /// <summary>
    /// A content type of a content manager folder (catalog object under an EcmFolder).
    /// </summary>
    public class EcmContentType : MetaDataCatalogObject
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.ECMContentType; }
        }

        /// <summary>
        /// The document type of the repository.
        /// </summary>
        public string ContentType { get; set; }
        // The content type's display name (035 names the ECM catalog entry after it).
        public string DisplayName { get; set; }

        /// <summary>
        /// Overrides the repository's asynchronous setting when set.
        /// </summary>
        public bool? IsAsynchronous { get; set; }

        /// <summary>
        /// Overrides the repository's number of asynchronous attempts when set.
        /// </summary>
        public int? RetriesAsynchronous { get; set; }
    }
}
