/*
 * Maps OAuth2 grant names to the ADFS 4 flow classes used in the IAuthenticator role, with
 * FactoryBase building the bound type through the injector. It binds two grants, authorization
 * code and implicit, and its twin provider factory binds the same pairs.
 */
using System.Collections.Generic;
using PrireNor.Authentication;
using PrireNor.Authentication.Authenticator.OAuth2.Providers.ADFS4.Flows;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using PrireNor.OAuth2.Model;

namespace PrireNor.Authentication.Authenticator.OAuth2.Providers.Prirenor
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class OAuth2ADFS4AuthFlowFactory
        : FactoryBase<string, IAuthenticator>, IOAuth2ADFS4AuthFlowFactory
    {
        public OAuth2ADFS4AuthFlowFactory(IDependencyInjector injector) : base(injector) { }

        protected override Dictionary<string, TypeBinding<IAuthenticator>> Types
        {
            get
            {
                // A new dictionary is built on each read of Types. Its keys must match the values
                // of OAuth2GrantSettings.ActiveFlowName used by the provider.
                return new Dictionary<string, TypeBinding<IAuthenticator>>
                {
                    { AuthorizationGrantType.AUTHORIZATION_CODE_GRANT, Bind.To<ADFS4AuthorizationCodeFlowProvider>() },
                    { AuthorizationGrantType.IMPLICIT_GRANT, Bind.To<ADFS4ImplicitFlowProvider>() }
                };
            }
        }
    }
}
