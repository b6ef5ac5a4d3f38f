using System.Reflection;
using Prirenor.Injection.Registration;

namespace Prirenor.MD.Upgrade
{
    /// <summary>
    /// Registers this assembly's default interface implementations under the Prirenor.MD.Upgrade
    /// namespace (the web application builder adds this module).
    /// </summary>
    public class MetadataUpgradeModule : IModule
    {
        public void Configure(IBinder binder)
        {
            binder.RegisterDefaultInterfaceImplementations(Assembly.GetAssembly(typeof(MetadataUpgradeModule)), typeof(MetadataUpgradeModule).Namespace);
        }
    }
}
