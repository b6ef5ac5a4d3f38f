/*
 * Chooses which IUserManager implementation callers get, based on two application settings read
 * once on the first CreateUserManager call. If UserManagerAssemblyPath is empty, callers get the
 * injected provider. Otherwise the assembly at that path is loaded and a type is picked from it,
 * either the one named by UserManagerClassName or the first type it lists, and that type is
 * instantiated on every call. The attribute asks the injection container for a singleton lifetime.
 */
using System;
using System.Reflection;
using Prirenor.Injection.Attributes;
using PrireNor.Defs.BL;

namespace PrireNor.Organization
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    public class CUserManagerFactory : IUserManagerFactory
    {
        private IUserManager _userManagerProvider;
        private IBLApplicationSettings _applicationSettingsFacade;

        /// <summary>
        /// Set by Initialize, so the settings are read only once and later changes to them are not
        /// picked up.
        /// </summary>
        private bool _initialized;
        private Boolean _useDefaultImplementation;
        private Type _specialType;

        public CUserManagerFactory(
            IUserManager userManagerProvider,
            IBLApplicationSettings applicationSettingsFacade)
        {
            _initialized = false;
            _userManagerProvider = userManagerProvider;
            _applicationSettingsFacade = applicationSettingsFacade;
        }

        public IUserManager CreateUserManager()
        {
            if (!_initialized)
            {
                Initialize();
            }

            // The default branch returns the same injected instance every time, while the
            // configured type gets a fresh instance per call from Activator, which needs a
            // parameterless constructor.
            return _useDefaultImplementation
                ? _userManagerProvider
                : (IUserManager)Activator.CreateInstance(_specialType);
        }

        private void Initialize()
        {
            string assemblyPath = _applicationSettingsFacade.GetAppSetting("UserManagerAssemblyPath");
            string classNameSpecialUserManager =
                _applicationSettingsFacade.GetAppSetting("UserManagerClassName");

            _useDefaultImplementation = String.IsNullOrEmpty(assemblyPath);

            if (!_useDefaultImplementation)
            {
                Assembly curAssembly = Assembly.LoadFrom(assemblyPath);

                // With no class name configured, the first entry of GetTypes is used.
                _specialType = String.IsNullOrEmpty(classNameSpecialUserManager)
                                   ? curAssembly.GetTypes()[0]
                                   : curAssembly.GetType(classNameSpecialUserManager, false);
            }
            else
                _specialType = null;
            _initialized = true;
        }
    }
}
