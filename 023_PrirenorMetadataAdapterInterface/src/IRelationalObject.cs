/*
 * Relational row contract: a nullable system flag, a deleted flag, and filling the row from a
 * CatalogObject with shared helpers.
 */
using Prirenor.Catalog;

namespace Prirenor.Metadata.Adapter.Interfaces
{
    public interface IRelationalObject
    {
        bool? IsSystem { get; set; }

        bool Deleted { get; set; }    

        void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil);
    }
}
