/*
 * Base class for job runners that keeps the configuration service for subclasses, which must
 * report exclusive access, enabled and monitoring flags and run their jobs; ShowLogInfo defaults
 * to the runtime type's full name.
 */
namespace PrireNor.Scheduler
{
    public abstract class BaseSchedulableJobRunner : PrireNor.Scheduler.ISchedulableJobRunner
    {
        protected ISchedulerConfigurationService _configuration;

        public abstract bool MustHaveExclusiveAccess
        {
            get;
        }

        public abstract bool IsEnabled
        {
            get;
        }

        public abstract bool DoMonitor
        {
            get;
        }

        public abstract void RunCurrentJobs();

        public BaseSchedulableJobRunner(ISchedulerConfigurationService configuration)
        {
            _configuration = configuration;
        }

        public virtual string ShowLogInfo()
        {
            return GetType().FullName;
        }
    }
}
