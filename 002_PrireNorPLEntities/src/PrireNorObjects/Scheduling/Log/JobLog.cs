/*
 * Maps one execution record in the JobLog table: the Job that ran, its execution date, a required
 * pass or fail flag and an optional message.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Scheduling.Constant;

namespace PrireNor.PL.Entities.PrireNorObjects.Scheduling.Log
{
    /// <summary>
    /// JobLog:
    /// </summary>
    [Table("JobLog", TableContentType.Log)]
    public abstract class JobLog
    {
        [Column("idJobLog", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idJobLog { get; set; }

        /// <summary>
        /// The fully qualified name points to the Job in Scheduling.Data.
        /// </summary>
        [Column("idJob", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
        public abstract PrireNorObjects.Scheduling.Data.Job idJob { get; set; }

        [Column("jobExecutionDate", CanBeNull = false)]
        public abstract DateTime jobExecutionDate { get; set; }

        [Column("jobExecutionResult", CanBeNull = false)]
        public abstract bool jobExecutionResult { get; set; }

        /// <summary>
        /// The only column here without CanBeNull = false, so a record may carry no message.
        /// </summary>
        [Column("jobExecutionMessage")]
        public abstract string jobExecutionMessage { get; set; }
    }
}
