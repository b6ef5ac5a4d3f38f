using System;
using PrireNor.PL.Entities.PrireNorObjects.Entities.Constant;
using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Entities.Log
{
    /// <summary>
    /// Represents a PrireNor object that stores entity modification log
    /// </summary>
    [Table("EntityLog", TableContentType.Log)]
    public abstract class EntityLog
    {
        /// <summary>
        /// Gets or sets the primary key/identifier.
        /// </summary>
        /// <value>The id.</value>
        [Column("idEntityLog", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idEntityLog { get; set; }

        /// <summary>
        /// Gets or sets associated entity identifier.
        /// </summary>
        /// <value>Value of the entity.</value>
        [Column("idEnt", CanBeNull = false)]
        public abstract int idEnt { get; set; }

        /// <summary>
        /// Gets or sets the entity surrogate key.
        /// </summary>
        /// <value>Value of the entity sk.</value>
        [Column("idSurrogateKey", CanBeNull = false)]
        public abstract int idSurrogateKey { get; set; }
        
        
        /// <summary>
        /// Gets or sets attribute work item id.
        /// </summary>
        /// <value>Value of the work item.</value>
        [Column("idWorkItem", CanBeNull = false)]
        public abstract int idWorkItem { get; set; }
        
        /// <summary>
        /// Gets or sets attribute user.
        /// </summary>
        /// <value>The user.</value>
        [Column("idUser", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
        public abstract User idUser { get; set; }

        /// <summary>
        /// Gets or sets the operation type identifier.
        /// </summary>
        /// <value>The operation type identifier.</value>
        [Column("idEntLogOpType", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
        public abstract EntityLogOperationType idEntLogOpType { get; set; }

        /// <summary>
        /// Gets or sets the new disabled attribute value.
        /// </summary>
        /// <value>The new Disabled.</value>
        [Column("elNewDisabled")]
        public abstract Boolean? elNewDisabled { get; set; }

        /// <summary>
        /// Gets or sets the entry date.
        /// </summary>
        /// <value>The entry date.</value>
        [Column("elEntryDate")]
        public abstract DateTime elEntryDate { get; set; }
    }
}
