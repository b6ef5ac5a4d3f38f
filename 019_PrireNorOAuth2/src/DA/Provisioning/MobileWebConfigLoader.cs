/*
 * Overlays mobile settings onto an OAuth2ServerApp, setting access token lifetime, server URL and
 * token lifetime type only when each setting is present, and returns the same instance it was
 * given.
 */
using Prirenor.Metadata.Authentication.OAuth2;
using Prirenor.Settings;
using PrireNor.OAuth2.Model;

namespace PrireNor.OAuth2.DA.Provisioning
{
    public class MobileWebConfigLoader : IWebConfigLoader
    {
        public OAuth2ServerApp Supply(OAuth2ServerApp application)
        {
            string lifetimeTokenInMinutes = CSettingsFactory.Settings["MobileTokenLifetimeInMinutes"];
            string serverUrl = CSettingsFactory.Settings["MobilePrirenorServerUrl"];
            string _tokenLifetimesType = CSettingsFactory.Settings["MobileTokenLifetimeType"];

            int tokenLifetime = 0;
            // Parsing fails on null, empty or non-numeric text such as "1h", leaving
            // AccessTokenLifetimeInMinutes untouched.
            if (int.TryParse(lifetimeTokenInMinutes, out tokenLifetime))
            {
                application.AccessTokenLifetimeInMinutes = tokenLifetime;
            }

            if (!string.IsNullOrEmpty(serverUrl))
            {
                application.PrirenorServerUrl = serverUrl;
            }

            // An empty type setting keeps the current TokenLifetimeType.
            if (!string.IsNullOrEmpty(_tokenLifetimesType))
            {
                application.TokenLifetimeType = TokenLifetimeTypeParser.ToType(_tokenLifetimesType);
            }

            return application;
        }
    }
}
