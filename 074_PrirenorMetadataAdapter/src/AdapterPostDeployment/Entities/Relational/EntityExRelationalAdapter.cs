/*
 * Holds an entity-extension row: the entity id, an XML string, its own id and GUID, and a state.
 * MapFromCatalog always throws NotSupportedException, so the fields must be set directly.
 */
using System;
using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.Interfaces;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational
{
    public class EntityExRelationalAdapter : IRelationalEntityEx
    {
        #region Public Properties

        public bool? IsSystem { get; set; }

        public int IdEnt { get; set; }

        /// <summary>
        /// Stored as a plain string; this class neither parses nor validates it.
        /// </summary>
        public string EntXml { get; set; }

        public Guid GuidEntityEx { get; set; }

        public short DplyEntityEx { get; set; }

        public int IdEntityEx { get; set; }

        public bool Deleted { get; set; }

        // Filled by EntityRelationalAdapter and EntityExMapper, never mapped from the catalog.
        public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            throw new NotSupportedException();
        }

        #endregion Public Properties
    }
}
