/*
 * Holds the Azure AD OAuth2 settings for one configuration and turns them into a flat JObject.
 * getAuthenticatorSubType always reports ADAzureOAuth2, whatever the other values are. ToJson
 * always writes the boolean flags and the cookie type. It writes each string setting only when
 * that string is neither null nor empty, so a reader of the JSON must treat a missing key as
 * unset.
 */
namespace PrireNor.Defs.Authentication.OAuth2
{
    using Prirenor.MD.Services.Forms;
    using Newtonsoft.Json.Linq;
    using System;

    public class ADAzureOAuth2Properties : IOAuth2Properties
    {
        public string ClientId { get; set; }

        public string ClientSecret { get; set; }

        public string RedirectUri { get; set; }

        public string TokenUrl { get; set; }

        public string AuthorizationUrl { get; set; }

        public string LogoutUrl { get; set; }

        public bool IsRefreshTokenEnable { get; set; }

        /// <summary>
        /// Gets the authentication sub type
        /// </summary>
        public EAuthenticationSubType getAuthenticatorSubType { get { return EAuthenticationSubType.ADAzureOAuth2; } }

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
            // Booleans go out as the strings "true" or "false", not as JSON booleans, because
            // bool.ToString yields "True" or "False" and ToLower folds the case.
            json.Add("isRefreshTokenEnable", IsRefreshTokenEnable.ToString().ToLower());
            // The enum member name is lower-cased; an undefined enum value would come out as its
            // number in text.
            json.Add("cookieType", this.CookieType.ToString().ToLower());
            json.Add("redirectToLogoffPageAfterLogoffProcess", RedirectToLogoffPageAfterLogoffProcess.ToString().ToLower());
            // An empty ClientId and a null one are treated alike here: both leave the key out of
            // the JSON.
            if (!String.IsNullOrEmpty(ClientId))
            {
                json.Add("clientId", ClientId);
            }
            if (!String.IsNullOrEmpty(ClientSecret))
            {
                json.Add("clientSecret", ClientSecret);
            }
            if (!String.IsNullOrEmpty(RedirectUri))
            {
                json.Add("redirectUri", RedirectUri);
            }
            if (!String.IsNullOrEmpty(TokenUrl))
            {
                json.Add("tokenUrl", TokenUrl);
            }
            if (!String.IsNullOrEmpty(AuthorizationUrl))
            {
                json.Add("authorizationUrl", AuthorizationUrl);
            }
            if (!String.IsNullOrEmpty(LogoutUrl))
            {
                json.Add("logoutUrl", LogoutUrl);
            }
            json.Add("showDetailedAuthenticationErrorMessages", ShowDetailedAuthenticationErrorMessages.ToString().ToLower());
            if (!String.IsNullOrEmpty(PrirenorServerUrl))
            {
                json.Add("prirenorServerUrl", PrirenorServerUrl);
            }
            if (!String.IsNullOrEmpty(ResponseType))
            {
                json.Add("responseType", ResponseType);
            }
            // SessionTimeoutInMinutes and LogAuthenticationEvents are never written to this
            // object.
            return json;
        }
    }
}
