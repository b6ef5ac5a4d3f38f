/*
 * Passes the binder this module's assembly and its namespace, so the default interface
 * implementations found there get registered.
 */
using Prirenor.Injection.Registration;

namespace PrireNor.MappingComponent
{
    public class MappingControllerModule : IModule
    {
        #region IModule Members

        public void Configure(IBinder binder)
        {
            var type = typeof(MappingControllerModule);
            binder.RegisterDefaultInterfaceImplementations(type.Assembly, new[]{type.Namespace});
        }

        #endregion IModule Members
    }
}
