/*
 * Hands the binder this assembly, so that its default interface implementations are registered
 * when the module is configured.
 */
using System.Reflection;
using Prirenor.Injection.Registration;

namespace Prirenor.Crypto
{
    public class CryptoModule : IModule
    {
        public void Configure(IBinder binder)
        {
            binder.RegisterDefaultInterfaceImplementations(Assembly.GetAssembly(typeof(CryptoModule)));
        }
    }
}
