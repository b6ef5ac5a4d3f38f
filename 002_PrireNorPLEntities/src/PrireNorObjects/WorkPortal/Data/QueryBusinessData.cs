using System;
using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.WorkPortal.Data
{
	/// <summary>
	/// This is the implementation of the entity QueryBusinessData (BAWPQueryBusinessData, ).
	/// </summary>
    [Table("BAWPQueryBusinessData", TableContentType.Data)]
    public abstract class QueryBusinessData
    {
        #region Calculated properties

        /// <summary>
        /// Gets or sets the idBAWPQueryBusinessData of this entity.
        /// </summary>
        [Column("idBAWPQueryBusinessData", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idBAWPQueryBusinessData { get; set; }

        /// <summary>
        /// Gets or sets the idBAWPQuery of this entity.
        /// </summary>
        [Column("idBAWPQuery", CanBeNull = false)]
        [CompositionMultipleRelationOwner(true)]
        public abstract Query idBAWPQuery { get; set; }

        /// <summary>
        /// Gets or sets the idBADefinition of this entity.
        /// </summary>
        [Column("idBADefinition", CanBeNull = false)]
        public abstract Guid? idBADefinition { get; set; }

        /// <summary>
        /// Gets or sets the CustomValue of this entity.
        /// </summary>
        [Column("CustomValue")]
        public abstract string CustomValue { get; set; }

		#endregion Calculated properties
	}
}
