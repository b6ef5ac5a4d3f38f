using System.Reflection;
using PrireNor.Commons.DependencyInjection.Modules;

namespace PrireNor.PM.Persistence
{
    /// <summary>
    /// Defines the module to create mappings using dependency injection.
    /// </summary>
    public class ModelerPersistenceModule : IModule
    {
        /// <summary>
        /// Configures the default interface implementations using unity
        /// </summary>
        /// <param name="binder">The dependency injector binder.</param>
        public void Configure(PrireNor.Commons.DependencyInjection.DependencyInjector.IBinder binder)
        {
            // Registers defaults only from this assembly and this module's namespace, which covers
            // the child namespaces the mappers use, such as the one holding
            // MultiInstanceLoopMapper.
            binder.RegisterDefaultInterfaceImplementations(
                Assembly.GetAssembly(typeof(ModelerPersistenceModule)),
                new[] { typeof(ModelerPersistenceModule).Namespace });
        }
    }
}
