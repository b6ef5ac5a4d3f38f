/*
 * Registers this assembly's default interface implementations, limited to this namespace, with the
 * injection binder.
 */
using System.Reflection;
using Prirenor.Injection.Registration;

namespace Prirenor.MD.Schemas
{
    public class SchemasModule : IModule
    {
        public void Configure(IBinder binder)
        {
            binder.RegisterDefaultInterfaceImplementations(typeof(SchemasModule).Assembly, typeof(SchemasModule).Namespace);
        }
    }
}
