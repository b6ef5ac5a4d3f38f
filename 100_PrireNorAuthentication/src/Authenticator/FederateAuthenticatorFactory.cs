/*
 * Supplies the base factory with a table from federated authentication subtype to provider class,
 * so a lookup for WSFederation or Saml2 maps to the WS-Federation or SAML 2 provider, resolved
 * through the injector handed to the base class.
 */
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using Prirenor.MD.Services.Forms;

namespace PrireNor.Authentication.Authenticator
{
    /// <summary>
    /// Authenticator Class Factory.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class FederateAuthenticatorFactory : FactoryBase<EAuthenticationSubType, IAuthenticator>, IFederateAuthenticatorFactory
    {
        public FederateAuthenticatorFactory(IDependencyInjector injector) : base(injector) { }

        /// <summary>
        /// A new dictionary is built on every access, and only these two subtypes have a binding
        /// here.
        /// </summary>
        protected override Dictionary<EAuthenticationSubType, TypeBinding<IAuthenticator>> Types
        {
            get
            {
                return new Dictionary<EAuthenticationSubType, TypeBinding<IAuthenticator>>
                {
                    { EAuthenticationSubType.WSFederation, Bind.To<WSFederateAuthenticatorProvider>() },
                    { EAuthenticationSubType.Saml2, Bind.To<Saml2AuthenticatorProvider>() }
                };
            }
        }
    }
}
