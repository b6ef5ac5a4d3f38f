using System.Reflection;
using Prirenor.Injection.Registration;

namespace Prirenor.Metadata
{
    /// <summary>
    /// Registers this assembly's default interface implementations under the Prirenor.Metadata
    /// namespace (the web application builder adds this module).
    /// </summary>
    public class PrirenorMetadataModule : IModule
    {
        public void Configure(IBinder binder)
        {
            binder.RegisterDefaultInterfaceImplementations(Assembly.GetAssembly(typeof(PrirenorMetadataModule)), typeof(PrirenorMetadataModule).Namespace);
        }
    }
}
