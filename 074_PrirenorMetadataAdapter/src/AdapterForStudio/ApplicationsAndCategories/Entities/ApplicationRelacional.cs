/*
 * Relational-side record for an application, holding a nullable system flag and a deletion flag.
 * MapFromCatalog has an empty body, so mapping a catalog object changes neither property.
 */
using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.ApplicationsAndCategories.Entities
{
    class ApplicationRelacional : IRelationalApplication
    {
        #region IRelationalApplication

        public bool? IsSystem { get; set; }
        public bool Deleted { get; set; }

        #endregion

        #region IRelationalObject

        public void MapFromCatalog(CatalogObject obj, Interfaces.IRelationalObjectUtil relationalObjectUtil)
        {
        }

        #endregion
    }
}
