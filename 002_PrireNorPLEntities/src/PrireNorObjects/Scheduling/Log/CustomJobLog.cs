using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Scheduling.Constant;

namespace PrireNor.PL.Entities.PrireNorObjects.Scheduling.Log
{
    /// <summary>
    /// Table to save the job execution history
    /// </summary>
    [Table("CustomJobLog", TableContentType.Log)]
    public abstract class CustomJobLog
    {
        //Persistent properties
        /// <summary>
        /// PK in CustomJobLog. 
        /// </summary>
        [Column("idJobLog", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idJobLog { get; set; }

        /// <summary>
        /// FK to CustomJob
        /// </summary>
        [ReferenceRelationUsed(true)]
        [Column("idJob", CanBeNull = false)]
        public abstract CustomJob idJob { get; set; }

        /// <summary>
        /// Represent the date when the job was executed
        /// </summary>
        [Column("jobExecutionDate", CanBeNull = false)]
        public abstract DateTime jobExecutionDate { get; set; }

        /// <summary>
        /// Represent the boolean result of the job execution
        /// </summary>
        [Column("jobExecutionResult", CanBeNull = false)]
        public abstract bool jobExecutionResult { get; set; }

        /// <summary>
        /// Represent the log of the job execution
        /// </summary>
        [Column("jobExecutionMessage")]
        public abstract string jobExecutionMessage { get; set; }
    }
}
