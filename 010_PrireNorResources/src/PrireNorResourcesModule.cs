using Prirenor.Injection.Registration;

namespace PrireNor.Resources
{
    /// <summary>
    /// Registration for Resources
    /// </summary>
    public class PrireNorResourcesModule : IModule
    {
        /// <summary>
        /// Configuration of the dependencies to this Assembly
        /// </summary>
        /// <param name="binder">Binder to register the dependencies</param>
        public void Configure(IBinder binder)
        {
            // Default interface implementations are registered only for types in this assembly
            // within this module's namespace.
            var module = typeof(PrireNorResourcesModule);
            binder.RegisterDefaultInterfaceImplementations(module.Assembly, new[] { module.Namespace });
        }
    }
}
