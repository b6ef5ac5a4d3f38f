/*
 * Holds one fact row read for migration; FactMapper copies it into a Fact.
 */
using System;

namespace Prirenor.Metadata.Adapter.Migrator.Entities.Relational
{
    public class FactRelational : IMigratorObject
    {
        public bool? IsSystem { get; set; }
        public string FactName { get; set; }
        public Guid GuidFact { get; set; }
        /// <summary>
        /// The left entity becomes the Fact's ParentId.
        /// </summary>
        public Guid GuidLeftEntity { get; set; }
        public string FactDisplayName { get; set; }
        /// <summary>
        /// Cast unchecked to FactRelationalType by FactMapper.
        /// </summary>
        public int IdFactRelationType { get; set; }
        public string FactSrc { get; set; }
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
    }
}
