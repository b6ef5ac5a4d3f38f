/*
 * Gives legacy code a global access point: a lazily created singleton holds a caller-set injector,
 * and a generic base exposes a static Service resolved through it on every read.
 */
using System;

namespace Prirenor.Injection.ServiceLocator
{
    public class ServiceLocatorInstance
    {
        private static ServiceLocatorInstance _instance;
        private ServiceLocatorInstance()
        {
        }

        public static ServiceLocatorInstance Instance => _instance ?? (_instance = new ServiceLocatorInstance());

        public IDependencyInjector Injector { get; set; }

        /// <summary>
        /// Throws NullReferenceException if Injector is still unset.
        /// </summary>
        public T GetInstance<T>()
        {
            return Injector.Resolve<T>();
        }
    }

    public abstract class GlobalLazyComponentForLegacyCode<TService> 
        where TService : class
    {
        public static TService Service => ServiceLocatorInstance.Instance.GetInstance<TService>();

        /// <summary>
        /// The interface check runs only when a subclass is instantiated, not when the static
        /// Service is read.
        /// </summary>
        public GlobalLazyComponentForLegacyCode()
        {
            var type = typeof(TService);

            if (!type.IsInterface)
            {
                throw new InvalidCastException($"{type} is not an interface. {type.FullName}");
            }
        }
    }
}
