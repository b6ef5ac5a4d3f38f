using Prirenor.Injection.Registration;

namespace PrireNor.Util
{
    /// <summary>
    /// Module for util assembly, it's responsible to 
    /// register all imlementations
    /// </summary>
    public class UtilModule : IModule
    {
        #region IModule Members

        /// <summary>
        /// Registers the default interface implementations found in this assembly under this
        /// namespace, so classes in other namespaces are not picked up.
        /// </summary>
        public void Configure(IBinder binder)
        {
            binder.RegisterDefaultInterfaceImplementations(typeof(UtilModule).Assembly, typeof(UtilModule).Namespace);
        }

        #endregion
	}
}
