using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Process.Catalog
{
    /// <summary>
    /// Base of the catalog objects the adapter deploys (applications, categories, facts, ...): the
    /// adapter casts every deserialized catalog object to this type and copies the catalog row's
    /// state (MetadataState, IsSystem) onto it.
    /// </summary>
    public class MetaDataCatalogObject : MetadataObjectAdapter
    {
        /// <summary>
        /// The deployment state code; null when the object carries none (stored then as 0).
        /// </summary>
        public short? MetadataState { get; set; }

        /// <summary>
        /// Null means the system flag was not set.
        /// </summary>
        public bool? IsSystem { get; set; }

        /// <summary>
        /// The object's JSON content, as the catalog stores it.
        /// </summary>
        public string Content { get; set; }

        public bool? IsInProduction { get; set; }
    }
}
