using System.Reflection;
using Prirenor.Injection.Registration;

namespace Prirenor.CaseResources
{
    /// <summary>
    /// Registers this assembly's default interface implementations under the Prirenor.CaseResources
    /// namespace (the web application builder adds this module).
    /// </summary>
    public class CaseResourcesModule : IModule
    {
        public void Configure(IBinder binder)
        {
            binder.RegisterDefaultInterfaceImplementations(Assembly.GetAssembly(typeof(CaseResourcesModule)), typeof(CaseResourcesModule).Namespace);
        }
    }
}
