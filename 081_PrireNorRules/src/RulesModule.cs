/*
 * Passes this module's assembly and namespace to the binder's
 * RegisterDefaultInterfaceImplementations.
 */
using System.Reflection;
using Prirenor.Injection.Registration;

namespace PrireNor.Rules
{
    public class RulesModule : IModule
    {
        public void Configure(IBinder binder)
        {
            var type = typeof(RulesModule);
            binder.RegisterDefaultInterfaceImplementations(type.Assembly, type.Namespace);
        }
    }
}
