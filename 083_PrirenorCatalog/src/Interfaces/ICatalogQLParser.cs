/*
 * Public parser contract that deserializes a CatalogObject but serializes a ChangeSetAction.
 */
using Prirenor.Catalog.Entities;

namespace Prirenor.Catalog.Interfaces
{
    public interface ICatalogQLParser
    {
        void Deserialize(CatalogObject catalogObject);
        void Serialize(ChangeSetAction action);
    }
}
