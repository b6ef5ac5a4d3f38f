/*
 * Fills in the sites images OAuth2ServerApp: client id and client secret come from settings or,
 * when a setting is null, from _tools.GenerateToken, and are assigned on every call, while access
 * token lifetime and token lifetime type are set only when present or parseable. The same instance
 * is returned.
 */
using System.Security.Policy;
using Prirenor.Metadata.Authentication.OAuth2;
using Prirenor.Settings;
using PrireNor.OAuth2.Model;

namespace PrireNor.OAuth2.DA.Provisioning
{
    public class SitesImagesWebConfigLoader : IWebConfigLoader
    {
        private readonly IOAuth2Tools _tools;

        /// <summary>
        /// Initializes a new instance of the <see cref="SitesImagesWebConfigLoader"/> class.
        /// </summary>
        /// <param name="tools">The tools.</param>
        public SitesImagesWebConfigLoader(IOAuth2Tools tools)
        {
            _tools = tools;
        }

        public OAuth2ServerApp Supply(OAuth2ServerApp application)
        {
            string lifetimeTokenInMinutes = CSettingsFactory.Settings["SitesImagesTokenLifetimeInMinutes"];
            // Only a null setting triggers generation; an empty string is kept and assigned as the
            // client id. When the setting exists the indexer is read twice.
            string sitesImagesOAuth2ClientId = CSettingsFactory.Settings["SitesImagesOAuth2ClientId"] != null
                                                   ? CSettingsFactory.Settings["SitesImagesOAuth2ClientId"]
                                                   : _tools.GenerateToken();
            string sitesImagesOAuth2ClientSecret = CSettingsFactory.Settings["SitesImagesOAuth2ClientSecret"] != null
                                                       ? CSettingsFactory.Settings["SitesImagesOAuth2ClientSecret"]
                                                       : _tools.GenerateToken();
            string tokenLifetimesType = CSettingsFactory.Settings["SitesImagesTokenLifetimeType"];

            // Unlike the other fields, these two are overwritten on every call, so any id or
            // secret already on the application is replaced.
            application.ClientId = sitesImagesOAuth2ClientId;
            application.ClientSecret = sitesImagesOAuth2ClientSecret;

            int tokenLifetime = 0;

            if (int.TryParse(lifetimeTokenInMinutes, out tokenLifetime))
            {
                application.AccessTokenLifetimeInMinutes = tokenLifetime;
            }

            if (!string.IsNullOrEmpty(tokenLifetimesType))
            {
                application.TokenLifetimeType = TokenLifetimeTypeParser.ToType(tokenLifetimesType);
            }

            return application;
        }
    }
}
