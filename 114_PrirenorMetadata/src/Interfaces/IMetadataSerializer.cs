using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Interfaces
{
    /// <summary>
    /// Turns a stored catalog object (its JSON content) into its typed metadata object.
    /// </summary>
    public interface IMetadataSerializer
    {
        T Deserialize<T>(CatalogObject catalogObject) where T : MetadataObjectAdapter;

        /// <summary>
        /// Same, from the JSON content alone.
        /// </summary>
        T Deserialize<T>(string content) where T : MetadataObjectAdapter;
    }
}
