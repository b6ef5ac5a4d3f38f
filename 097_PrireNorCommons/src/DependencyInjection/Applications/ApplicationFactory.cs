/*
 * Builds application objects through one process-wide instance. Each build creates a fresh
 * dependency injector and registers every module that the builder supplies. It then installs the
 * injector as the service locator's injector, resolves the application, and keeps the injector
 * keyed by that application.
 */
using System.Collections.Generic;
using PrireNor.Commons.DependencyInjection.DependencyInjector;
using PrireNor.Commons.DependencyInjection.DependencyInjector.Implementation;
using Prirenor.Injection.Applications;
using Prirenor.Injection.Registration;

namespace PrireNor.Commons.DependencyInjection.Applications
{
    public class ApplicationFactory : IApplicationFactory
    {
        private static ApplicationFactory _instance = new ApplicationFactory();

        private Dictionary<object, IDependencyInjector> _dependencyInjectors;

        private ApplicationFactory()
        {
            _dependencyInjectors = new Dictionary<object, IDependencyInjector>();
        }

        public static ApplicationFactory Instance
        {
            get { return _instance; }
        }

        public TApplication BuildApplication<TApplication>(IApplicationBuilder<TApplication> applicationBuilder)
            where TApplication : IApplication
        {
            // The cast throws InvalidCastException if the factory returns any other injector type.
            var dependencyInjector = (UnityDependencyInjector)DependencyInjectorFactory.Instance.CreateDependencyInjector();
            applicationBuilder.GetApplicationModules().ForEach(module => dependencyInjector.RegisterModule(module));
            // The legacy code of the application reaches this container through the service locator.
            Prirenor.Injection.ServiceLocator.ServiceLocatorInstance.Instance.Injector = new LegacyServiceLocatorInjector(dependencyInjector);
            // Resolved only after the locator is switched, so lookups made while the application
            // is constructed reach this container.
            TApplication application = dependencyInjector.Resolve<TApplication>();
            // Add throws if an equal application is already a key; the entry also keeps the
            // injector reachable for as long as this singleton lives.
            _dependencyInjectors.Add(application, dependencyInjector);
            return application;
        }
    }
}
