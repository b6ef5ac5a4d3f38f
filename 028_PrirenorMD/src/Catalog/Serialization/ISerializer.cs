using Prirenor.Catalog;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;

namespace Prirenor.MD.Catalog.Serialization
{
    public interface ISerializer
    {
        /// <summary>
        /// Deserialize a business entity
        /// </summary>
        T Deserialize<T>(CatalogObject obj) where T : IMetadataObject;

        /// <summary>
        /// The constraint limits both directions to IMetadataObject types.
        /// </summary>
        CatalogObject Serialize<T>(T obj) where T : IMetadataObject;

        /// <summary>
        ///     Serialize the business entity getting custom properties
        /// </summary>
        void SetCustomProperties<T>(CatalogObject obj, T be) where T : IMetadataObject;
    }
}
