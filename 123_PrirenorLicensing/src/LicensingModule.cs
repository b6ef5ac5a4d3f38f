using System.Reflection;
using Prirenor.Injection.Registration;

namespace Prirenor.Licensing
{
    /// <summary>
    /// Registers this assembly's default interface implementations under the Prirenor.Licensing
    /// namespace: the licence runtime (the web application builder adds this module).
    /// </summary>
    public class LicensingModule : IModule
    {
        public void Configure(IBinder binder)
        {
            binder.RegisterDefaultInterfaceImplementations(Assembly.GetAssembly(typeof(LicensingModule)), typeof(LicensingModule).Namespace);
        }
    }
}
