/*
 * Maps each supported OAuth2 client subtype (Prirenor, Azure AD and ADFS 4) to its provider class,
 * exposed as IAuthenticator. It hands this table to the base factory together with the injector,
 * and the attribute registers the factory as a singleton default implementation of its interface.
 */
using System.Collections.Generic;
using PrireNor.Authentication.Authenticator.OAuth2.Providers.Prirenor;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using Prirenor.MD.Services.Forms;

namespace PrireNor.Authentication.Authenticator
{
    /// <summary>
    /// OAuth2 Authenticator Class Factory.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class OAuth2ClientAuthenticatorFactory : FactoryBase<EAuthenticationSubType, IAuthenticator>, IOAuth2AuthenticatorFactory
    {
        public OAuth2ClientAuthenticatorFactory(IDependencyInjector injector) : base(injector) { }

        /// <summary>
        /// Rebuilt on each read; any subtype other than these three has no entry in this table.
        /// </summary>
        protected override Dictionary<EAuthenticationSubType, TypeBinding<IAuthenticator>> Types
        {
            get
            {
                return new Dictionary<EAuthenticationSubType, TypeBinding<IAuthenticator>>
                {
                    { EAuthenticationSubType.PrirenorOAuth2, Bind.To<PrirenorOAuth2AuthenticatorProvider>() },
                    { EAuthenticationSubType.ADAzureOAuth2, Bind.To<AzureADOAuth2AuthenticatorProvider>() },
                    { EAuthenticationSubType.ADFS4, Bind.To<ADFS4OAuth2AuthenticatorProvider>() }
                };
            }
        }
    }
}
