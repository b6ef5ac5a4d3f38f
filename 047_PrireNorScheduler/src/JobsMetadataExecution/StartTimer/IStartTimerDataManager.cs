using System;
using System.Collections.Generic;
using Prirenor.Metadata.Scheduler.StartTimer;

namespace PrireNor.Scheduler.JobsMetadataExecution.StartTimer
{
    /// <summary>
    /// Reads the stored run data of the start timers (used by StartTimerManager and StartTimerMapper).
    /// </summary>
    public interface IStartTimerDataManager
    {
        /// <summary>
        /// The stored next run time of every start timer.
        /// </summary>
        List<StartTimerJob> GetStartTimerJobData();

        /// <summary>
        /// The start timers whose stored next run time is at or before fromDate.
        /// </summary>
        List<StartTimerJob> GetStartTimerJobsForExecution(DateTime fromDate);

        /// <summary>
        /// Whether the task is on an active workflow.
        /// </summary>
        bool GetIfTaskOnActiveWorkFlow(Guid guidTask);
    }
}
