using System.Collections.Generic;
using PrireNor.Authentication;
using PrireNor.Authentication.Authenticator.OAuth2.Providers.Prirenor.Flows;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using PrireNor.OAuth2.Model;

namespace PrireNor.Authentication.Authenticator.OAuth2.Providers.Prirenor
{
    /// <summary>
    /// Maps grant names to the Prirenor flows used as IAuthenticator. Only the authorization code
    /// grant is bound, so only that grant maps to a Prirenor flow.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class OAuth2PrirenorAuthFlowFactory
        : FactoryBase<string, IAuthenticator>, IOAuth2PrirenorAuthFlowFactory
    {
        public OAuth2PrirenorAuthFlowFactory(IDependencyInjector injector) : base(injector) { }

        protected override Dictionary<string, TypeBinding<IAuthenticator>> Types
        {
            get
            {
                // A new dictionary is built on each read. Its keys must match the provider flow
                // factory's, because both are asked with one grant name.
                return new Dictionary<string, TypeBinding<IAuthenticator>>
                {
                    { AuthorizationGrantType.AUTHORIZATION_CODE_GRANT, Bind.To<PrirenorAuthorizationCodeFlowProvider>() }
                };
            }
        }
    }
}
