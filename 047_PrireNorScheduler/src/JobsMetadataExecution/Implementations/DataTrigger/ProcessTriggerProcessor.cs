/*
 * Records the outcome of a process trigger's sub-events once their tasks have completed.
 * ResolverSubEvents takes an array of tasks, each yielding a success flag and an exception, and
 * reduces their flags to a single status. It writes that status with the same two data-manager
 * calls as the data trigger path: running status first, then the executed flag.
 */
namespace PrireNor.Scheduler.JobsMetadataExecution.Implementations.DataTrigger
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Threading.Tasks;
    using Prirenor.EntityManager.Services.Triggers;
    using PrireNor.PAL;
    using PrireNor.Scheduler.Execution;
    using PrireNor.Scheduler.JobsMetadataExecution.BusinessObjects.DataTrigger;
    using PrireNor.Scheduler.JobsMetadataExecution.DataTrigger;
    using PrireNor.Scheduler.JobsMetadataExecution.ProcessTrigger;
    using Prirenor.UtilCommon.Scheduler.VO;
    using Trigger = Prirenor.Interfaces.Scheduler.Triggers.Trigger;

    /// <summary>
    /// This class will be removed soon
    /// </summary>
    [Obsolete("This class will be removed soon")]
    public class ProcessTriggerProcessor : BaseProcessTriggerProcessor
    {
        private const int EndRunningStatus = 2;
        private const int RetriedStatus = 3;
        /// <summary>
        /// Past this many retries, a failing trigger is finished instead of retried.
        /// </summary>
        private const int ExecutionMaxRetries = 10;

        public ProcessTriggerProcessor(IDataTriggerDataManager dataTriggerDataManager,
         IProcessActionExecutionFactory actionExecutionFactory,
         IScopeManager scopeManager,
         ITriggerService triggerService) : base(dataTriggerDataManager, actionExecutionFactory, scopeManager, triggerService)
        {
        }

        protected override void ResolverSubEvents(Trigger triggerInfo, Task<Tuple<bool, Exception>>[] resultTask)
        {
            var dataTriggerRunning = (DataTriggerJobRunning)triggerInfo;
            DataTriggerStatus dataTriggerStatus = new DataTriggerStatus();
            // Reading Result blocks until each task completes, and a faulted task rethrows here as
            // an AggregateException. Any false flag counts as a failure: flags true, false, true
            // give a count of 1, and the trigger is marked for retry. An empty array counts zero
            // and is finished as run.
            if (resultTask.Count(a => !a.Result.Item1) > 0)
            {
                // Example: a stored count of 10 gives 11, which is above the limit, so the failed
                // trigger is finished; a count of 3 gives 4 and leaves it open.
                var finishDataTrigger = Convert.ToInt32(dataTriggerRunning.RetryingCount) + 1 > ExecutionMaxRetries;
                dataTriggerStatus = this.BuildProcessTriggerStatus(RetriedStatus, Convert.ToInt32(dataTriggerRunning.RetryingCount) + 1, finishDataTrigger);
                this.UpdateDataTriggerStatusPostExecution(dataTriggerRunning, dataTriggerStatus);
                return;
            }

            // All flags were true, so the retry count is kept unchanged and the trigger is
            // finished.
            dataTriggerStatus = this.BuildProcessTriggerStatus(EndRunningStatus, Convert.ToInt32(dataTriggerRunning.RetryingCount), true);
            this.UpdateDataTriggerStatusPostExecution(dataTriggerRunning, dataTriggerStatus);
        }

        private DataTriggerStatus BuildProcessTriggerStatus(int status, int retryingCount, bool finishDataTrigger)
        {
            return new DataTriggerStatus()
            {
                ProcessStatus = status,
                RetryingCount = retryingCount,
                FinishDataTrigger = finishDataTrigger
            };
        }

        private void UpdateDataTriggerStatusPostExecution(DataTriggerJobRunning dataTriggerRunning, DataTriggerStatus dataTriggerStatus)
        {
            _dataTriggerDataManager.UpdateDataTriggerRunningStatus(dataTriggerRunning.IdJob,
                dataTriggerStatus.ProcessStatus,
                true,
                dataTriggerStatus.RetryingCount);

            _dataTriggerDataManager.UpdateDataTriggerStatusToExecuted(dataTriggerRunning.IdJob, dataTriggerStatus.FinishDataTrigger);
        }
    }
}
