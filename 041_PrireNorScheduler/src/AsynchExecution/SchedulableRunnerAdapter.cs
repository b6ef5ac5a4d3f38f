/*
 * Wraps an IJobExecution so the scheduler runners can treat it as an ISchedulableJobRunner,
 * passing through its enabled flag and run call.
 */
namespace PrireNor.Scheduler.AsynchExecution
{
    class SchedulableRunnerAdapter : ISchedulableJobRunner
    {
        private Prirenor.UtilCommon.Scheduler.Interfaces.IJobExecution _jobExecution;

        public SchedulableRunnerAdapter(Prirenor.UtilCommon.Scheduler.Interfaces.IJobExecution jobExecution)
        {
            _jobExecution = jobExecution;
        }

        public bool DoMonitor
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Always non-exclusive, so under MultipleThreadSchedulerRunner it runs on its own task and
        /// is skipped while an earlier run still holds its lock.
        /// </summary>
        bool ISchedulableJobRunner.MustHaveExclusiveAccess
        {
            get
            {
                return false;
            }
        }

        bool ISchedulableJobRunner.IsEnabled
        {
            get
            {
                return _jobExecution.IsEnabled;
            }
        }

        void ISchedulableJobRunner.RunCurrentJobs()
        {
            _jobExecution.RunCurrentJobs();
        }

        string ISchedulableJobRunner.ShowLogInfo()
        {
            // Logs the runtime type name of the wrapped object, not of the adapter.
            return _jobExecution.GetType().ToString();
        }
    }
}
