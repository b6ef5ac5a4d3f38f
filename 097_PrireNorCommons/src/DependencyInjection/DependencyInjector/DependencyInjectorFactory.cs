/*
 * Provides one shared factory, built by the static initializer and reached only through Instance
 * because the constructor is private, for creating dependency injectors.
 */
using Prirenor.UtilCommon;
using PrireNor.Commons.DependencyInjection.DependencyInjector.Implementation;

namespace PrireNor.Commons.DependencyInjection.DependencyInjector
{
    internal class DependencyInjectorFactory
    {
        private static DependencyInjectorFactory _instance = new DependencyInjectorFactory();

        public static DependencyInjectorFactory Instance
        {
            get { return _instance; }
        }

        private DependencyInjectorFactory()
        {
        }

        /// <summary>
        /// Create a dependency-injection
        /// </summary>
        /// <returns>The dependency injector</returns>
        public IDependencyInjector CreateDependencyInjector()
        {
            // Each call builds a new Unity-based injector; none is cached or shared between
            // callers.
            return new UnityDependencyInjector();
        }
    }
}
