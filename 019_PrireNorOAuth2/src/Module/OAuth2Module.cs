/*
 * Wires the OAuth2 services into the IoC container. A fixed set of interface-to-class pairs is
 * registered as singletons: error responses, app and token data access, tools, cache, JWT and
 * authorization-code data access. The executing assembly is then scanned for further default
 * implementations. Every service registered here is one instance shared by all callers for the
 * life of the container.
 */
using System.Reflection;
using PrireNor.OAuth2.Cache;
using PrireNor.OAuth2.DA;
using PrireNor.OAuth2.Errors;
using PrireNor.OAuth2.Model;
using PrireNor.OAuth2.OpenId;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Registration;

namespace PrireNor.OAuth2.Module
{

    /// <summary>
    /// Representes the IoC module that allows to register the OAuth2 module domain services.
    /// </summary>
    public class OAuth2Module : IModule
    {
        /// <summary>
        /// Method that required to configure the IOC container.
        /// </summary>
        /// <param name="binder"></param>
        public void Configure(IBinder binder)
        {
            // Holds the namespaces of this module and of IAuthorizationGrantFactory, which are
            // passed to the assembly scan at the end of Configure.
            string[] referenceAssemblies = { typeof(OAuth2Module).Namespace, typeof(IAuthorizationGrantFactory).Namespace };
            binder.RegisterType<IOAuth2ErrorResponse, OAuth2ErrorResponse>(LifetimeScopeType.Singleton);
            binder.RegisterType<IOAuth2ServerAppDataAccess, OAuth2ServerAppDataAccess>(LifetimeScopeType.Singleton);
            binder.RegisterType<IOAuth2ServerTokenDataAccess, OAuth2ServerTokenDataAccess>(LifetimeScopeType.Singleton);
            binder.RegisterType<IOAuth2Tools, OAuth2Tools>(LifetimeScopeType.Singleton);

            //temporal PRIRENOR cache storage
            binder.RegisterType<ICacheOAuth2Control, CacheOAuth2Control>(LifetimeScopeType.Singleton);
            binder.RegisterType<IJWTTool, JWTTool>(LifetimeScopeType.Singleton);
            binder.RegisterType<IOAuth2AuthorizationCodeDataAccess, OAuth2AuthorizationCodeDataAccess>(LifetimeScopeType.Singleton);

            //Register the modules classes from reference assemblies 
            binder.RegisterDefaultInterfaceImplementations(Assembly.GetExecutingAssembly(), referenceAssemblies);
        }

    }
}
