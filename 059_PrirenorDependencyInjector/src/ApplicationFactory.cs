using System.Collections.Concurrent;
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Applications;
using Prirenor.Injection.Registration;
using Prirenor.Injection.ServiceLocator;

namespace Prirenor.DependencyInjector
{
    /// <summary>
    /// Basic implementation of a generic application factory
    /// with Simple Injector as dependency injection engine 
    /// </summary>
    public class ApplicationFactory: IApplicationFactory
    {
        /// <summary>
        /// A thread safe instance queue of injector (by application) 
        /// </summary>
        private readonly ConcurrentDictionary<IApplication, IDependencyInjector> _dependencyInjectors;

        /// <summary>
        /// Singleton instance
        /// </summary>
        private static readonly ApplicationFactory _instance = new ApplicationFactory();

        /// <summary>
        /// Singleton instance
        /// </summary>
        public static ApplicationFactory Instance => _instance;

        /// <summary>
        /// The private constructor makes this class singleton
        /// </summary>
        ApplicationFactory() => _dependencyInjectors = new ConcurrentDictionary<IApplication, IDependencyInjector>();

        /// <summary>
        /// Builds an istance of a specific application
        /// </summary>
        /// <typeparam name="TApplication">The type of the application</typeparam>
        /// <param name="applicationBuilder"></param>
        /// <param name="verify"></param>
        /// <returns>An instance of TApplication</returns>
        public TApplication BuildApplication<TApplication>(
            IApplicationBuilder<TApplication> applicationBuilder, bool verify = false)
            where TApplication : IApplication
        {
            // Each application gets its own container, so disposing one application never tears
            // down the registrations of another.
            var injector = (IDependencyInjector) new SimpleInjectorImplementation();

            //Register modules of this application
            applicationBuilder
                .GetApplicationModules()
                .ForEach(module => module.Configure((IBinder) injector));

            //Registering application
            ((IBinder) injector).RegisterType<TApplication>();

            //Service locator instance that creates the specific application
            ServiceLocatorInstance.Instance.Injector = injector;

            // Verification runs after every module and the application itself are registered,
            // since SimpleInjector locks the container on first verify or resolve and later
            // registrations would fail.
            if (verify)
            {
                injector.Verify();
            }

            // Resolving also locks the container; no registration may follow this call.
            var application = injector.Resolve<TApplication>();

            // The application instance is the key, so a second call that resolves an equal
            // instance is rejected instead of silently losing the first container.
            if (!_dependencyInjectors.TryAdd(application, injector))
            {
                throw new System.InvalidOperationException("Unable to add application on injector instance");
            }

            return application;
        }

        public void DisposeApplication<TApplication>(TApplication application) where TApplication : IApplication
        {
            // Unknown or already disposed applications are ignored, so calling this twice is
            // harmless.
            if (_dependencyInjectors.TryRemove(application, out var instance))
            {
                ((System.IDisposable) instance).Dispose();
            }
        }
    }
}
