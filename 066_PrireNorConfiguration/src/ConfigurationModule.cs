/*
 * Registers this assembly's default interface implementations for the PrireNor.Configuration
 * namespace with the binder.
 */
using Prirenor.Injection.Registration;


namespace PrireNor.Configuration
{
    public class ConfigurationModule : IModule
    {
        public void Configure(IBinder binder)
        {
            var assembly = typeof(ConfigurationModule);
            binder.RegisterDefaultInterfaceImplementations(assembly.Assembly, new[] { assembly.Namespace });
        }
    }
}
