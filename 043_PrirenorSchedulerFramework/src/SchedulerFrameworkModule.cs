/*
 * Registers this assembly's scheduler classes with the injection container.
 */
using Prirenor.Injection.Registration;
using System;

namespace Prirenor.Scheduler.Framework
{
    /// <summary>
    /// Class to module dependency injection
    /// </summary>
    public class SchedulerFrameworkModule : IModule
    {
        /// <summary>
        /// configure modules 
        /// </summary>
        /// <param name="binder"></param>
        public void Configure(IBinder binder)
        {
            // The assembly and namespace are taken from this type, so moving the module to another
            // namespace changes what gets registered.
            Type type = typeof(SchedulerFrameworkModule);
            // Register generic implementations
            binder.RegisterDefaultInterfaceImplementations(type.Assembly, type.Namespace, "PrireNor.Scheduler");
        }
    }
}
