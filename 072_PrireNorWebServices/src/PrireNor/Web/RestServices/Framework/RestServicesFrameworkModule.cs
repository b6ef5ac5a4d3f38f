/*
 * Registers with the binder the default interface implementations found in this assembly, filtered
 * by this class's namespace.
 */
namespace Prirenor.Web.RestServices.Framework
{
    #region Using

    using System.Reflection;
    using Prirenor.Injection.Registration;

    #endregion

    public class RestServicesFrameworkModule : IModule
    {
        public void Configure(IBinder binder)
        {
            binder.RegisterDefaultInterfaceImplementations(Assembly.GetAssembly(typeof(RestServicesFrameworkModule)), typeof(RestServicesFrameworkModule).Namespace);
        }
    }
}
