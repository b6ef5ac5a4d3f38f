/*
 * Wraps an IJobExecution as an ISchedulableJobRunner. The enabled state and job runs are forwarded
 * to the wrapped object, while exclusive access is always false and monitoring always true.
 */
namespace PrireNor.Scheduler
{
    using Prirenor.UtilCommon.Scheduler.Interfaces;

    class JobExecutionAdapter : ISchedulableJobRunner
    {
        private readonly IJobExecution _jobExecution;

        public JobExecutionAdapter(IJobExecution jobExecution)
        {
            _jobExecution = jobExecution;
        }

        bool ISchedulableJobRunner.MustHaveExclusiveAccess
        {
            get { return false; }
        }

        bool ISchedulableJobRunner.IsEnabled
        {
            get { return _jobExecution.IsEnabled; }
        }

        public bool DoMonitor
        {
            get { return true; }
        }

        void ISchedulableJobRunner.RunCurrentJobs()
        {            
            _jobExecution.RunCurrentJobs();
        }

        /// <summary>
        /// Reports the adapter's own type, not the type of the wrapped job.
        /// </summary>
        string ISchedulableJobRunner.ShowLogInfo()
        {
            return GetType().FullName;
        }
    }
}
