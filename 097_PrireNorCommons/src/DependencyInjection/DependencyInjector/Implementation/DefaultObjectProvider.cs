/*
 * Calls the injector's Resolve for T on each GetInstance call, with nothing cached here; the
 * constructor's cast throws InvalidCastException unless the injector is a UnityDependencyInjector.
 */
using Prirenor.Injection.Factories;

namespace PrireNor.Commons.DependencyInjection.DependencyInjector.Implementation
{
    /// <summary>
    /// Provides new instances of an object of <code>type T</code>. 
    /// </summary>
    internal class DefaultObjectProvider<T> : ObjectProvider<T>
          where T : class
    {
        private readonly UnityDependencyInjector _dependencyInjector;

        internal DefaultObjectProvider(IDependencyInjector dependencyInjector)
        {
            _dependencyInjector = (UnityDependencyInjector)dependencyInjector;
        }

        public T GetInstance()
        {
            return _dependencyInjector.Resolve<T>();
        }
    }
}
