using Prirenor.Injection.Registration;

namespace PrireNor.Rules.DynamicTracer
{
    /// <summary>
    /// Registers the rule debugger's default interface implementations (the web application builder
    /// adds this module).
    /// </summary>
    public class RulesDynamicTracerModule : IModule
    {
        public void Configure(IBinder binder)
        {
            var assembly = typeof(RulesDynamicTracerModule);
            binder.RegisterDefaultInterfaceImplementations(assembly.Assembly, new[] { assembly.Namespace });
        }
    }
}
