/*
 * Overlays settings onto a native application read from the catalog. The client secret, redirect
 * URI, token lifetime and lifetime type each replace the stored value only when their setting is
 * present, and the same instance is returned.
 */
using PrireNor.OAuth2.Model;
using Prirenor.Metadata.Authentication.OAuth2;
using Prirenor.Settings;

namespace PrireNor.OAuth2.DA.Provisioning
{
    public class PrirenorOAuth2ClientLibraryWebConfigLoader : IWebConfigLoader
    {
        public OAuth2ServerApp Supply(OAuth2ServerApp application)
        {
            string clientSecret = CSettingsFactory.Settings["PrirenorOAuth2ClientLibraryClientSecret"];
            string redirectUri = CSettingsFactory.Settings["PrirenorOAuth2ClientLibraryRedirectUri"];
            string tokenLifetime = CSettingsFactory.Settings["MCTokenLifetimeInMinutes"];
            string tokenLifetimeType = CSettingsFactory.Settings["MCTokenLifetimeType"];

            if (!string.IsNullOrEmpty(clientSecret))
            {
                application.ClientSecret = clientSecret;
            }

            if (!string.IsNullOrEmpty(redirectUri))
            {
                application.RedirectUri = redirectUri;
            }

            // A lifetime that does not parse as an integer, such as empty or "30m", keeps the
            // stored lifetime, while "30" sets 30 minutes.
            int lifetime = 0;
            if (int.TryParse(tokenLifetime, out lifetime))
            {
                application.AccessTokenLifetimeInMinutes = lifetime;
            }

            if (!string.IsNullOrEmpty(tokenLifetimeType))
            {
                application.TokenLifetimeType = TokenLifetimeTypeParser.ToType(tokenLifetimeType);
            }

            return application;
        }
    }
}
