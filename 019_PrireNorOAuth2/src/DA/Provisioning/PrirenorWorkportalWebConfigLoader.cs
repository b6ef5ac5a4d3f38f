/*
 * Overlays a native application's token settings: the lifetime always becomes the current session
 * timeout in minutes, and the lifetime type defaults to sliding expiration unless a setting names
 * another.
 */
using PrireNor.Authentication.Service;
using PrireNor.OAuth2.Model;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.Metadata.Authentication.OAuth2;
using Prirenor.Settings;

namespace PrireNor.OAuth2.DA.Provisioning
{
    public class PrirenorWorkportalWebConfigLoader : IWebConfigLoader
    {
        public OAuth2ServerApp Supply(OAuth2ServerApp application)
        {
            string prirenorWorkportalTokenLifetimeType = CSettingsFactory.Settings["PrirenorWorkportalTokenLifetimeType"];

            application.AccessTokenLifetimeInMinutes =
                ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.GetCurrentSessionTimeoutInMinutes();
            // The default is set first, so an empty setting leaves sliding expiration rather than
            // the catalog's value.
            application.TokenLifetimeType = TokenLifetimeType.SlidingExpiration;
            
            if (!string.IsNullOrEmpty(prirenorWorkportalTokenLifetimeType))
            {
                application.TokenLifetimeType = TokenLifetimeTypeParser.ToType(prirenorWorkportalTokenLifetimeType);
            }

            return application;
        }
    }
}
