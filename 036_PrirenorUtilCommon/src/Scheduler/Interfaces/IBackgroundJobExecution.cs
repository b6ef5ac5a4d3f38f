using System;

namespace Prirenor.UtilCommon.Scheduler.Interfaces
{
    /// <summary>
    /// Runs one scheduled job in the background. The context is passed as a plain object, and the
    /// content type says whether the job carries data or metadata.
    /// </summary>
    public interface IBackgroundJobExecution
    {
        /// <summary>
        /// Executes the job.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="jobInfo">The job information.</param>
        /// <param name="jobContentType">Type of the job content.</param>
        void ExecuteJob(object context, Prirenor.UtilCommon.Scheduler.VOs.JobVO jobInfo, Enum.JobContentType jobContentType);
    }
}
