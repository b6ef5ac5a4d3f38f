/*
 * Injection module that registers default interface implementations found by convention in this
 * assembly, limited to the module's own namespace.
 */
using System;
using Prirenor.Injection.Registration;

namespace PrireNor.Render.Old
{
    /// <summary>
    /// Injection module
    /// </summary>
    public class RenderOldModule : IModule
    {
        /// <summary>
        /// <see cref="Prirenor.Injection.Registration.IModule"/>
        /// </summary>
        /// <param name="binder"></param>
        public void Configure(IBinder binder)
        {
            // Register implementations by convention 
            Type t = typeof(RenderOldModule);
            binder.RegisterDefaultInterfaceImplementations(t.Assembly, new[] { t.Namespace });
        }
    }
}
