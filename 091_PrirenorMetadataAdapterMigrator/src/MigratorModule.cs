using System.Reflection;
using Prirenor.Injection.Registration;

namespace Prirenor.Metadata.Adapter.Migrator
{
    /// <summary>
    /// Registers this assembly's default interface implementations under the
    /// Prirenor.Metadata.Adapter.Migrator namespace (the web application builder adds this module).
    /// </summary>
    public class MigratorModule : IModule
    {
        public void Configure(IBinder binder)
        {
            binder.RegisterDefaultInterfaceImplementations(Assembly.GetAssembly(typeof(MigratorModule)), typeof(MigratorModule).Namespace);
        }
    }
}
