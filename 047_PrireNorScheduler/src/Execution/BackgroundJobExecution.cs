/*
 * Runs one background job by getting the job processor for its content type from the factory and
 * calling ProcessJob on it. The whole run is handed to JobTimeoutController together with the
 * job's TimeoutSeconds.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using Prirenor.UtilCommon.Scheduler.VOs;
using PrireNor.Web.Interfaces.Scheduler;
using Hangfire.Server;

namespace PrireNor.Scheduler.Execution
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class BackgroundJobExecution : IBackgroundJobExecution
    {
        private readonly IBackgroundJobProcessorFactory _jobProcessorFactory;

        public BackgroundJobExecution(IBackgroundJobProcessorFactory jobProcessorFactory)
        {
            _jobProcessorFactory = jobProcessorFactory;
        }

        public void ExecuteJob(object backgroundJobContext, JobVO jobInfo, JobContentType jobContentType)
        {
            // The context object is cast to Hangfire's PerformContext, so any other type fails
            // with an InvalidCastException inside the timed call.
            JobTimeoutController.StartTimeoutController(
                () => _jobProcessorFactory.GetInstance(jobContentType)
                    .ProcessJob((PerformContext)backgroundJobContext, jobInfo),
                jobInfo.TimeoutSeconds);
        }
    }
}
