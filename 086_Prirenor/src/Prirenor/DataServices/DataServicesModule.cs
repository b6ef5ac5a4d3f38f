/*
 * Hands the binder this module's assembly and namespace so it can register default interface
 * implementations from them.
 */
using System.Reflection;
using Prirenor.Injection.Registration;

namespace Prirenor.DataServices
{
    public class DataServicesModule : IModule
    {
        public void Configure(IBinder binder)
        {
            binder.RegisterDefaultInterfaceImplementations(Assembly.GetAssembly(typeof(DataServicesModule)),typeof(DataServicesModule).Namespace);
        }
    }
}
