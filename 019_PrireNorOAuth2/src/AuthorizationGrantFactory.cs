/*
 * Maps each grant type string to the IAuthorizationGrant class that handles it, for FactoryBase to
 * use with the injector given to the constructor. The attribute asks for one instance per lifetime
 * scope.
 */
using Prirenor.Injection.Attributes;
using System.Collections.Generic;
using System.Web;

namespace PrireNor.OAuth2
{
    using PrireNor.OAuth2.Model;
    using Prirenor.Injection;
    using Prirenor.Injection.Factories;
    using static Prirenor.Injection.Factories.Bind;

    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class AuthorizationGrantFactory : FactoryBase<string, IAuthorizationGrant>, IAuthorizationGrantFactory
    {
        public AuthorizationGrantFactory(IDependencyInjector injector) : base(injector)
        {
        }

        protected override Dictionary<string, TypeBinding<IAuthorizationGrant>> Types
        {
            get
            {
                // A new dictionary is built on each read. ANY has no entry; it appears only as an
                // application setting in the grant classes.
                return new Dictionary<string, TypeBinding<IAuthorizationGrant>>
                {
                    { AuthorizationGrantType.CLIENT_CREDENTIALS_GRANT,To<ClientCredentialsGrant>() },
                    { AuthorizationGrantType.REFRESH_TOKEN_GRANT, To<RefreshTokenGrant>() },
                    { AuthorizationGrantType.AUTHORIZATION_CODE_GRANT, To<AuthorizationCodeGrant>() },
                    { AuthorizationGrantType.BEARER_TOKEN_GRANT, To<BearerTokenGrant>() },
                };
            }
        }
    }
}
