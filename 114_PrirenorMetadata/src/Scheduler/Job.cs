using System;
using System.Collections.Generic;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Scheduler
{
    /// <summary>
    /// A scheduled job of the catalog (start timers, system jobs): whether it is enabled and its
    /// schedules. Written from 047's callers (StartTimerManager/Mapper, JobMapper, SystemJobsRecurringService,
    /// ReplicationProcessor).
    /// </summary>
    public class Job : MetaDataCatalogObject
    {
        public string DisplayName { get; set; }

        public JobSchedulerType.JobType JobType { get; set; }

        public bool Enabled { get; set; }

        public string Description { get; set; }

        public DateTime? CreationDate { get; set; }

        public DateTime? ModifiedDate { get; set; }

        /// <summary>
        /// Id of the rule run when the job succeeds.
        /// </summary>
        public Guid? WhenSuccess { get; set; }

        /// <summary>
        /// Id of the rule run when the job fails.
        /// </summary>
        public Guid? WhenFails { get; set; }

        public List<JobSchedule> Schedules { get; set; }
    }

    /// <summary>
    /// A step of a catalog job (047's JobMapper maps it to and from the scheduler's CCustomJobStep).
    /// </summary>
    public class JobStep
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public int Order { get; set; }

        /// <summary>
        /// Id of the rule the step runs.
        /// </summary>
        public System.Guid Rule { get; set; }

        public OnEndStep WhenStepSuccess { get; set; }

        public OnEndStep WhenStepFails { get; set; }
    }

    /// <summary>
    /// What a catalog job does after a step ends (047's JobMapper maps it to the scheduler's OnEndStep).
    /// </summary>
    public enum OnEndStep
    {
        CONTINUE,
        RETRY,
        STOP
    }

    /// <summary>
    /// What a data trigger action runs (047's ResolveActionTypeKeyTypeMapping keys its runners on it).
    /// </summary>
    public enum ActionType
    {
        Rule,
        Process
    }

    /// <summary>
    /// Days of a weekly schedule, as 047's CronExpressionBuilder writes them into a cron day-of-week field.
    /// Bit flags (047 compares a day with 1 &lt;&lt; DayOfWeek; 035 sums them into the weekly interval mask).
    /// </summary>
    public enum DayOfTheWeek
    {
        Sun = 1,
        Mon = 2,
        Tue = 4,
        Wed = 8,
        Thu = 16,
        Fri = 32,
        Sat = 64
    }
}
