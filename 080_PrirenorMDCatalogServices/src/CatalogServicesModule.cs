/*
 * Registers with the binder the default interface implementations in this assembly that fall under
 * this module's namespace.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Registration;
using System.Reflection;

namespace Prirenor.MD.CatalogServices
{
    public class CatalogServicesModule : IModule
    {
        public void Configure(IBinder binder)
        {
            binder.RegisterDefaultInterfaceImplementations(Assembly.GetAssembly(typeof(CatalogServicesModule)), new string[] { typeof(CatalogServicesModule).Namespace });
        }
    }
}
