/*
 * Registers the default interface implementations found in this assembly's own namespace with the
 * binder.
 */
using System.Reflection;
using Prirenor.Injection.Registration;

namespace Prirenor.Settings
{
    public class VisionSettingsModule : IModule
    {
        #region Public Methods

        public void Configure(IBinder binder)
        {
            binder.RegisterDefaultInterfaceImplementations(Assembly.GetAssembly(typeof(VisionSettingsModule)), new[] { typeof(VisionSettingsModule).Namespace });
        }
        #endregion
    }
}
