using System.Reflection;
using Prirenor.Injection.Registration;

namespace Vision.Util.String
{
    /// <summary>
    /// Registers this assembly's default interface implementations under the Vision.Util.String
    /// namespace (the web application builder adds this module).
    /// </summary>
    public class UtilStringServicesModule : IModule
    {
        public void Configure(IBinder binder)
        {
            binder.RegisterDefaultInterfaceImplementations(Assembly.GetAssembly(typeof(UtilStringServicesModule)), typeof(UtilStringServicesModule).Namespace);
        }
    }
}
