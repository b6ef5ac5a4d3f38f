using Prirenor.UtilCommon.Scheduler.Enum;
using System;

namespace Prirenor.UtilCommon.Scheduler.Interfaces
{
    /// <summary>
    /// Describe functions for recurent Job
    /// </summary>
    public interface IRecurrentJobProcessorExecution
    {
        /// <summary>
        /// Executes the recurrent job.
        /// </summary>
        /// <param name="jobId">The job identifier.</param>
        /// <param name="type">The type.</param>
        /// <param name="calculateNextRuntime">if set to <c>true</c> [calculate next runtime].</param>
        void ExecuteRecurrentJob(Guid? jobId, MaintenanceTaskType type, bool calculateNextRuntime = false);
    }
}
