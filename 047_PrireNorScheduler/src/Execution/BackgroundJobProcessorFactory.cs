/*
 * Maps each job content type to the background job processor that handles it, for a singleton
 * factory built on FactoryBase with the injected dependency injector. Data jobs go to
 * InternalJobProcessor and Metadata jobs go to CustomJobProcessor.
 */
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using Prirenor.UtilCommon.Scheduler.Enum;
using PrireNor.Web.Interfaces.Scheduler;

namespace PrireNor.Scheduler.Execution
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class BackgroundJobProcessorFactory : FactoryBase<JobContentType, IBackgroundJobProcessor>,
        IBackgroundJobProcessorFactory
    {
        /// <summary>
        ///     Constructor
        /// </summary>
        public BackgroundJobProcessorFactory(IDependencyInjector injector) : base(injector)
        {
        }

        protected override Dictionary<JobContentType, TypeBinding<IBackgroundJobProcessor>> Types
        {
            get
            {
                // A new dictionary is built on every read of Types, and any content type other
                // than these two has no entry.
                return new Dictionary<JobContentType, TypeBinding<IBackgroundJobProcessor>>
                {
                    {JobContentType.Data, Bind.To<InternalJobProcessor>()},
                    {JobContentType.Metadata, Bind.To<CustomJobProcessor>()}
                };
            }
        }
    }
}
