/*
 * Maps each external authentication subtype to the session validation method that handles it, so
 * the injection-backed FactoryBase can resolve it. The three OAuth2-style subtypes share
 * OAuth2TokenMethod, SAML2 uses Saml2TokenMethod, and WS-Federation uses plain cookie validation.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Injection;
using System.Collections.Generic;
using static Prirenor.Injection.Factories.Bind;
using Prirenor.Injection.Factories;
using Prirenor.MD.Services.Forms;

namespace PrireNor.Authentication.SessionValidationMethod
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class SubTypeAuthenticatorSessionValidationMethodResolver : FactoryBase<EAuthenticationSubType, ISessionValidationMethod>, ISubTypeAuthenticatorSessionValidationMethodResolver
    {
        public SubTypeAuthenticatorSessionValidationMethodResolver(IDependencyInjector injector) : base(injector)
        {
        }


        /// <summary>
        /// A new dictionary is built on each read of Types; a subtype must be listed here to have a
        /// binding.
        /// </summary>
        protected override Dictionary<EAuthenticationSubType, TypeBinding<ISessionValidationMethod>> Types => new Dictionary<EAuthenticationSubType, TypeBinding<ISessionValidationMethod>>()
        {
            { EAuthenticationSubType.PrirenorOAuth2, Bind.To<OAuth2TokenMethod>() },
            { EAuthenticationSubType.ADFS4, Bind.To<OAuth2TokenMethod>() },
            { EAuthenticationSubType.ADAzureOAuth2, Bind.To<OAuth2TokenMethod>() },
            { EAuthenticationSubType.Saml2, Bind.To<Saml2TokenMethod>() },
            { EAuthenticationSubType.WSFederation, Bind.To<CookieMethod>() }
        };
    }
}
