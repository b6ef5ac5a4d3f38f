/*
 * Provides the same subtype-to-class table as the OAuth2 authenticator factory, but typed as
 * IOAuth2ClientProvider, so one provider class serves both roles.
 */
using System.Collections.Generic;
using PrireNor.Authentication.Authenticator.OAuth2.Providers;
using PrireNor.Authentication.Authenticator.OAuth2.Providers.Prirenor;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using Prirenor.MD.Services.Forms;

namespace PrireNor.Authentication.Authenticator
{
    /// <summary>
    /// Registered as a singleton. The three bound classes must implement IOAuth2ClientProvider as
    /// well as IAuthenticator for both factories to compile.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class OAuth2ClientProviderFactory : FactoryBase<EAuthenticationSubType, IOAuth2ClientProvider>, IOAuth2ProviderFactory
    {
        public OAuth2ClientProviderFactory(IDependencyInjector injector) : base(injector) { }

        /// <summary>
        /// The keys and classes match those in the authenticator factory, so a subtype resolves to
        /// the same class in either role; a new dictionary is created on each access.
        /// </summary>
        protected override Dictionary<EAuthenticationSubType, TypeBinding<IOAuth2ClientProvider>> Types
        {
            get
            {
                return new Dictionary<EAuthenticationSubType, TypeBinding<IOAuth2ClientProvider>>
                {
                    { EAuthenticationSubType.PrirenorOAuth2, Bind.To<PrirenorOAuth2AuthenticatorProvider>() },
                    { EAuthenticationSubType.ADAzureOAuth2, Bind.To<AzureADOAuth2AuthenticatorProvider>() },
                    { EAuthenticationSubType.ADFS4, Bind.To<ADFS4OAuth2AuthenticatorProvider>() }
                };
            }
        }
    }
}
