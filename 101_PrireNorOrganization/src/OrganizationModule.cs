/*
 * Wires this assembly into the injection binder. It passes the assembly and two namespace names,
 * this module's and IUserManager's, to RegisterDefaultInterfaceImplementations. It then registers
 * six interface-to-class pairs explicitly, each as a singleton, covering user delegation and the
 * SCIM service, errors, utilities and attribute requests.
 */
using System;
using Prirenor.Injection.Registration;
using PrireNor.Organization;
using PrireNor.Organization.DA;
using PrireNor.Organization.SCIM;
using PrireNor.Organization.SCIM.Errors;
using PrireNor.Organization.SCIM.QueryFilters;
using PrireNor.Organization.SCIM.Util;
using PrireNor.Organization.UserDelegate;

namespace Prirenor.Organization
{
    public class OrganizationModule : IModule
    {
        public void Configure(IBinder binder)
        {
            Type selfType = typeof(OrganizationModule);
            string[] nameSpaces = { selfType.Namespace, typeof(IUserManager).Namespace };
            binder.RegisterDefaultInterfaceImplementations(selfType.Assembly, nameSpaces);
            binder.RegisterType<IUserDelegationManager, UserDelegationManager>(Injection.Attributes.LifetimeScopeType.Singleton);
            // Maps the UserDelegatesService type to UserDelegatesDA, so a request for the service
            // type receives that class.
            binder.RegisterType<UserDelegatesService, UserDelegatesDA>(Injection.Attributes.LifetimeScopeType.Singleton);
            binder.RegisterType<ISCIMv2Service, SCIMv2Service>(Injection.Attributes.LifetimeScopeType.Singleton);
            binder.RegisterType<ISCIMErrors, SCIMErrors>(Injection.Attributes.LifetimeScopeType.Singleton);
            binder.RegisterType<ISCIMUtil, SCIMUtil>(Injection.Attributes.LifetimeScopeType.Singleton);
            binder.RegisterType<IAttributesRequest, AttributesRequest>(Injection.Attributes.LifetimeScopeType.Singleton);
        }
    }
}
