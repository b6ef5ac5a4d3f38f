/*
 * Relational-side record for a category, holding a nullable system flag and a deletion flag.
 * MapFromCatalog has an empty body, so mapping from a catalog leaves both untouched.
 */
using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.ApplicationsAndCategories.Entities
{
    class CategoryRelational : IRelationalCategory
    {
        public bool? IsSystem { get; set; }
        public bool Deleted { get; set; }

        #region IRelationalObject

        public void MapFromCatalog(CatalogObject obj, Interfaces.IRelationalObjectUtil relationalObjectUtil)
        {
        }

        #endregion
    }
}
