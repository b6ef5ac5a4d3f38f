/*
 * Internal generic converter between CatalogObject and any IMetadataObject type T, in both
 * directions.
 */
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.Catalog.Entities;

namespace Prirenor.Catalog.Interfaces
{
    internal interface ICatalogQLSerializer
    {
        T Deserialize<T>(CatalogObject catalogObject) where T: IMetadataObject;
        CatalogObject Serialize<T>(T mtdObject) where T : IMetadataObject;
    }
}
