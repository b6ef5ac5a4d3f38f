using Prirenor.Injection.Registration;

namespace PrireNor.WFES
{
    /// <summary>
    /// Binding configuration for the processEngine
    /// </summary>
    public class ProcessEngineModule : IModule
    {
        
        /// <summary>
        /// Overload method for the IModule interface
        /// </summary>
        /// <param name="binder">IBinder to deploy the binding</param>
        public void Configure(IBinder binder)
        {
            // Both this namespace and the differently cased one are listed, since the namespace
            // match may be case sensitive.
            var namespaces = new string[]
            {
                typeof(ProcessEngineModule).Namespace,
                "Prirenor.WFES"
            };

            // Registers the default implementations of these namespaces
            binder.RegisterDefaultInterfaceImplementations(typeof(ProcessEngineModule).Assembly, namespaces);           
        }
    }
}
