/*
 * Asks the injection binder to register default interface implementations found in this module's
 * own assembly, limited to this module's namespace.
 */
using System.Reflection;
using Prirenor.Injection.Registration;

namespace PrireNor.Commons
{
    public class CommonUtilitesModule : IModule
    {
        #region IModule implementation

        public void Configure(IBinder binder)
        {
            // Both the assembly and the namespace filter come from the class itself, so moving it
            // elsewhere changes which types are scanned.
            binder.RegisterDefaultInterfaceImplementations(
                Assembly.GetAssembly(typeof(CommonUtilitesModule)),
                new string[] { typeof(CommonUtilitesModule).Namespace });
        }
        #endregion

    }
}
