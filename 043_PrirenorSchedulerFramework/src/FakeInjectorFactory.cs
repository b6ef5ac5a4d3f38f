/*
 * Acts as the IInjectorRef that ContainerJobActivator depends on: it keeps the injector it was
 * constructed with and returns it from Injector.
 */
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using Hangfire;
using Prirenor.Scheduler.Framework.Hangfire;

namespace Prirenor.Scheduler.Framework
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class FakeInjectorFactory : FactoryBase<FakeEnum, IJobActivator>, IInjectorRef
    {
        private readonly IDependencyInjector _injector;

        public FakeInjectorFactory(IDependencyInjector injector) : base(injector)
        {
            _injector = injector;
        }

        /// <summary>
        /// Builds a new empty dictionary on every read, so the factory binds no FakeEnum value to
        /// any IJobActivator type.
        /// </summary>
        protected override Dictionary<FakeEnum, TypeBinding<IJobActivator>> Types
        {
            get
            {
                var dic = new Dictionary<FakeEnum, TypeBinding<IJobActivator>>();

                return dic;
            }
        }

        public IDependencyInjector Injector
        {
            get
            {
                return _injector;
            }
        }
    }
}
