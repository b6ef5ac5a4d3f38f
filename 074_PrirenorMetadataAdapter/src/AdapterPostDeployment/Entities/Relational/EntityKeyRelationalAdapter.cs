/*
 * Holds an entity-key row that links an entity id to an attribute id, with its own id, GUID and
 * state. MapFromCatalog always throws NotSupportedException, so instances are built by setting
 * properties.
 */
using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.Interfaces;
using System;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational
{
    public class EntityKeyRelationalAdapter : IRelationalEntityKey
    {
        #region Public Properties

        public bool? IsSystem { get; set; }

        public int IdentityKey { get; set; }

        public int IdEnt { get; set; }

        public Guid GuidEntityKey { get; set; }

        public int IdAttrib { get; set; }

        public short DplyEntityKey { get; set; }

        public bool Deleted { get; set; }

        // Filled by EntityRelationalAdapter and EntityKeyMapper, never mapped from the catalog.
        public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            // Any code that maps catalog objects through IRelationalEntityKey must leave this type
            // out, since the call always throws.
            throw new NotSupportedException();
        }

        #endregion Public Properties
    }
}
