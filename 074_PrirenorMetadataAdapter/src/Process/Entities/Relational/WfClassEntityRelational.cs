using System;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Catalog;

namespace Prirenor.Metadata.Adapter.Process.Entities.Relational
{
    /// <summary>
    /// Entity associated with the instance of a business rule
    /// </summary>
    internal class WfClassEntityRelational : IRelationalBaWfClassEntity
    {
        /// <summary>
        /// Is this row a system data or not
        /// </summary>
        public bool? IsSystem { get; set; }
        public int IdWfClassEntity { get; set; }
        public int IdWfClass { get; set; }
        public int IdEnt { get; set; }
        public Guid GuidWfClassEntity { get; set; }
        public short DplyWfClassEntity { get; set; }
        public int IdAttrib { get; set; }
        public bool Deleted { get; set; }

        /// <summary>
        /// Not mapped from catalog objects; calling it always throws.
        /// </summary>
        public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            throw new NotSupportedException();
        }
    }
}
