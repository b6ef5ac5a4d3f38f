/*
 * Fills in the sites metadata OAuth2ServerApp in the same way as the sites images loader, with its
 * own setting names: client id and secret are always assigned, taken from settings or generated,
 * and the lifetime and lifetime type are applied only when the settings allow.
 */
using System.Security.Policy;
using Prirenor.Metadata.Authentication.OAuth2;
using Prirenor.Settings;
using PrireNor.OAuth2.Model;

namespace PrireNor.OAuth2.DA.Provisioning
{
    public class SitesMetadataWebConfigLoader : IWebConfigLoader
    {
        private readonly IOAuth2Tools _tools;

        /// <summary>
        /// Initializes a new instance of the <see cref="SitesMetadataWebConfigLoader"/> class.
        /// </summary>
        /// <param name="tools">The tools.</param>
        public SitesMetadataWebConfigLoader(IOAuth2Tools tools)
        {
            _tools = tools;
        }

        public OAuth2ServerApp Supply(OAuth2ServerApp application)
        {
            string lifetimeTokenInMinutes = CSettingsFactory.Settings["SitesMetadataTokenLifetimeInMinutes"];
            // When SitesMetadataOAuth2ClientId is null, every call to Supply asks
            // _tools.GenerateToken again rather than reusing an earlier value.
            string sitesMetadataOAuth2ClientId = CSettingsFactory.Settings["SitesMetadataOAuth2ClientId"] != null
                                                     ? CSettingsFactory.Settings["SitesMetadataOAuth2ClientId"]
                                                     : _tools.GenerateToken();
            // The secret has its own null check, so one of the pair may come from settings while
            // the other is generated.
            string sitesMetadataOAuth2ClientSecret = CSettingsFactory.Settings["SitesMetadataOAuth2ClientSecret"] != null
                                                         ? CSettingsFactory.Settings["SitesMetadataOAuth2ClientSecret"]
                                                         : _tools.GenerateToken();
            string tokenLifetimesType = CSettingsFactory.Settings["SitesMetadataTokenLifetimeType"];

            application.ClientId = sitesMetadataOAuth2ClientId;
            application.ClientSecret = sitesMetadataOAuth2ClientSecret;

            int tokenLifetime = 0;

            // A non-numeric or missing lifetime leaves AccessTokenLifetimeInMinutes as it was.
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
