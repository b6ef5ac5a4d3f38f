using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using PrireNor.Authentication.Authenticator.OAuth2.Providers.Prirenor.Flows;
using PrireNor.OAuth2.Model;

namespace PrireNor.Authentication.Authenticator.OAuth2.Providers.Prirenor
{
    /// <summary>
    /// Maps grant names to the Prirenor flows used as IOAuth2ClientProvider. It binds the same
    /// single flow class as the auth flow factory, so one grant name gives one flow type for both
    /// roles.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class OAuth2PrirenorProviderFlowFactory
        : FactoryBase<string, IOAuth2ClientProvider>, IOAuth2PrirenorProviderFlowFactory
    {
        public OAuth2PrirenorProviderFlowFactory(IDependencyInjector injector) : base(injector){ }

        protected override Dictionary<string, TypeBinding<IOAuth2ClientProvider>> Types
        {
            get
            {
                // Adding a grant here without adding it to the auth flow factory would let the two
                // lookups disagree for that grant.
                return new Dictionary<string, TypeBinding<IOAuth2ClientProvider>>
                {
                    { AuthorizationGrantType.AUTHORIZATION_CODE_GRANT, Bind.To<PrirenorAuthorizationCodeFlowProvider>() }
                };
            }
        }
    }
}
