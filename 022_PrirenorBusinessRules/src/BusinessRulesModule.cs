using System;
using System.Reflection;
using Prirenor.Injection.Registration;

namespace Prirenor.BusinessRules
{
    /// <summary>
    /// Module dependency defintion for this project.
    /// </summary>
    public class BusinessRulesModule : IModule
    {
        /// <summary>
        /// Registers every default interface implementation found in this assembly under this
        /// module's namespace, so classes placed elsewhere are not picked up.
        /// </summary>
        public void Configure(IBinder binder)
        {
            Type MyModuleType = typeof(BusinessRulesModule);

            // Register default interface implementations
            binder.RegisterDefaultInterfaceImplementations(MyModuleType.Assembly, MyModuleType.Namespace);
        }
    }
}
