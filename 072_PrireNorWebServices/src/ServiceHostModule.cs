/*
 * Registers default interface implementations with the injection binder, passing the assembly that
 * holds ServiceHost and this module's namespace.
 */
using PrireNor.Web.Interfaces.Integration.WCF;

using Prirenor.Injection.Registration;

using System.Linq;
using System.Reflection;

namespace PrireNor.Web.Services
{
    public class ServiceHostModule : IModule
    {
        public void Configure(IBinder binder)
        {
            // Register default interface implementations from this assembly
                binder.RegisterDefaultInterfaceImplementations(
                    Assembly.GetAssembly(typeof(ServiceHost)),
                    new string[] { typeof(ServiceHostModule).Namespace });
        }
    }
}
