/*
 * Holds an entity's id, names, guid and flags for the relational side. Its MapFromCatalog always
 * throws NotSupportedException, so entity rows cannot be built from a catalog object through it.
 */
using System;
using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.Interfaces;

namespace Prirenor.Metadata.Adapter.Process.Entities.Relational
{
    internal class EntityRelational : IRelationalEntity
    {
        public bool? IsSystem { get; set; }
        public int IdEnt { get; set; }
        public string EntName { get; set; }
        public string EntDisplayName { get; set; }
        public Guid GuidEnt { get; set; }
        public bool Deleted { get; set; }

        public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            throw new NotSupportedException();
        }
    }
}
