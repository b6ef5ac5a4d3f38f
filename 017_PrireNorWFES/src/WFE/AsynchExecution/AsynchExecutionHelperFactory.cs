/*
 * Maps each scheduler type to the asynchronous execution helper the injector should build:
 * OldVersion to AsynchExecutionHelperV1 and Hangfire to DefaultAsynchExecutionHelper. The base
 * factory resolves instances through these bindings, and the attribute registers the factory
 * itself with a singleton lifetime.
 */
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.Interfaces.Jobs;

namespace PrireNor.WFES.WFE.AsynchExecution
{
    /// <summary>
    /// Factory class
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class AsynchExecutionHelperFactory : FactoryBase<ESchedulerType, IAsynchExecutionHelper>, IAsynchExecutionHelperFactory
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AsynchExecutionHelperFactory"/> class.
        /// </summary>
        /// <param name="injector">The injector.</param>
        public AsynchExecutionHelperFactory(Prirenor.Injection.IDependencyInjector injector)
            : base(injector)
        {
        }

        /// <summary>
        /// Gets the types.
        /// </summary>
        /// <value>
        /// The types.
        /// </value>
        protected override Dictionary<ESchedulerType, Prirenor.Injection.Factories.Bind.TypeBinding<IAsynchExecutionHelper>> Types
        {
            // Builds a new dictionary on every read; a scheduler type not listed here has no
            // binding.
            get
            {
                return new Dictionary<ESchedulerType, Prirenor.Injection.Factories.Bind.TypeBinding<IAsynchExecutionHelper>>
                {
                    { ESchedulerType.OldVersion, Prirenor.Injection.Factories.Bind.To<AsynchExecutionHelperV1>() },
                    { ESchedulerType.Hangfire, Prirenor.Injection.Factories.Bind.To<DefaultAsynchExecutionHelper>() },
                };
            }
        }

    }
}
