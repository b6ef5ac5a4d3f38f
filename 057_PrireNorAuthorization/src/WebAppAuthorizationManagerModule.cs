using Prirenor.Injection;
using Prirenor.Injection.Registration;

namespace PrireNor.Authorization
{
    public class WebAppAuthorizationManagerModule : IModule
    {
        /// <summary>Configure the specified binder.</summary>
        /// <param name="binder">the default dependency injection container.</param>
        public void Configure(IBinder binder)
        {
            // Registers the default implementations found in this assembly, limited to this
            // class's namespace.
            binder.RegisterDefaultInterfaceImplementations(
                this.GetType().Assembly, this.GetType().Namespace);
        }
    }
}
