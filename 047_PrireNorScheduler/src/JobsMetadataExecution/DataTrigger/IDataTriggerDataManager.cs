using Prirenor.Interfaces.Jobs;
using PrireNor.Scheduler.JobsMetadataExecution.BusinessObjects.DataTrigger;
using System.Collections.Generic;

namespace PrireNor.Scheduler.JobsMetadataExecution.DataTrigger
{
    /// <summary>
    /// Data manager to execute tasks for data trigger admin.
    /// </summary>
    public interface IDataTriggerDataManager
    {
        /// <summary>
        /// Returns data-trigger jobs not yet run.
        /// </summary>
        List<DataTriggerJobRunning> GetDataTriggersJobsPendingToRun();

        /// <summary>
        /// Gets the process triggers jobs pending to run.
        /// </summary>
        List<DataTriggerJobRunning> GetProcessTriggersJobsPendingToRun();

        /// <summary>
        /// retryCounter is stored with the status so failed triggers can be retried a limited
        /// number of times.
        /// </summary>
        void UpdateDataTriggerRunningStatus(int idJob, int processStatus, bool processEnds, int retryCounter);

        /// <summary>
        /// Updates the data triggers running status.
        /// </summary>
        /// <param name="dataTriggersToExecute">The data triggers to execute.</param>
        /// <param name="status">The status.</param>
        /// <param name="processEnds">The process ends.</param>
        void UpdateDataTriggersRunningStatus(List<DataTriggerJobRunning> dataTriggersToExecute, int status, bool processEnds);

        /// <summary>
        /// Updates the data trigger status to executed.
        /// </summary>
        /// <param name="eventId">The event id.</param>
        /// <param name="statusExecuted">The status executed.</param>
        void UpdateDataTriggerStatusToExecuted(int eventId, bool statusExecuted);

        /// <summary>
        /// Writes an audit record for a single executed action.
        /// </summary>
        void InsertDataTriggerActionLog(DataTriggerActionLog dataTriggerActionLog);

        /// <summary>
        /// Housekeeping deletes for running rows and the execution log.
        /// </summary>
        void DeleteDataTriggerJobRunning();
        void DeleteDataTriggerExecutionLog();
    }
}
