/*
 * Lets Hangfire build job instances through the dependency injection container: whenever a job
 * runs, ActivateJob resolves the job's type from the injector obtained through IInjectorRef at
 * construction. The Activator property hands this same object to the Hangfire configuration.
 */
using System;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.ServiceLocator;
using Hangfire;
using Prirenor.Scheduler.Framework.Hangfire;

namespace Prirenor.Scheduler.Framework
{
    /// <summary>
    /// Hangfire job activator adapter for prirenor injection container.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ContainerJobActivator : JobActivator, IJobActivator
    {
        private readonly IDependencyInjector _injector;

        /// <summary>
        /// Container job activator constructor
        /// </summary>
        /// <param name="injectorRef">
        /// Prirenor Injection container reference to ensure is has been initialized.
        /// </param>
        public ContainerJobActivator(IInjectorRef injectorRef)
        {
            _injector = injectorRef.Injector;
        }

        /// <inheritdoc/>
        public override object ActivateJob(Type jobType)
        {
            // Every job type that Hangfire performs must be resolvable by this injector.
            return _injector.Resolve(jobType);
        }

        /// <inheritdoc/>
        public JobActivator Activator => this;
    }
}
