using System.Reflection;
using Prirenor.Injection.Registration;

namespace Prirenor.MD.DescriptorServices
{
    /// <summary>
    /// Implement the IModule interface to define the configuration for each of the implementation 
    /// classes contained in the enterprise assembly. With this approach we ensure a clear design.
    /// </summary>
    public class DescriptorServicesModule : IModule
    {
        /// <summary>
        /// This method is in charge to registry the injections and dependencies
        /// </summary>
        public void Configure(IBinder binder)
        {
            // Binds the default implementations found in this assembly under this namespace.
            // DescriptorValidatorManager is picked up this way through its attribute.
            binder.RegisterDefaultInterfaceImplementations(Assembly.GetAssembly(typeof(DescriptorServicesModule)), typeof(DescriptorServicesModule).Namespace);
        }
    }
}
