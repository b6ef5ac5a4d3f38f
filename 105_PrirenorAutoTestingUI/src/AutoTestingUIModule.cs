#region

using System;
using System.Reflection;
using Prirenor.Injection.Registration;

#endregion

namespace Prirenor.AutoTesting.UI
{
    /// <summary>
    /// Module that registers this assembly's types with the dependency injection binder.
    /// </summary>
    public class AutoTestingUIModule : IModule
    {
        public void Configure(IBinder binder)
        {
            //Get this assembly
            Type callerType = typeof(AutoTestingUIModule);
            Assembly assembly = Assembly.GetAssembly(callerType);

            //Register classes with default implementations in one step
            binder.RegisterDefaultInterfaceImplementations(assembly, callerType.Namespace);
        }
    }
}
