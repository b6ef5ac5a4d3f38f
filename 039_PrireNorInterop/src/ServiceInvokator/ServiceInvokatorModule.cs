/*
 * Picks the IServiceInvokator implementation from the "ServiceInvokatorImplementationType" setting
 * when the container is configured. An empty or missing setting selects LegacyVersion, which
 * registers ServiceInvokatorLegacy; "Version2" registers ServiceInvokator. Each nested module
 * makes a single lifetime-scoped registration. Enum.Parse here is case-sensitive and throws on an
 * unknown name. A numeric string parses to any value, and the IsDefined check then rejects values
 * that are not members. A member with no entry in _implementations would fail at the dictionary
 * lookup.
 */
using System;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Registration;
using Prirenor.Settings;
using Vision.Web;

namespace PrireNor.Interop.ServiceInvokator
{
    public class ServiceInvokatorModule : IModule
    {
        private Dictionary<ServiceInvokatorImplementationType, IModule> _implementations;
        public ServiceInvokatorModule()
        {
            this._implementations = new Dictionary<ServiceInvokatorImplementationType, IModule>
                                        {
                                            { ServiceInvokatorImplementationType.LegacyVersion, new ServiceInvokatorModuleLegacyVersion() },
                                            { ServiceInvokatorImplementationType.Version2, new ServiceInvokatorModuleVersion2() },
                                        };
        }

        public void Configure(IBinder binder)
        {
            GetCurrentImplementationModule().Configure(binder);
        }
        
        private IModule GetCurrentImplementationModule()
        {
            var type = GetCurrentImplementation();
            return this._implementations[type];
        }

        private ServiceInvokatorImplementationType GetCurrentImplementation()
        {
            //Default : LegacyVersion
            var result = ServiceInvokatorImplementationType.LegacyVersion;
            var currentImplementationType = CSettingsFactory.Settings["ServiceInvokatorImplementationType"];
            if (!String.IsNullOrEmpty(currentImplementationType))
            {
                result = (ServiceInvokatorImplementationType)Enum.Parse(typeof(ServiceInvokatorImplementationType), currentImplementationType);
            }
            else
            {
                result = ServiceInvokatorImplementationType.LegacyVersion;
            }

            //check the enumeration is in the enum set
            if (!Enum.IsDefined(typeof(ServiceInvokatorImplementationType), result))
                throw new ArgumentException(String.Format("Invalid enumeration element {0}", result), "implementationType");

            return result;
        }
    }

    internal class ServiceInvokatorModuleLegacyVersion : IModule
    {
        public void Configure(IBinder binder)
        {
            binder.RegisterType<IServiceInvokator, ServiceInvokatorLegacy>(LifetimeScopeType.LifetimeScoped);
        }
    }

    internal class ServiceInvokatorModuleVersion2 : IModule
    {
        public void Configure(IBinder binder)
        {
            binder.RegisterType<IServiceInvokator, ServiceInvokator>(LifetimeScopeType.LifetimeScoped);
        }
    }
}
