using Prirenor.Injection.Attributes;
using Prirenor.Injection;
using System.Collections.Generic;
using Prirenor.Injection.Factories.Bind;
using Prirenor.Injection.Factories;
using Prirenor.MD.Services.Forms;

namespace PrireNor.Authentication.SessionValidationMethod
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Request)]
    public class SubTypeAuthenticatorSessionValidationMethodResolver : FactoryBase<EAuthenticationSubType, ISessionValidationMethod>, ISubTypeAuthenticatorSessionValidationMethodResolver
    {
        public SubTypeAuthenticatorSessionValidationMethodResolver(IDependencyInjector injector) : base(injector)
        {
        }


        protected override Dictionary<EAuthenticationSubType, TypeBinding<ISessionValidationMethod>> Types => new Dictionary<EAuthenticationSubType, TypeBinding<ISessionValidationMethod>>()
        {
            { EAuthenticationSubType.WsFeda, Bind.To<OAuth2TokenMethod>() },
            { EAuthenticationSubType.Office365, Bind.To<OAuth2TokenMethod>() },
            { EAuthenticationSubType.Facebook, Bind.To<OAuth2TokenMethod>() },
            { EAuthenticationSubType.Saml2, Bind.To<Saml2TokenMethod>() },
            { EAuthenticationSubType.ManualForm, Bind.To<CookieMethod>() }
        };
    }
}
