/*
 * Holds a business-key row that links an entity id to an attribute id, with its own id, GUID and
 * state. MapFromCatalog always throws NotSupportedException, so instances are built by setting
 * properties.
 */
using System;
using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.Interfaces;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational
{
    public class EntityBizKeyRelationalAdapter : IRelationalEntityBizKey
    {
        #region Public Properties

        public bool? IsSystem { get; set; }

        public int IdEntityBizKey { get; set; }

        public int IdEnt { get; set; }

        public int IdAttrib { get; set; }

        public Guid GuidEntityBizKey { get; set; }

        public short DplyEntityBizKey { get; set; }

        public bool Deleted { get; set; }

        // Filled by EntityRelationalAdapter and BusinessKeyMapper, never mapped from the catalog.
        public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            // Any code that maps catalog objects through IRelationalEntityBizKey must leave this
            // type out, since the call always throws.
            throw new NotSupportedException();
        }

        #endregion Public Properties
    }
}
