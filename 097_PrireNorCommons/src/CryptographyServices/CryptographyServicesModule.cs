/*
 * Asks the binder to register default interface implementations from the assembly holding this
 * module, passing this module's namespace as the second argument.
 */
using System.Reflection;
using Prirenor.Injection.Registration;

namespace PrireNor.Commons.CryptographyServices
{
    public class CryptographyServicesModule : IModule
    {
        public void Configure(IBinder binder)
        {
            binder.RegisterDefaultInterfaceImplementations(Assembly.GetAssembly(typeof(CryptographyServicesModule)),
                                                           typeof(CryptographyServicesModule).Namespace);
        }
    }
}
