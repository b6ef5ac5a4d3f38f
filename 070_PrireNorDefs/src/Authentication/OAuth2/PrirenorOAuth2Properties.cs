/*
 * Holds the OAuth2 settings for the PrirenorOAuth2 sub type and turns them into a flat JObject.
 * ToJson first writes five keys that are always present: the four boolean flags as lower-case
 * strings and the lower-cased cookie type. It then writes each URL, client value or response type
 * only when it is non-empty, and writes the detailed-error flag after the URLs.
 * SessionTimeoutInMinutes, LogAuthenticationEvents and PrirenorServerUrl are not written at all.
 */
namespace PrireNor.Defs.Authentication.OAuth2
{
    using Prirenor.MD.Services.Forms;
    using Newtonsoft.Json.Linq;
    using System;

    /// <summary>
    /// OAuth2 settings for the PrirenorOAuth2 sub type. Beyond the Azure set, it adds a user
    /// profile URL, an identity provider URL, OpenID Connect and single sign-on cookie flags.
    /// </summary>
    public class PrirenorOAuth2Properties : IOAuth2Properties
    {
        public string ClientId { get; set; }

        public string ClientSecret { get; set; }

        public string RedirectUri { get; set; }

        public string TokenUrl { get; set; }

        public string AuthorizationUrl { get; set; }

        public string UserProfileUrl { get; set; }

        public string LogoutUrl { get; set; }

        public string PrirenorIdentityProviderServerUrl { get; set; }

        public bool IsRefreshTokenEnable { get; set; }

        public bool UseOpenIdConnect { get; set; }

        public bool IsSingleSignOnCookieEnable { get; set; }

        /// <summary>
        /// Gets the authentication sub type
        /// </summary>
        public EAuthenticationSubType getAuthenticatorSubType { get { return EAuthenticationSubType.PrirenorOAuth2; } }

        public int SessionTimeoutInMinutes { get; set; }

        public bool LogAuthenticationEvents { get; set; }

        public CookieType CookieType { get; set; }

        public bool ShowDetailedAuthenticationErrorMessages { get; set; }

        public bool RedirectToLogoffPageAfterLogoffProcess { get; set; }

        public string PrirenorServerUrl { get; set; }

        public string ResponseType { get; set; }

        public JObject ToJson()
        {
            var json = new JObject();
            // For example, UseOpenIdConnect set to true gives "useOpenIdConnect": "true", a JSON
            // string rather than a boolean, since bool.ToString returns "True".
            json.Add("isRefreshTokenEnable", IsRefreshTokenEnable.ToString().ToLower());
            json.Add("useOpenIdConnect", UseOpenIdConnect.ToString().ToLower());
            json.Add("isSingleSignOnCookieEnable", IsSingleSignOnCookieEnable.ToString().ToLower());
            json.Add("cookieType", this.CookieType.ToString().ToLower());
            json.Add("redirectToLogoffPageAfterLogoffProcess", RedirectToLogoffPageAfterLogoffProcess.ToString().ToLower());
            // An empty string is handled like null, so a value of "" never reaches the JSON; the
            // key simply disappears.
            if (!String.IsNullOrEmpty(ClientId))
            {
                json.Add("clientId", ClientId);
            }
            if (!String.IsNullOrEmpty(ClientSecret))
            {
                json.Add("clientSecret", ClientSecret);
            }
            if (!String.IsNullOrEmpty(TokenUrl))
            {
                json.Add("tokenUrl", TokenUrl);
            }
            if (!String.IsNullOrEmpty(RedirectUri))
            {
                json.Add("redirectUri", RedirectUri);
            }
            if (!String.IsNullOrEmpty(AuthorizationUrl))
            {
                json.Add("authorizationUrl", AuthorizationUrl);
            }
            if (!String.IsNullOrEmpty(UserProfileUrl))
            {
                json.Add("userProfileUrl", UserProfileUrl);
            }
            if (!String.IsNullOrEmpty(LogoutUrl))
            {
                json.Add("logoutUrl", LogoutUrl);
            }
            if (!String.IsNullOrEmpty(PrirenorIdentityProviderServerUrl))
            {
                json.Add("prirenorIdentityProviderServerUrl", PrirenorIdentityProviderServerUrl);
            }
            // ShowDetailedAuthenticationErrorMessages is always written. JObject keeps insertion
            // order, so the key order in the output follows the order of these Add calls.
            json.Add("showDetailedAuthenticationErrorMessages", ShowDetailedAuthenticationErrorMessages.ToString().ToLower());
            if (!String.IsNullOrEmpty(ResponseType))
            {
                json.Add("responseType", ResponseType);
            }
            return json;
        }
    }
}
