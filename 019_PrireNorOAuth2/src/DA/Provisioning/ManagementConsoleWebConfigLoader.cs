/*
 * Overlays management console settings onto an OAuth2ServerApp: the redirect URI, access token
 * lifetime and token lifetime type are each taken from settings only when present or parseable, so
 * missing values leave what the application already holds.
 */
using Prirenor.Metadata.Authentication.OAuth2;
using Prirenor.Settings;
using PrireNor.OAuth2.Model;

namespace PrireNor.OAuth2.DA.Provisioning
{
    public class ManagementConsoleWebConfigLoader : IWebConfigLoader
    {
        public OAuth2ServerApp Supply(OAuth2ServerApp application)
        {
            string redirect = CSettingsFactory.Settings["MCOAuth2RedirectUri"];
            string lifetimeTokenInMinutes = CSettingsFactory.Settings["MCTokenLifetimeInMinutes"];
            string _tokenLifetimesType = CSettingsFactory.Settings["MCTokenLifetimeType"];

            if (!string.IsNullOrEmpty(redirect))
            {
                application.RedirectUri = redirect;
            }

            int tokenLifetime = 0;
            // A setting such as "30" gives 30 minutes; null or non-numeric text fails parsing and
            // keeps the existing lifetime.
            if (int.TryParse(lifetimeTokenInMinutes, out tokenLifetime))
            {
                application.AccessTokenLifetimeInMinutes = tokenLifetime;
            }

            if (!string.IsNullOrEmpty(_tokenLifetimesType))
            {
                application.TokenLifetimeType = TokenLifetimeTypeParser.ToType(_tokenLifetimesType);
            }

            return application;
        }
    }
}
