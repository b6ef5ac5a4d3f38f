using System;
using Prirenor.Interfaces.Jobs;
using Prirenor.Interfaces.Scheduler;
using Prirenor.Interfaces.Scheduler.Triggers;
using JobVO = Prirenor.UtilCommon.Scheduler.VOs.JobVO;
using JobContentType = Prirenor.UtilCommon.Scheduler.Enum.JobContentType;

namespace PrireNor.Web.Interfaces.Scheduler
{
    /// <summary>
    /// IBackgroundJobExecutionWrapper class, implement the class that will be use to call the logic to execute in each scheduled jobs
    /// </summary>
    public interface IBackgroundJobExecutionWrapper
    {
        /// <summary>
        /// startDate is passed in by the caller, so the job runs against the date the caller chose.
        /// </summary>
        string ExecuteJob(JobVO jobInfo, JobContentType jobContentType, DateTime startDate);
        string ExecuteTrigger(Trigger triggerInfo);
    }
}
