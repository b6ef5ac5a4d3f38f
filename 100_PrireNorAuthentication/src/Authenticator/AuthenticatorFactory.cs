/*
 * Maps each authentication type to the authenticator class that handles it and lets the base
 * factory, built with the dependency injector, turn a requested type into an instance. The
 * interface methods hand every call straight to the base class, so which class is built depends
 * only on the table in Types.
 */
namespace PrireNor.Authentication.Authenticator
{
    using System;
    using System.Collections.Generic;
    using Prirenor.Injection;
    using Prirenor.Injection.Attributes;
    using Prirenor.Injection.Factories;
    using static Prirenor.Injection.Factories.Bind;
    using Prirenor.MD.Services.Forms;
    using Multiple;

    /// <summary>
    /// The attribute gives this default implementation a transient lifetime scope.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class AuthenticatorFactory : FactoryBase<EAuthenticationType, IAuthenticator>, IAuthenticatorFactory
    {
        /// <summary>
        /// The injector is only passed to the base class; this class keeps no state of its own.
        /// </summary>
        public AuthenticatorFactory(IDependencyInjector injector) : base(injector)
        {
        }

        protected override Dictionary<EAuthenticationType, TypeBinding<IAuthenticator>> Types
        {
            get
            {
                // Every read of Types builds a fresh dictionary of ten bindings, so a change made
                // to one returned copy is not seen by later reads.
                return new Dictionary<EAuthenticationType, TypeBinding<IAuthenticator>>
                {
                    {
                        EAuthenticationType.Windows, To<WindowsAuthenticator>()
                    },
                    {
                        EAuthenticationType.PrireNor, To<PrireNorAuthenticator>()
                    },
                    {
                        EAuthenticationType.Custom, To<CustomAuthenticator>()
                    },
                    {
                        EAuthenticationType.LDAPAuthentication, To<LdapAuthenticator>()
                    },
                    {
                        EAuthenticationType.Mixed, To<MixedAuthenticator>()
                    },
                    {
                        EAuthenticationType.FederateAuthentication, To<FederateAuthenticator>()
                    },
                    {
                        EAuthenticationType.OAuth2, To<OAuth2ClientAuthenticator>()
                    },
                    {
                        EAuthenticationType.HttpBasic, To<HttpBasicAuthenticator>()
                    },
                    {
                        EAuthenticationType.OAuth2Server, To<OAuth2ServerAuthenticator>()
                    },
                    {
                        EAuthenticationType.Multiple, To<MultipleAuthenticator>()
                    }
                };
            }
        }

        /// <summary>
        /// These explicit implementations are reached only through an IFactory reference, and each
        /// one forwards to the matching base method.
        /// </summary>
        IAuthenticator IFactory<EAuthenticationType, IAuthenticator>.GetInstance(EAuthenticationType key)
        {
            return base.GetInstance(key);
        }

        bool IFactory<EAuthenticationType, IAuthenticator>.TryGetInstance(EAuthenticationType key, out IAuthenticator instance)
        {
            return base.TryGetInstance(key, out instance);
        }

        Dictionary<EAuthenticationType, IAuthenticator> IFactory<EAuthenticationType, IAuthenticator>.GetAllInstances()
        {
            return base.GetAllInstances();
        }

        /// <summary>
        /// The assisted field functions are passed through unchanged, so how they are used rests
        /// with the base factory.
        /// </summary>
        IAuthenticator IFactory<EAuthenticationType, IAuthenticator>.GetInstance(EAuthenticationType key, Func<object, object>[] assistedFields)
        {
            return base.GetInstance(key, assistedFields);
        }
    }
}
