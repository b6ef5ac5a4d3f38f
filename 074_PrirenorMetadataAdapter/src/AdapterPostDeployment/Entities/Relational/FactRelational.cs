/*
 * Holds a fact row between a left and a right entity, which are referenced by guid rather than by
 * relational id. MapFromCatalog throws NotSupportedException, so the row is filled only through
 * its setters.
 */
using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.Interfaces;
using System;
namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational
{
    public class FactRelational : IRelationalFact
    {
        #region Interface implementation

        public bool? IsSystem { get; set; }

        public string FactName { get; set; }

        public Guid GuidFact { get; set; }

        public Guid GuidLeftEntity { get; set; }

        public string FactDisplayName { get; set; }

        /// <summary>
        /// Declared as int here, whereas FactRelationalAdapter holds the relation type as a short.
        /// </summary>
        public int IdFactRelationType { get; set; }

        public string FactSrc { get; set; }

        /// <summary>
        /// Optional attribute references, held as guids.
        /// </summary>
        public Guid? AttribSrc { get; set; }

        public Guid? AttribSrcSingleLeft { get; set; }

        public bool FactLogged { get; set; }

        public bool Bidirectional { get; set; }

        public int? FactDisplayOrder { get; set; }

        public bool IsVisible { get; set; }

        public Guid GuidRightEntity { get; set; }

        public Guid? GuidParentRelational { get; set; }

        public short DplyFact { get; set; }

        public bool Automapped { get; set; }

        public bool Deleted { get; set; }

        #endregion Interface implementation

        #region Additional

        public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            throw new NotSupportedException();
        }

        #endregion Additional
    }
}
