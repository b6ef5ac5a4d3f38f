using System.Reflection;
using PrireNor.Commons.DependencyInjection.DependencyInjector;
using PrireNor.Commons.DependencyInjection.Modules;

namespace PrireNor.PM.UI
{
    /// <summary>
    /// Registers the default interface implementations of the modeler UI
    /// </summary>
    internal class ModelerUIModule : IModule
    {
        /// <summary>
        /// Configures this module
        /// </summary>
        /// <param name="binder">Binder to register different components for dependency injector</param>
        public void Configure(IBinder binder)
        {
            //Register default implementations of this namespace
            binder.RegisterDefaultInterfaceImplementations(
                Assembly.GetAssembly(typeof(ModelerUIModule)),
                new[]
                {
                    typeof(ModelerUIModule).Namespace
                });
        }
    }
}
