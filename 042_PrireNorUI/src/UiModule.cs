using Prirenor.Injection.Registration;
using System;

namespace PrireNor.UI
{
    /// <summary>
    /// Module definition for Prirenor UI workplace
    /// </summary>
    public class UiModule : IModule
    {
        /// <summary>
        /// Configures the given bindings
        /// </summary>
        /// <param name="binder"></param>
        public void Configure(IBinder binder)
        {
            Type typeForAssembly = typeof(UiModule);
            binder.RegisterDefaultInterfaceImplementations(typeForAssembly.Assembly, new string[] { typeForAssembly.Namespace });
        }
    }
}
