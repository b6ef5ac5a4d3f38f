using System;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Entities.Log
{
    /// <summary>
    /// Log row for an entity form change, stored in BAEntityFormLog. Every column is non-nullable,
    /// so the work item, case, task and user ids must all be set before saving, even where a form
    /// change has no meaningful value for some of them. entFrmLogKey and entFrmLogValue are text,
    /// while idSurrogateKey is an integer, so the form key and the entity surrogate key are held
    /// separately.
    /// </summary>
    [Table("BAEntityFormLog", TableContentType.Log)]
    public abstract class EntityFormLog
    {
        /// <summary>
        /// Gets or sets the primary key/identifier.
        /// </summary>
        /// <value>The id.</value>
        [Column("idEntityFormLog", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idEntityFormLog { get; set; }

        /// <summary>
        /// Gets or sets the entity key (surrogate key) for the form.
        /// </summary>
        /// <value>The name.</value>
        [Column("entFrmLogKey", CanBeNull = false)]
        public abstract String entFrmLogKey { get; set; }

        /// <summary>
        /// Gets or sets the entity form value.
        /// </summary>
        /// <value>Value of the entity form.</value>
        [Column("entFrmLogValue", CanBeNull = false)]
        public abstract String entFrmLogValue { get; set; }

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
        /// Gets or sets attribute workitem id.
        /// </summary>
        /// <value>Value of the workitem.</value>
        [Column("idWorkItem", CanBeNull = false)]
        public abstract int idWorkItem { get; set; }

        /// <summary>
        /// Gets or sets attribute case id.
        /// </summary>
        /// <value>Value of the case.</value>
        [Column("idCase", CanBeNull = false)]
        public abstract int idCase { get; set; }
        
        /// <summary>
        /// Gets or sets attribute task id.
        /// </summary>
        /// <value>Value of the task.</value>
        [Column("idTask", CanBeNull = false)]
        public abstract int idTask { get; set; }
        
        /// <summary>
        /// Gets or sets attribute user.
        /// </summary>
        /// <value>The user.</value>
        [Column("idUser", CanBeNull = false)]
        public abstract int idUser { get; set; }

        /// <summary>
        /// Gets or sets the entry date and time.
        /// </summary>
        /// <value>The entry date and time.</value>
        [Column("entryDateTime", CanBeNull = false)]
        public abstract DateTime entryDateTime { get; set; }
    }
}
