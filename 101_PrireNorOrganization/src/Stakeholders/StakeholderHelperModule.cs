using Prirenor.Injection.Registration;

namespace PrireNor.Organization.Stakeholders
{
    /// <summary>
    /// StakeholderHelper module for registering the services
    /// </summary>
    public class StakeholderHelperModule : IModule
    {
        /// <summary>
        /// Configuring the services for injection.
        /// </summary>
        public void Configure(IBinder binder)
        {
            var type = typeof(StakeholderHelperModule);
            // Registers the default implementations of every type in this module's namespace
            // within the assembly, such as the helper and catalog singletons.
            binder.RegisterDefaultInterfaceImplementations(type.Assembly, new[] { type.Namespace });
        }
    }
}
