/*
 * Maps each session validation method type to the class that implements it; FactoryBase creates
 * the instances through the injector. CustomMethod gets its three delegates from this factory,
 * while MixedMethod goes through the authentication-type resolver instead.
 */
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;

namespace PrireNor.Authentication.SessionValidationMethod
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class SessionValidationMethodFactory : FactoryBase<SessionValidationMethodType, ISessionValidationMethod>, ISessionValidationMethodFactory
    {

        public SessionValidationMethodFactory(IDependencyInjector injector) : base(injector)
        {
        }

        /// <summary>
        /// Built anew on every read. Unlike the resolver's map, this one has a SAML2 entry and no
        /// HTTP basic entry.
        /// </summary>
        protected override Dictionary<SessionValidationMethodType, TypeBinding<ISessionValidationMethod>> Types => new Dictionary<SessionValidationMethodType, TypeBinding<ISessionValidationMethod>>
        {
            { SessionValidationMethodType.Cookie, Bind.To<CookieMethod>() },
            { SessionValidationMethodType.PrincipalInjection, Bind.To<PrincipalInjectionMethod>()},
            { SessionValidationMethodType.Mixed, Bind.To<MixedMethod>()},
            { SessionValidationMethodType.OAuth2Token, Bind.To<OAuth2TokenMethod>()},
            { SessionValidationMethodType.Custom, Bind.To<CustomMethod>()},
            { SessionValidationMethodType.SAML2, Bind.To<Saml2TokenMethod>()}
        };
    }
}
