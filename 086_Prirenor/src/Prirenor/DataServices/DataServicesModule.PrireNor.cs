using System.Reflection;
using Prirenor.Injection.Registration;

namespace PrireNor.DataServices
{
    /// <summary>
    /// Module for Business Entities
    /// </summary>
    public class DataServicesModule : IModule
    {
        /// <summary>
        /// Registers the given binder as the main injection binder for the given application.
        /// All bindings should be done from here.
        /// </summary>
        /// <param name="binder">
        /// The binder to be configured.
        /// </param>
        public void Configure(IBinder binder)
        {
            // Register implementation
            binder.RegisterDefaultInterfaceImplementations(
                    Assembly.GetAssembly(typeof(DataServicesModule)),
                    typeof(DataServicesModule).Namespace);
        }
    }
}
