using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.WorkPortal.Data
{
	/// <summary>
	/// This is the implementation of the entity QueryProcessData (BAWPQueryProcessData, ).
	/// </summary>
    [Table("BAWPQueryProcessData", TableContentType.Data)]
    public abstract class QueryProcessData
    {
        #region Calculated properties

        /// <summary>
        /// Gets or sets the idBAWPQueryProcessData of this entity.
        /// </summary>
        [Column("idBAWPQueryProcessData", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idBAWPQueryProcessData { get; set; }

        /// <summary>
        /// Gets or sets the idBAWPQuery of this entity.
        /// </summary>
        [Column("idBAWPQuery", CanBeNull = false)]
        [CompositionMultipleRelationOwner(true)]
        public abstract Query idBAWPQuery { get; set; }

        /// <summary>
        /// Gets or sets the internalName of this entity.
        /// </summary>
        [Column("internalName", CanBeNull = false)]
        public abstract string internalName { get; set; }

        /// <summary>
        /// Gets or sets the idApplication of this entity.
        /// </summary>
        [Column("idApplication")]
        [ReferenceRelationUsed(true)]
        public abstract Application idApplication { get; set; }

        /// <summary>
        /// Gets or sets the idWfClass of this entity.
        /// </summary>
        [Column("idWfClass")]
        [ReferenceRelationUsed(true)]
        public abstract WorkflowClass idWfClass { get; set; }

        /// <summary>
        /// Gets or sets the idCategory of this entity.
        /// </summary>
        [Column("idCategory")]
        [ReferenceRelationUsed(true)]
        public abstract Category idCategory { get; set; }

        /// <summary>
        /// Gets or sets the CustomData of this entity.
        /// </summary>
        [Column("CustomData", CanBeNull = false)]
        public abstract string CustomData { get; set; }
		#endregion Calculated properties
	}
}
