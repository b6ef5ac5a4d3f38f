using System.Reflection;
using Prirenor.Injection.Registration;

namespace Vision.Web
{
    /// <summary>
    /// Registers this assembly's default interface implementations under the Vision.Web namespace,
    /// where the proxy generator contract (IProxyGeneratorFacade) stands (the web application
    /// builder adds this module).
    /// </summary>
    public class ProxyGeneratorModule : IModule
    {
        public void Configure(IBinder binder)
        {
            binder.RegisterDefaultInterfaceImplementations(Assembly.GetAssembly(typeof(ProxyGeneratorModule)), typeof(ProxyGeneratorModule).Namespace);
        }
    }
}
