/*
 * Maps each ESchedulerType to its IAsynchECMScheduler implementation for the factory base class,
 * which creates instances through the supplied dependency injector.
 */
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.Interfaces.Jobs;

namespace PrireNor.Scheduler.ECM
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class InternalAsynchECMSchedulerFactory : FactoryBase<ESchedulerType, IAsynchECMScheduler>, IInternalAsynchECMSchedulerFactory
    {
        public InternalAsynchECMSchedulerFactory(IDependencyInjector injector) : base(injector)
        {
        }

        /// <summary>
        /// The property builds a new dictionary on each access. OldVersion binds to the thread-only
        /// scheduler, and Hangfire binds to the delayed-action scheduler that retries.
        /// </summary>
        protected override Dictionary<ESchedulerType, Bind.TypeBinding<IAsynchECMScheduler>> Types => new Dictionary<ESchedulerType, Bind.TypeBinding<IAsynchECMScheduler>>
        {
            { ESchedulerType.OldVersion, Bind.To<AsynchECMSchedulerOld>() },
            { ESchedulerType.Hangfire, Bind.To<AsynchECMSchedulerHangfire>() },
        };
    }
}
