/*
 * Maps one row of the AssignationLog table, which holds the workflow, case, task, work item and
 * user it links, an entry date and an optional log type.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Performers.Log
{
    /// <summary>
    /// Defines an assignation log of the workflow
    /// </summary>
    [Table("AssignationLog", TableContentType.Data)]
    public abstract class AssignationLog
    {
        #region Properties

        /// <summary>
        /// Gets or sets the assignation log identifier
        /// </summary>
        // ReSharper disable InconsistentNaming
        [Column("idAssigLog", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idAssigLog { get; set; }

        /// <summary>
        /// These links are held as plain int keys rather than entity references.
        /// </summary>
        [Column("idWorkflow", CanBeNull = false)]
        public abstract int idWorkflow { get; set; }

        [Column("idCase", CanBeNull = false)]
        public abstract int idCase { get; set; }

        [Column("idTask", CanBeNull = false)]
        public abstract int idTask { get; set; }

        [Column("idWorkItem", CanBeNull = false)]
        public abstract int idWorkItem { get; set; }

        [Column("idUser", CanBeNull = false)]
        public abstract int idUser { get; set; }

        [Column("alEntryDate", CanBeNull = false)]
        public abstract DateTime alEntryDate { get; set; }

        /// <summary>
        /// This is the only column without CanBeNull = false, and int? lets a missing type stay
        /// null instead of reading as 0.
        /// </summary>
        [Column("idAssignationLogType")]
        public abstract int? idAssignationLogType { get; set; }

        #endregion
        // ReSharper restore InconsistentNaming
    }
}
