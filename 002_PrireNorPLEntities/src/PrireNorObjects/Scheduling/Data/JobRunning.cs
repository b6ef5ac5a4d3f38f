/*
 * Maps one row of the JobRunning data table, pairing a Job with a required planned run time, a
 * required ScheduleRunningState reference and an optional actual start time.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Scheduling.Constant;
using PrireNor.PL.Entities.PrireNorObjects.Scheduling.Data;

namespace PrireNor.PL.Entities.PrireNorObjects.Scheduling.Data
{
    [Table("JobRunning", TableContentType.Data)]
    public abstract class JobRunning
    {
        //Persistent properties
        [Column("idJobRunning", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idJobRunning { get; set; }

        [Column("idJob", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
        public abstract Job idJob { get; set; }

        [Column("jobNextRunTime", CanBeNull = false)]
        public abstract DateTime jobNextRunTime { get; set; }

        [ReferenceRelationUsed(true)]
        [Column("runningState", CanBeNull = false)]
        public abstract ScheduleRunningState runningState { get; set; }

        /// <summary>
        /// Nullable, unlike jobNextRunTime, so a row can hold a planned time without a recorded
        /// start.
        /// </summary>
        [Column("jobStartRunTime")]
        public abstract Nullable<DateTime> jobStartRunTime { get; set; }
    }
}
