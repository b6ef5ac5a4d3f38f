using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Scheduling.Constant;
using PrireNor.PL.Entities.PrireNorObjects.Scheduling.Data;

namespace PrireNor.PL.Entities.PrireNorObjects.Scheduling.Data
{
    /// <summary>
    /// Table to save the current jobs running in an scheduler
    /// </summary>
    [Table("CustomJobRunning", TableContentType.Data)]
    public abstract class CustomJobRunning
    {
        //Persistent properties
        /// <summary>
        /// PK in CustomJobRunning. 
        /// </summary>
        [Column("idJobRunning", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idJobRunning { get; set; }

        /// <summary>
        /// FK to CustomJob from CustomJobRunning
        /// </summary>
        [Column("idJob", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
        public abstract CustomJob idJob { get; set; }

        /// <summary>
        /// Represent the next time to run the job.
        /// </summary>
        [Column("jobNextRunTime", CanBeNull = false)]
        public abstract DateTime jobNextRunTime { get; set; }

        /// <summary>
        /// State of this execution, stored as a reference to ScheduleRunningState and never null.
        /// It sits next to jobNextRunTime, which is required here, unlike the nullable
        /// jobNextRunTime in CustomJobData.
        /// </summary>
        [ReferenceRelationUsed(true)]
        [Column("runningState", CanBeNull = false)]
        public abstract ScheduleRunningState runningState { get; set; }

        /// <summary>
        /// Represent the real time when the job was started
        /// </summary>
        [Column("jobStartRunTime")]
        public abstract Nullable<DateTime> jobStartRunTime { get; set; }
    }
}
