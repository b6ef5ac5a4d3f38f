/*
 * Wraps an IJobExecution so the scheduler can run it as an ISchedulableJobRunner. It forwards
 * IsEnabled and RunCurrentJobs, never asks for exclusive access, and reports the wrapped type's
 * name as its log text.
 */
using PrireNor.Scheduler.JobsMetadataExecution;

namespace PrireNor.Scheduler.Services
{
    class SchedulableRunnerAdapter : ISchedulableJobRunner
    {
        private IJobExecution _jobExecution;

        public SchedulableRunnerAdapter(IJobExecution jobExecution)
        {
            this._jobExecution = jobExecution;
        }

        bool ISchedulableJobRunner.MustHaveExclusiveAccess => false;

        bool ISchedulableJobRunner.IsEnabled => this._jobExecution.IsEnabled;

        void ISchedulableJobRunner.RunCurrentJobs()
        {
            this._jobExecution.RunCurrentJobs();
        }

        string ISchedulableJobRunner.ShowLogInfo()
        {
            return this._jobExecution.GetType().ToString();
        }
    }
}
