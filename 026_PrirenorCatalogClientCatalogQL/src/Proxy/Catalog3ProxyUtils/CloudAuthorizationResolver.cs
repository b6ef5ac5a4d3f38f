/*
 * Recovers from an authorization failure reported by the cloud catalog client by having a handler
 * obtain a new token, then copying the settings manager's refreshed access token into the failing
 * configuration. Studio clients use the injected exception wrapper, and all other client types use
 * the handler found through the global service locator. The boolean result tells the caller
 * whether the token was replaced.
 */
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Interfaces;
using Prirenor.Cloud.Catalog.Client;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.Injection.Attributes;

namespace Prirenor.Catalog.Client.CatalogQL.Proxy.Catalog3ProxyUtils
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class CloudAuthorizationResolver : ICloudAuthorizationResolver
    {
        private readonly ICatalogQLRestProxyExceptionWrapper _studioExceptionHandler;
        private readonly ICatalogQLSettingsManager _catalogQLSettingsManager;

        public CloudAuthorizationResolver(ICatalogQLRestProxyExceptionWrapper studioExceptionHandler, ICatalogQLSettingsManager catalogQLSettingsManager)
        {
            _studioExceptionHandler = studioExceptionHandler;
            _catalogQLSettingsManager = catalogQLSettingsManager;
        }

        public bool HandleAuthorizationIssue(CatalogClientConfiguration configuration)
        {
            // A blank parameter set is passed by reference; nothing the handler writes into it is
            // read afterwards.
            var parameters = new RequestParameters();

            bool handled = false;

            if (_catalogQLSettingsManager.CatalogClientType == CatalogClientType.Studio)
            {
                handled = _studioExceptionHandler.HandleUnauthorizedException(ref parameters);
            }
            else
            {
                handled = ServiceLocator.GlobalLazyComponentForLegacyCode<ICatalogQLRestProxyExceptionHandler>.Service.HandleUnauthorizedException(ref parameters);
            }

            if (handled)
            {
                // Relies on the handler having updated TokenInformation on the shared settings
                // manager. Only the access token is copied, not its type.
                configuration.AuthorizationToken = _catalogQLSettingsManager.TokenInformation.AccessToken;
            }
            return handled;
        }
    }
}
