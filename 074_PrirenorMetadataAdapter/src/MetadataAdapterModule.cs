using Prirenor.Injection.Attributes;
using Prirenor.Injection.Registration;
using System.Reflection;

namespace Prirenor.Metadata.Adapter
{
    /// <summary>
    ///  Prirenor.Metadata.Adapter injection configuration
    /// </summary>
    public class MetadataAdapterModule : IModule
    {
        /// <summary>
        /// Configures the specified binder.
        /// </summary>
        /// <param name="binder">The binder.</param>
        public void Configure(IBinder binder)
        {
            // Registers the default implementations found in this assembly, limited to this
            // module's namespace, so classes marked DefaultInterfaceImplementation here are bound
            // without listing them one by one.
            binder.RegisterDefaultInterfaceImplementations(Assembly.GetAssembly(typeof(MetadataAdapterModule)), typeof(MetadataAdapterModule).Namespace);
        }
    }

}
