/*
 * Hooks the auto-testing assembly into dependency injection by registering the default interface
 * implementations found in it, limited to this module's namespace.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

using Prirenor.Injection.Registration;

namespace Prirenor.AutoTesting
{
    [ExcludeFromCodeCoverage]
    public class AutoTestingModule : IModule
    {
        public void Configure(IBinder binder)
        {
            binder.RegisterDefaultInterfaceImplementations(Assembly.GetAssembly(typeof(AutoTestingModule)), new[] { typeof(AutoTestingModule).Namespace });
        }
    }
}
