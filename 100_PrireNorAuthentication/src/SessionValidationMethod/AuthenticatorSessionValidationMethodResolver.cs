using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.Injection.Factories.Bind;
using Prirenor.MD.Services.Forms;

namespace PrireNor.Authentication.SessionValidationMethod
{
    /// <summary>
    /// Maps each configured authentication type to the session validation method that handles it.
    /// Several types share CookieMethod or OAuth2TokenMethod.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.PerHttpRequest)]
    public class AuthenticatorSessionValidationMethodResolver : FactoryBase<EAuthenticationType, ISessionValidationMethod>, IAuthenticatorSessionValidationMethodResolver
    {
        public AuthenticatorSessionValidationMethodResolver(IDependencyInjector injector) : base(injector)
        {
        }

        /// <summary>
        /// The expression body builds a new dictionary on every access. A type that is not listed
        /// here cannot be resolved.
        /// </summary>
        protected override Dictionary<EAuthenticationType, TypeBinding<ISessionValidationMethod>> Types => new Dictionary<EAuthenticationType, TypeBinding<ISessionValidationMethod>>
        {
            { EAuthenticationType.PrireNor, Bind.To<PrincipalInjectionMethod>() },
            { EAuthenticationType.Cookie, Bind.To<CookieMethod>() },
            { EAuthenticationType.Custom, Bind.To<CustomMethod>() },
            { EAuthenticationType.NtlmKerberos, Bind.To<CookieMethod>() },
            { EAuthenticationType.Mixed, Bind.To<MixedMethod>() },
            { EAuthenticationType.WsFederation, Bind.To<CookieMethod>() },
            { EAuthenticationType.SAML20Login, Bind.To<OAuth2TokenMethod>() },
            { EAuthenticationType.BasicHttp, Bind.To<Basic.HttpBasicMethod>() },
            { EAuthenticationType.OIDC10Login, Bind.To<OAuth2TokenMethod>() },
            { EAuthenticationType.Cookie2, Bind.To<CookieMethod>() }
        };
    }
}
