using System.Reflection;
using Prirenor.Injection.Registration;

namespace PrireNor.Interop.ServiceInvokator
{
    /// <summary>
    /// Registers this assembly's default interface implementations under the
    /// PrireNor.Interop.ServiceInvokator namespace: the integration service invokator and its loader
    /// (the web application builder adds this module). InteropModule's scan of PrireNor.Interop
    /// covers the same classes, so in the web application the later registration replaces the
    /// earlier one with the same binding.
    /// </summary>
    public class IntegrationServiceInvokatorModule : IModule
    {
        public void Configure(IBinder binder)
        {
            binder.RegisterDefaultInterfaceImplementations(Assembly.GetAssembly(typeof(IntegrationServiceInvokatorModule)), typeof(IntegrationServiceInvokatorModule).Namespace);
        }
    }
}
