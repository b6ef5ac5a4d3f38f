/*
 * Holds the async execution job factory that the scheduler application exposes to its consumers;
 * it owns no resources, so Dispose does nothing.
 */
using Prirenor.Injection.Registration;
using PrireNor.Scheduler.AsynchExecutionJobs;

namespace PrireNor.Scheduler.Services
{
    public class PrirenorSchedulerApplication : IApplication
    {
        private IAsynchExecutionJobFactory _asynchExecutionJobFactory;

        public IAsynchExecutionJobFactory AsynchExecutionJobFactory { get { return _asynchExecutionJobFactory; } }

        public PrirenorSchedulerApplication(IAsynchExecutionJobFactory asynchExecutionJobFactory)
        {
            _asynchExecutionJobFactory = asynchExecutionJobFactory;
        }

        public void Dispose()
        {
        }
    }
}
