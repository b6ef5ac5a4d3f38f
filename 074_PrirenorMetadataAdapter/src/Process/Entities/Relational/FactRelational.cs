/*
 * Holds a fact's id, names, relation type and the ids of its left and right entities.
 * MapFromCatalog always throws NotSupportedException, so a fact cannot be filled from a catalog
 * object through this interface.
 */
using System;
using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.Interfaces;

namespace Prirenor.Metadata.Adapter.Process.Entities.Relational
{
    internal class FactRelational : IRelationalFact
    {
        public bool? IsSystem { get; set; }
        public int IdFact { get; set; }
        public string FactName { get; set; }
        public string FactDisplayName { get; set; }
        public int IdFactRelationType { get; set; }
        public int IdLeftEntity { get; set; }
        public int IdRightEntity { get; set; }
        public Guid GuidFact { get; set; }
        public bool Deleted { get; set; }

        public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            throw new NotSupportedException();
        }
    }
}
