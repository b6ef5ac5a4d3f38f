/*
 * Two dependency-injection factories map an OAuth2 grant type name to the Azure AD flow
 * implementation: one yields IAuthenticator and the other IOAuth2ClientProvider. Each declares its
 * key-to-type table in Types and leaves creation through the injector to FactoryBase. The explicit
 * interface members only forward to the base methods. In both tables, the authorization code grant
 * is the only key, and it is bound to AzureADAuthorizationCodeFlowProvider.
 */
using System;
using System.Collections.Generic;
using PrireNor.OAuth2;
using PrireNor.OAuth2.Model;
using Prirenor.Injection.Attributes;

namespace PrireNor.Authentication.Authenticator.OAuth2.Providers.Prirenor
{
    /// <summary>
    /// Registered as the default singleton implementation of its factory interface, so
    /// AzureADOAuth2AuthenticatorProvider receives this factory for its authenticator lookup.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class OAuth2AzureADAuthFlowFactory : global::Prirenor.Injection.Factories.FactoryBase<string, IAuthenticator>, IOAuth2AzureADAuthFlowFactory, global::Prirenor.Injection.Factories.IFactory<string, IAuthenticator>
    {
        public OAuth2AzureADAuthFlowFactory(
            global::Prirenor.Injection.IDependencyInjector injector) : base(injector)
        {
        }

        /// <summary>
        /// A new table is built on each read. Supporting another flow means adding its grant-type
        /// key here and in the provider factory's table, so that both lookups succeed for the same
        /// name.
        /// </summary>
        protected override Dictionary<string, global::Prirenor.Injection.Factories.Bind.TypeBinding<IAuthenticator>> Types
        {
            get
            {
                return new Dictionary<string, global::Prirenor.Injection.Factories.Bind.TypeBinding<IAuthenticator>>
                {
                    {
                        // The key is the grant type constant, matched against the active flow name
                        // that AzureADOAuth2AuthenticatorProvider passes in.
                        AuthorizationGrantType.AUTHORIZATION_CODE_GRANT,
                        global::Prirenor.Injection.Factories.Bind.To<PrireNor.Authentication.Authenticator.OAuth2.Providers.ADAzure.Flows.AzureADAuthorizationCodeFlowProvider>()
                    },
                };
            }
        }

        /// <summary>
        /// The explicit IFactory members pass straight through to FactoryBase, so callers holding
        /// the generic interface get the same results.
        /// </summary>
        IAuthenticator global::Prirenor.Injection.Factories.IFactory<string, IAuthenticator>.GetInstance(string key)
        {
            return base.GetInstance(key);
        }

        bool global::Prirenor.Injection.Factories.IFactory<string, IAuthenticator>.TryGetInstance(string key, out IAuthenticator instance)
        {
            return base.TryGetInstance(key, out instance);
        }

        Dictionary<string, IAuthenticator> global::Prirenor.Injection.Factories.IFactory<string, IAuthenticator>.GetAllInstances()
        {
            return base.GetAllInstances();
        }

        /// <summary>
        /// This overload hands the extra construction values on to the base for the created
        /// instance.
        /// </summary>
        IAuthenticator global::Prirenor.Injection.Factories.IFactory<string, IAuthenticator>.GetInstance(string key, params Func<object, object>[] assistedFields)
        {
            return base.GetInstance(key, assistedFields);
        }
    }

    /// <summary>
    /// Supplies the client provider side for the same grant types as the authenticator factory
    /// above.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class OAuth2AzureADProviderFlowFactory : global::Prirenor.Injection.Factories.FactoryBase<string, IOAuth2ClientProvider>, IOAuth2AzureADProviderFlowFactory, global::Prirenor.Injection.Factories.IFactory<string, IOAuth2ClientProvider>
    {
        public OAuth2AzureADProviderFlowFactory(
            global::Prirenor.Injection.IDependencyInjector injector) : base(injector)
        {
        }

        /// <summary>
        /// Mirrors the authenticator factory's table so the token exchange and the login resolve to
        /// the same flow class.
        /// </summary>
        protected override Dictionary<string, global::Prirenor.Injection.Factories.Bind.TypeBinding<IOAuth2ClientProvider>> Types
        {
            get
            {
                return new Dictionary<string, global::Prirenor.Injection.Factories.Bind.TypeBinding<IOAuth2ClientProvider>>
                {
                    {
                        // Uses the same grant-type key as the authenticator table, keeping the two
                        // factories in step.
                        AuthorizationGrantType.AUTHORIZATION_CODE_GRANT,
                        global::Prirenor.Injection.Factories.Bind.To<PrireNor.Authentication.Authenticator.OAuth2.Providers.ADAzure.Flows.AzureADAuthorizationCodeFlowProvider>()
                    },
                };
            }
        }

        IOAuth2ClientProvider global::Prirenor.Injection.Factories.IFactory<string, IOAuth2ClientProvider>.GetInstance(string key)
        {
            return base.GetInstance(key);
        }

        bool global::Prirenor.Injection.Factories.IFactory<string, IOAuth2ClientProvider>.TryGetInstance(string key, out IOAuth2ClientProvider instance)
        {
            return base.TryGetInstance(key, out instance);
        }

        Dictionary<string, IOAuth2ClientProvider> global::Prirenor.Injection.Factories.IFactory<string, IOAuth2ClientProvider>.GetAllInstances()
        {
            return base.GetAllInstances();
        }

        IOAuth2ClientProvider global::Prirenor.Injection.Factories.IFactory<string, IOAuth2ClientProvider>.GetInstance(string key, params Func<object, object>[] assistedFields)
        {
            return base.GetInstance(key, assistedFields);
        }
    }
}
