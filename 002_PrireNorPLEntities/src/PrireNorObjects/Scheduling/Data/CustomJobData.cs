using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Scheduling.Constant;

namespace PrireNor.PL.Entities.PrireNorObjects.Scheduling.Data
{
    /// <summary>
    /// Table to save the next time to run data of a job
    /// </summary>
    [Table("CustomJobData", TableContentType.Data)]
    public abstract class CustomJobData
    {
        //Persistent properties
        /// <summary>
        /// PK in CustomJobData. 
        /// </summary>
        [Column("idJobData", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idJobData { get; set; }

        /// <summary>
        /// FK to CustomJob from CustomJobData
        /// </summary>
        [ReferenceRelationUsed(true)]
        [Column("idJob", CanBeNull = false)]
        public abstract CustomJob idJob { get; set; }

        /// <summary>
        /// Represent the next time to run the job
        /// </summary>
        [Column("jobNextRunTime")]
        public abstract Nullable<DateTime> jobNextRunTime { get; set; }
    }
}
