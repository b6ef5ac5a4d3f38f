/*
 * Registers the default interface implementations found in this assembly's own namespace with the
 * binder when the module is configured.
 */
using System.Reflection;
using Prirenor.Injection.Registration;

namespace Prirenor.UtilCommon
{
    public class UtilCommonModule : IModule
    {
        public void Configure(IBinder binder)
        {
            binder.RegisterDefaultInterfaceImplementations(Assembly.GetAssembly(typeof(UtilCommonModule)), typeof(UtilCommonModule).Namespace);
        }
    }
}
