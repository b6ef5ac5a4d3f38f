using System;
using Prirenor.Interfaces.Jobs;

namespace PrireNor.Scheduler.Execution
{
    /// <summary>
    /// Interfaces for dependency injection
    /// </summary>
    public interface IRecurrentJobProcessorExecution
    {
        /// <summary>
        /// jobId is nullable, so an implementation must handle a call made with only a maintenance
        /// task type.
        /// </summary>
        void ExecuteRecurrentJob(Guid? jobId, MaintenanceTaskType type);
    }
}
