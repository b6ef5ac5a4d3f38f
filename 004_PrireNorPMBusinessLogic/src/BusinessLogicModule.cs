using System.Reflection;
using PrireNor.Commons.DependencyInjection.DependencyInjector;
using PrireNor.Commons.DependencyInjection.Modules;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.BusinessLogic
{
    /// <summary>
    /// The class responsible for configuring the dependency injection for
    /// this package.
    /// </summary>
    public class BusinessLogicModule : IModule
    {
        #region IModule Members

        /// <summary>
        /// Configures the dependency container to register all the concrete classes.
        /// </summary>
        public void Configure(IBinder binder)
        {
            // The assembly is scanned only inside this module's root namespace, so implementations
            // in any other namespace are not registered by default.
            binder.RegisterDefaultInterfaceImplementations(
                       Assembly.GetAssembly(typeof (BusinessLogicModule)), new[] { typeof(BusinessLogicModule).Namespace }
                   );
        }

        #endregion
    }
}
