/*
 * Maps OAuth2 grant names to the ADFS 4 flow classes used in the IOAuth2ClientProvider role, for
 * token exchange. Its bindings mirror the auth flow factory, so a grant added in one factory must
 * also be added here.
 */
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using PrireNor.Authentication.Authenticator.OAuth2.Providers.ADFS4.Flows;
using PrireNor.OAuth2.Model;

namespace PrireNor.Authentication.Authenticator.OAuth2.Providers.Prirenor
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class OAuth2ADFS4ProviderFlowFactory
        : FactoryBase<string, IOAuth2ClientProvider>, IOAuth2ADFS4ProviderFlowFactory
    {
        public OAuth2ADFS4ProviderFlowFactory(IDependencyInjector injector) : base(injector){ }

        protected override Dictionary<string, TypeBinding<IOAuth2ClientProvider>> Types
        {
            get
            {
                // Each read of Types builds this two-entry map again: authorization code maps to
                // one flow class and implicit maps to the other.
                return new Dictionary<string, TypeBinding<IOAuth2ClientProvider>>
                {
                    { AuthorizationGrantType.AUTHORIZATION_CODE_GRANT, Bind.To<ADFS4AuthorizationCodeFlowProvider>() },
                    { AuthorizationGrantType.IMPLICIT_GRANT, Bind.To<ADFS4ImplicitFlowProvider>() }
                };
            }
        }
    }
}
