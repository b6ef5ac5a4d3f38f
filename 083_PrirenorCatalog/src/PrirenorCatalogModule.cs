using System.Reflection;
using Prirenor.Injection.Registration;
namespace Prirenor.Catalog
{
    /// <summary>
    /// Defines the PrirenorCatalogModule
    /// </summary>
    public class PrirenorCatalogModule : IModule
    {
        /// <summary>
        /// The Configure
        /// </summary>
        /// <param name="binder">The binder<see cref="IBinder"/></param>
        public void Configure(IBinder binder)
        {
            // Registers the default implementations found in this assembly, limited to types in
            // this module's namespace, so the profiler and definition repository singletons are
            // bound here.
            binder.RegisterDefaultInterfaceImplementations(Assembly.GetAssembly(typeof(PrirenorCatalogModule)), typeof(Prirenor.Catalog.PrirenorCatalogModule).Namespace);
        }
    }
}
