using Prirenor.MD.Services.Forms;
using Newtonsoft.Json.Linq;
using System;

namespace PrireNor.Defs.Authentication.OAuth2.ADFS4
{
    /// <summary>
    /// A class used to manage OAuth2 configuration options.
    /// </summary>
    public class ADFS4OAuth2Properties : IOAuth2Properties
    {
        public string ClientId { get; set; }

        /// <summary>
        /// Client Secret is needed for token creation
        /// </summary>
        public string ClientSecret { get; set; }

        /// <summary>
        /// Redirect Url is needed for token creation
        /// </summary>
        public string RedirectUri { get; set; }

        /// <summary>
        /// Token Url, used for the authorization code request
        /// </summary>
        public string TokenUrl { get; set; }

        /// <summary>
        /// Authorization Url, used for authenticate the user.
        /// </summary>
        public string AuthorizationUrl { get; set; }

        /// <summary>
        /// User Profile Url, used for obtain user basic profile.
        /// </summary>
        public string UserProfileUrl { get; set; }

        /// <summary>
        /// Logout Url, used for close the IdP SSO session.
        /// </summary>
        public string LogoutUrl { get; set; }

        /// <summary>
        ///  URL of the current authentication server logged in the Prirenor Portal ({portal}/Authentication)
        /// </summary>
        public string PrirenorIdentityProviderServerUrl { get; set; }

        /// <summary>
        /// RefreshToken Enable, for the web sessions.
        /// </summary>
        public bool IsRefreshTokenEnable { get; set; }

        /// <summary>
        /// Use or Not an OepnIDConnect
        /// </summary>
        public bool UseOpenIdConnect { get; set; }

        /// <summary>
        /// The cookie SSO Enable, for the web session (Authentication Cookie).
        /// </summary>
        public bool IsSingleSignOnCookieEnable { get; set; }

        /// <summary>
        /// SessionTimeoutInMinutes
        /// </summary>
        public int SessionTimeoutInMinutes { get; set; }

        /// <summary>
        /// LogAuthenticationEvents
        /// </summary>
        public bool LogAuthenticationEvents { get; set; }



        /// <summary>
        /// CookieType
        /// int prirenor.workportal.authentication.processor/models/enumerations.eCookieType
        /// </summary>
        public CookieType CookieType { get; set; }

        /// <summary>
        /// ShowDetailedAuthenticationErrorMessages
        /// </summary>
        public bool ShowDetailedAuthenticationErrorMessages { get; set; }

        /// <summary>
        /// RedirectToLogoffPageAfterLogoffProcess
        /// </summary>
        public bool RedirectToLogoffPageAfterLogoffProcess { get; set; }

        /// <summary>
        /// In the case of use a Prirenor app to app SSO must has the Prirenor URL
        /// </summary>
        public string PrirenorServerUrl { get; set; }

        /// <summary>
        /// Response type
        /// </summary>
        public string ResponseType { get; set; }

        /// <summary>
        /// Resource ADFS has a specific field for the resource, this case it's the relying trust
        /// </summary>
        public string Resource { get; set; }

        /// <summary>
        /// ResponseMode is an optional param, this case we set only has query as default value.
        /// </summary>
        public string ResponseMode { get; set; }
        

        /// <summary>
        /// Constant sub-type identifying these settings as ADFS4.
        /// </summary>
        public EAuthenticationSubType getAuthenticatorSubType => EAuthenticationSubType.ADFS4;


        /// <summary>
        /// Return a JObject Options
        /// </summary>
        /// <returns></returns>
        public JObject ToJson()
        {
            // Builds the options object for the external provider. ClientSecret is never added,
            // and SessionTimeoutInMinutes and LogAuthenticationEvents are left out as well.
            var options = new JObject();

            // Enabling, is better send lower case strings.
            options.Add("isRefreshTokenEnable", this.IsRefreshTokenEnable.ToString().ToLower());
            // The bool flags are written as the strings "true" or "false", not as JSON booleans,
            // so readers must compare them as text.
            options.Add("useOpenIdConnect", this.UseOpenIdConnect.ToString().ToLower());
            options.Add("isSingleSignOnCookieEnable", this.IsSingleSignOnCookieEnable.ToString().ToLower());
            // Writes the lower-cased enum member name, not its number.
            options.Add("cookieType", this.CookieType.ToString().ToLower());
            options.Add("redirectToLogoffPageAfterLogoffProcess", this.RedirectToLogoffPageAfterLogoffProcess.ToString().ToLower());

            // Empty or null strings are left out, not sent as blank values, so a reader has to
            // treat a missing key as unset.
            if (!string.IsNullOrEmpty(this.ClientId))
            {
                options.Add("clientId", this.ClientId);
            }

            if (!string.IsNullOrEmpty(this.TokenUrl))
            {
                options.Add("tokenUrl", this.TokenUrl);
            }

            if (!string.IsNullOrEmpty(this.RedirectUri))
            {
                options.Add("redirectUri", this.RedirectUri);
            }

            if (!string.IsNullOrEmpty(this.AuthorizationUrl))
            {
                options.Add("authorizationUrl", this.AuthorizationUrl);
            }

            if (!string.IsNullOrEmpty(this.UserProfileUrl))
            {
                options.Add("userProfileUrl", this.UserProfileUrl);
            }

            if (!string.IsNullOrEmpty(this.LogoutUrl))
            {
                options.Add("logoutUrl", this.LogoutUrl);
            }

            if (!string.IsNullOrEmpty(this.PrirenorIdentityProviderServerUrl))
            {
                options.Add("prirenorIdentityProviderServerUrl", this.PrirenorIdentityProviderServerUrl);
            }

            options.Add("showDetailedAuthenticationErrorMessages", this.ShowDetailedAuthenticationErrorMessages.ToString().ToLower());

            if (!string.IsNullOrEmpty(this.Resource))
            {
                options.Add("resource", this.Resource);
            }

            if (!string.IsNullOrEmpty(this.ResponseType))
            {
                options.Add("responseType", this.ResponseType);
            }

            if (!string.IsNullOrEmpty(this.ResponseMode))
            {
                // This is the only key in snake case; every other key is camelCase.
                options.Add("response_mode", this.ResponseMode);
            }

            return options;
        }
    }
}
