/*
 * Converts between CatalogObject and any IMetadataObject type in both directions, and pairs a
 * catalog object with a metadata object for custom properties.
 */
using Prirenor.Catalog;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;

namespace Prirenor.MD.Catalog.Serialization
{
    public interface ISerializer
    {
        T Deserialize<T>(CatalogObject obj) where T : IMetadataObject;

        CatalogObject Serialize<T>(T obj) where T : IMetadataObject;

        void SetCustomProperties<T>(CatalogObject obj, T be) where T : IMetadataObject;
    }
}
