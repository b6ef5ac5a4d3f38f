using System;
using Prirenor.Injection.Registration;

namespace PrireNor.ComponentLibrary
{
    /// <summary>
    /// This module registers the default interface implementations of this namespace
    /// </summary>
    public class ComponentLibraryModule : IModule
    {
        #region IModule Members

        /// <summary>
        /// Register the default interface implementations found in this namespace
        /// </summary>
        /// <param name="binder"></param>
        public void Configure(IBinder binder)
        {
            // Only types in this module's own assembly and namespace are scanned, so moving the
            // module class changes which default implementations get registered.
            Type baseType = typeof(ComponentLibraryModule);
            binder.RegisterDefaultInterfaceImplementations(baseType.Assembly,
                new string[] { baseType.Namespace });
        }

        #endregion
    }
}
