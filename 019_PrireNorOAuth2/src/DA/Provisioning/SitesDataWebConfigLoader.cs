/*
 * Overlays sites data settings onto an OAuth2ServerApp: redirect URI, access token lifetime,
 * server URL and token lifetime type are read by name from settings and written only when present
 * or parseable. The application passed in is changed in place and also returned, so the caller
 * sees the same object either way.
 */
using Prirenor.Metadata.Authentication.OAuth2;
using Prirenor.Settings;
using PrireNor.OAuth2.Model;

namespace PrireNor.OAuth2.DA.Provisioning
{
    public class SitesDataWebConfigLoader : IWebConfigLoader
    {
        private readonly IOAuth2Tools _tools;

        /// <summary>
        /// Initializes a new instance of the <see cref="SitesDataWebConfigLoader"/> class.
        /// </summary>
        /// <param name="tools">The tools.</param>
        public SitesDataWebConfigLoader(IOAuth2Tools tools)
        {
            _tools = tools;
        }

        public OAuth2ServerApp Supply(OAuth2ServerApp application)
        {
            string lifetimeTokenInMinutes = CSettingsFactory.Settings["SitesDataTokenLifetimeInMinutes"];
            string redirect = CSettingsFactory.Settings["SitesDataOAuth2RedirectUri"];
            string serverUrl = CSettingsFactory.Settings["SitesDataPrirenorServerUrl"];
            string tokenLifetimesType = CSettingsFactory.Settings["SitesDataTokenLifetimeType"];

            // A null or empty redirect keeps whatever RedirectUri the application already had.
            if (!string.IsNullOrEmpty(redirect))
            {
                application.RedirectUri = redirect;
            }

            int tokenLifetime = 0;

            // For example "120" gives 120 minutes, while "two hours" fails parsing and keeps the
            // existing lifetime.
            if (int.TryParse(lifetimeTokenInMinutes, out tokenLifetime))
            {
                application.AccessTokenLifetimeInMinutes = tokenLifetime;
            }

            if (!string.IsNullOrEmpty(serverUrl))
            {
                application.PrirenorServerUrl = serverUrl;
            }

            if (!string.IsNullOrEmpty(tokenLifetimesType))
            {
                application.TokenLifetimeType = TokenLifetimeTypeParser.ToType(tokenLifetimesType);
            }

            return application;
        }
    }
}
