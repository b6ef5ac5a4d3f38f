using System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.WorkPortal.Data
{
	/// <summary>
	/// This is the implementation of the entity Query (BAWPQuery, ).
	/// </summary>
    [Table("BAWPQuery", TableContentType.Data)]
    public abstract class Query
    {
        #region Calculated properties

        /// <summary>
        /// Gets or sets the idBAWPQuery of this entity.
        /// </summary>
        [Column("idBAWPQuery", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idBAWPQuery { get; set; }

        /// <summary>
        /// Gets or sets the idParentQuery of this entity.
        /// </summary>
        [Column("idParentQuery")]
        [ReferenceRelationUsed(true)]
        public abstract Query idParentQuery { get; set; }

        /// <summary>
        /// Gets or sets the idApplication of this entity.
        /// </summary>
        [Column("idApplication")]
        [ReferenceRelationUsed(true)]
        public abstract Application idApplication { get; set; }

        /// <summary>
        /// Gets or sets the WPQueryName of this entity.
        /// </summary>
        [Column("WPQueryName")]
        public abstract string WPQueryName { get; set; }

        /// <summary>
        /// Gets or sets the idUser of this entity.
        /// </summary>
        [Column("idUser")]
        [CompositionMultipleRelationOwner(true)]
        public abstract User idUser { get; set; }

        /// <summary>
        /// Gets or sets the WPQueryCurrentCases of this entity.
        /// </summary>
        [Column("WPQueryCurrentCases")]
        public abstract bool? WPQueryCurrentCases { get; set; }

        /// <summary>
        /// Gets or sets the WPQueryOpenCases of this entity.
        /// </summary>
        [Column("WPQueryOpenCases")]
        public abstract bool? WPQueryOpenCases { get; set; }

        /// <summary>
        /// Gets or sets the WPQueryMonths of this entity.
        /// </summary>
        [Column("WPQueryMonths")]
        public abstract int? WPQueryMonths { get; set; }

        /// <summary>
        /// Gets or sets the idSystemQuery of this entity.
        /// </summary>
        [Column("idSystemQuery")]
        [ReferenceRelationUsed(true)]
        public abstract Query idSystemQuery { get; set; }

        /// <summary>
        /// Gets or sets the deleted of this entity.
        /// </summary>
        [Column("deleted")]
        public abstract bool? deleted { get; set; }

        /// <summary>
        /// Gets or sets the WPQueryDays of this entity.
        /// </summary>
        [Column("WPQueryDays")]
        public abstract int? WPQueryDays { get; set; }

        /// <summary>
        /// Gets or sets the QueryBusinessDataList of this entity.
        /// </summary>
        [CompositionMultipleRelationParts(true, "idBAWPQuery")]
        public abstract List<QueryBusinessData> QueryBusinessDataList { get; set; }

        /// <summary>
        /// Gets or sets the QueryProcessDataList of this entity.
        /// </summary>
        [CompositionMultipleRelationParts(true, "idBAWPQuery")]
        public abstract List<QueryProcessData> QueryProcessDataList { get; set; }
        #endregion Calculated properties
	}
}
