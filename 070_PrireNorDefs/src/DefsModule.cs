using Prirenor.Injection.Registration;

namespace PrireNor.Defs
{
    /// <summary>
    /// Module layer Defs configuration
    /// </summary>
    public class DefsModule : IModule
    {
        /// <summary>
        /// Registration module of concrete services of this assembly
        /// </summary>
        /// <param name="binder">Interface that represents a module.</param>
        public void Configure(IBinder binder)
        {
            // Registers every type of this assembly in the module's namespace that carries a
            // default-implementation attribute, such as WsdlUtil.
            binder.RegisterDefaultInterfaceImplementations(typeof(DefsModule).Assembly, typeof(DefsModule).Namespace);
        }
    }
}
