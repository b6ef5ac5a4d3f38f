/*
 * Maps each configured authentication type to the session validation method that handles it;
 * FactoryBase and the injector passed to it create the instances. Several types share one method:
 * PrireNor, LDAP, federated and Multiple all use the cookie method, and both OAuth2 types use the
 * token method.
 */
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using Prirenor.MD.Services.Forms;

namespace PrireNor.Authentication.SessionValidationMethod
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class AuthenticatorSessionValidationMethodResolver : FactoryBase<EAuthenticationType, ISessionValidationMethod>, IAuthenticatorSessionValidationMethodResolver
    {
        public AuthenticatorSessionValidationMethodResolver(IDependencyInjector injector) : base(injector)
        {
        }

        /// <summary>
        /// This is an expression-bodied property, so every read builds a new dictionary.
        /// MixedMethod resolves both its PrireNor method and its secondary method through this map.
        /// </summary>
        protected override Dictionary<EAuthenticationType, TypeBinding<ISessionValidationMethod>> Types => new Dictionary<EAuthenticationType, TypeBinding<ISessionValidationMethod>>
        {
            { EAuthenticationType.Windows, Bind.To<PrincipalInjectionMethod>() },
            { EAuthenticationType.PrireNor, Bind.To<CookieMethod>() },
            { EAuthenticationType.Custom, Bind.To<CustomMethod>() },
            { EAuthenticationType.LDAPAuthentication, Bind.To<CookieMethod>() },
            { EAuthenticationType.Mixed, Bind.To<MixedMethod>() },
            { EAuthenticationType.FederateAuthentication, Bind.To<CookieMethod>() },
            { EAuthenticationType.OAuth2, Bind.To<OAuth2TokenMethod>() },
            { EAuthenticationType.HttpBasic, Bind.To<Basic.HttpBasicMethod>() },
            { EAuthenticationType.OAuth2Server, Bind.To<OAuth2TokenMethod>() },
            { EAuthenticationType.Multiple, Bind.To<CookieMethod>() }
        };
    }
}
