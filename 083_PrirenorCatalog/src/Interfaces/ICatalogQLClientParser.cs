/*
 * Internal contract that deserializes and serializes a CatalogObject, returning nothing.
 */
namespace Prirenor.Catalog.Interfaces
{
    internal interface ICatalogQLClientParser 
    {
        void Deserialize(CatalogObject obj);

        void Serialize(CatalogObject obj);
    }
}
