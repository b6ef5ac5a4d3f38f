/*
 * Decides once, at construction, which ECM scheduler implementation to use, based on the
 * SchedulerAgentOption setting, and hands that same instance out on every GetInstance call.
 */
using Prirenor.DA;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.Interfaces.Jobs;
using Prirenor.Metadata.Configuration;

namespace PrireNor.Scheduler.ECM
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class AsynchECMSchedulerFactory : IAsynchECMSchedulerFactory
    {

        private readonly IAsynchECMScheduler _currentFacade;

        public AsynchECMSchedulerFactory(IInternalAsynchECMSchedulerFactory factory, IPrirenorInfoManager prirenorInfoManager)
        {
            var schedulerOption = prirenorInfoManager.GetValue(PrirenorInfoKeys.SchedulerAgentOption, null, false);

            // Only the exact text "2" selects Hangfire; a missing, blank or any other value,
            // including "2" with surrounding spaces, falls back to the old thread-based scheduler.
            if (!string.IsNullOrWhiteSpace(schedulerOption) && schedulerOption.Equals("2"))
            {
                //Jobs
                _currentFacade = factory.GetInstance(ESchedulerType.Hangfire);
            }
            else
            {
                _currentFacade = factory.GetInstance(ESchedulerType.OldVersion);
            }
        }

        public IAsynchECMScheduler GetInstance()
        {
            return _currentFacade;
        }
    }
}
