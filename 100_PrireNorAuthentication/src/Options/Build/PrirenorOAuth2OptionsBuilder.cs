using System;
using System.Collections.Generic;
using System.Text;
using PrireNor.Authentication.Util;
using PrireNor.Defs.Authentication;
using PrireNor.Defs.Authentication.OAuth2;
using PrireNor.OAuth2.Model;
using Prirenor.Metadata.Authentication;
using Prirenor.Metadata.Security.Authentication;
using Prirenor.Metadata.Interfaces;
using PrireNor.Authentication.Options.Build.OAuth2;

namespace PrireNor.Authentication.Options.Build
{
    /// <summary>
    /// Builds OAuth2 options for sign-in through the platform's own identity server. Each flow's
    /// identity server base URL is expanded into fixed token, authorize, profile and logout
    /// endpoints.
    /// </summary>
    internal class PrirenorOAuth2OptionsBuilder : IAuthenticationOptionsBuilder
    {
        /// <summary>
        /// The authentication options name
        /// </summary>
        private const string BuilderName = "prirenor";

        /// <summary>
        /// The authentication utilities reference
        /// </summary>
        private readonly IAuthenticationUtilities _authenticationUtilities;

        /// <summary>
        /// The authentication options instance
        /// </summary>
        private IAuthenticationOptions _options;

        /// <summary>
        /// The oauth2 authentication options instance
        /// </summary>
        private IOAuth2Options _oauth2Options;

        /// <summary>
        /// Metadata manager instance
        /// </summary>
        private readonly IMetadataManager _metadataManager;

        /// <summary>
        /// OAuth2 options builder utilities
        /// </summary>
        private readonly IOAuth2OptionsBuilderUtil _util;

        /// <summary>
        /// The client id literal
        /// </summary>
        private const string ClientId = "clientId";

        /// <summary>
        /// The client secret literal
        /// </summary>
        private const string ClientSecret = "clientSecret";

        /// <summary>
        /// The redirect uri literal
        /// </summary>
        private const string RedirectUri = "redirectUri";

        /// <summary>
        /// The server url literal
        /// </summary>
        private const string PrirenorIdentityProviderServerUrl = "prirenorIdpServerUrl";

        /// <summary>
        /// The Enable Cookie for Refresh Token
        /// </summary>
        private const string EnableRefreshToken = "enableRefreshToken";

        /// <summary>
        /// The use OpenId Connect
        /// </summary>
        private const string UseOpenIdConnect = "useOpenIdConnect";

        /// <summary>
        /// The SignIn OAuth2 SSO Cookie Setting literal
        /// </summary>
        private const string EnableSingleSignOnCookie = "enableSingleSignOnCookie";

        /// <summary>
        /// The authentication OAuth2 Session literal
        /// </summary>
        private const string SessionTimeoutInMinutes = "sessionTimeoutInMinutes";

        /// <summary>
        /// The authentication logAuthenticationEvents literal
        /// </summary>
        private const string LogAuthenticationEvents = "logAuthenticationEvents";

        /// <summary>
        /// The authentication CookieTypeLiteral literal
        /// </summary>
        private const string CookieTypeLiteral = "cookieType";

        /// <summary>
        /// The authentication show detailed error messages
        /// </summary>
        private const string ShowDetailedAuthenticationErrorMessages = "showDetailedAuthenticationErrorMessages";

        /// <summary>
        /// The redirect to logoff page
        /// </summary>
        private const string RedirectToLogoffPageAfterLogoffProcess = "redirectToLogoffPageAfterLogoffProcess";

        /// <summary>
        /// THe server url literal
        /// </summary>
        private const string PrirenorServerUrl = "prirenorServerUrl";

        /// <summary>
        /// Initializes a new instance of the <see cref="PrirenorOAuth2OptionsBuilder" /> class.
        /// </summary>
        /// <param name="authenticationUtilities">Authentication utilities reference</param>
        /// <param name="metadataManager">Metadata manager instance</param>
        /// <param name="util">OAuth2 options builder utilities instance.</param>
        public PrirenorOAuth2OptionsBuilder(
            IAuthenticationUtilities authenticationUtilities,
            IMetadataManager metadataManager,
            IOAuth2OptionsBuilderUtil util)
        {
            _authenticationUtilities = authenticationUtilities;
            _authenticationUtilities = authenticationUtilities;
            _metadataManager = metadataManager;
            _util = util;
        }

        /// <summary>
        /// Method Name associated to the PrirenorOAuth2OptionsBuilder
        /// </summary>
        public string MethodName => BuilderName;

        /// <summary>
        /// Get method options
        /// </summary>
        public IAuthenticationOptions Options => _options;

        /// <summary>
        /// Build authentication options from metadata
        /// </summary>
        /// <param name="method">Authentication method reference</param>
        /// <returns>The parsed authentication options</returns>
        public IAuthenticationOptions BuildOptions(IAuthenticationMethod method)
        {
            return _options;
        }

        /// <inheritdoc/>
        public IOAuth2Options BuildOAuth2Options(IAuthenticationMethod method)
        {
            // Any other method type leaves the field untouched, so the options from the previous
            // call are returned, or null if none were built yet.
            if ((method != null) && (method is AuthenticationObjectMethod))
            {
                var methodDef = method as AuthenticationObjectMethod;

                var prirenorOAuth2OptionsGrant = new OAuth2GrantOptions();

                // With no OAuth2 section the grant is still stored below, but with no flows, no
                // active flow name and no type.
                if (methodDef.OAuth2Options != null)
                {
                    var oauth2FlowsDefinitions = new List<OAuth2FlowOptions>();
                    foreach (var flow in methodDef.OAuth2Options.Flows)
                    {
                        var prirenorOAuth2Properties = new PrirenorOAuth2Properties();
                        prirenorOAuth2Properties.ClientId = _util.GetClientIdValue(flow.Properties, ClientId);
                        prirenorOAuth2Properties.ClientSecret = _util.GetClientSecretValue(flow.Properties, ClientSecret);
                        // RedirectUri must be read before PrirenorServerUrl, because GetDefaultUrl
                        // derives the fallback server URL from it.
                        prirenorOAuth2Properties.RedirectUri = _util.GetPropertyValue<string>(flow.Properties, RedirectUri);

                        prirenorOAuth2Properties.IsRefreshTokenEnable = _util.GetPropertyValue<bool>(flow.Properties, EnableRefreshToken);
                        prirenorOAuth2Properties.IsSingleSignOnCookieEnable = _util.GetPropertyValue<bool>(flow.Properties, EnableSingleSignOnCookie);
                        // Always true here. Any "useOpenIdConnect" value in the stored properties
                        // is not read.
                        prirenorOAuth2Properties.UseOpenIdConnect = true;
                        // Defaults apply when the property is absent: 20 minutes, event logging
                        // on, detailed errors off, no logoff redirect.
                        prirenorOAuth2Properties.SessionTimeoutInMinutes = _util.GetPropertyValue(flow.Properties, SessionTimeoutInMinutes, 20);
                        prirenorOAuth2Properties.LogAuthenticationEvents = flow.Properties.Exists(i => i.Name == LogAuthenticationEvents) ? _util.GetPropertyValue<bool>(flow.Properties, LogAuthenticationEvents) : true;
                        // The stored value is an integer, defaulting to 1. ParseEnum falls back to
                        // CookieType.Session when the value does not map to the enum.
                        prirenorOAuth2Properties.CookieType = AuthenticationTools.ParseEnum(_util.GetPropertyValue(flow.Properties, CookieTypeLiteral, 1), CookieType.Session);
                        prirenorOAuth2Properties.ShowDetailedAuthenticationErrorMessages = _util.GetPropertyValue(flow.Properties, ShowDetailedAuthenticationErrorMessages, false);
                        prirenorOAuth2Properties.RedirectToLogoffPageAfterLogoffProcess = _util.GetPropertyValue(flow.Properties, RedirectToLogoffPageAfterLogoffProcess, false);
                        // The fallback is worked out on every flow, even when the property is set,
                        // because it is passed as an argument.
                        prirenorOAuth2Properties.PrirenorServerUrl = _util.GetPropertyValue(flow.Properties, PrirenorServerUrl, GetDefaultUrl(prirenorOAuth2Properties));

                        prirenorOAuth2Properties.PrirenorIdentityProviderServerUrl = _util.GetPropertyValue<string>(flow.Properties, PrirenorIdentityProviderServerUrl);

                        if (!prirenorOAuth2Properties.PrirenorIdentityProviderServerUrl.EndsWith("/"))
                        {
                            prirenorOAuth2Properties.PrirenorIdentityProviderServerUrl = prirenorOAuth2Properties.PrirenorIdentityProviderServerUrl + "/";
                        }

                        // OAuth2 PrirenorDI uses a different endpoints than the standard OAuth2 definition
                        prirenorOAuth2Properties.TokenUrl = JoinUrl(prirenorOAuth2Properties.PrirenorIdentityProviderServerUrl, "oauth2/server/token");
                        prirenorOAuth2Properties.AuthorizationUrl = JoinUrl(prirenorOAuth2Properties.PrirenorIdentityProviderServerUrl, "oauth2/server/authorize");
                        prirenorOAuth2Properties.UserProfileUrl = JoinUrl(prirenorOAuth2Properties.PrirenorIdentityProviderServerUrl, "api/Authentication/OAuth2/Profile");
                        // This logout URL ends with an empty post_logout_redirect_uri. It is
                        // replaced below when a logoff page redirect is configured.
                        prirenorOAuth2Properties.LogoutUrl = JoinUrl(prirenorOAuth2Properties.PrirenorIdentityProviderServerUrl, "logout.html?invalidateAccessToken=token&post_logout_redirect_uri=");

                        // Add responseType
                        prirenorOAuth2Properties.ResponseType = OAuth2ResponseType.CODE;
                        if (prirenorOAuth2Properties.RedirectToLogoffPageAfterLogoffProcess)
                        {
                            // The whole properties object is passed, so it must already hold the
                            // server URLs read above. The redirect URL is appended as it comes
                            // back, with no extra encoding here.
                            prirenorOAuth2Properties.LogoutUrl = JoinUrl(prirenorOAuth2Properties.PrirenorIdentityProviderServerUrl, "logout.html?invalidateAccessToken=token&post_logout_redirect_uri=" + _authenticationUtilities.GetOAuth2PrirenorRedirectUrl(prirenorOAuth2Properties));
                        }

                        var oauth2FlowDefinition = new OAuth2FlowOptions();
                        oauth2FlowDefinition.DisplayName = flow.DisplayName;
                        oauth2FlowDefinition.Name = flow.Name;
                        oauth2FlowDefinition.Properties = prirenorOAuth2Properties;

                        oauth2FlowsDefinitions.Add(oauth2FlowDefinition);
                    }
                    // ActiveFlowName is copied as stored and is not checked against the names of
                    // the built flows.
                    prirenorOAuth2OptionsGrant.ActiveFlowName = methodDef.OAuth2Options.ActiveFlow;
                    prirenorOAuth2OptionsGrant.Flows = oauth2FlowsDefinitions;
                    prirenorOAuth2OptionsGrant.Type = Prirenor.MD.Services.Forms.EAuthenticationSubType.PrirenorOAuth2;
                }

                // Stored in the field so that later calls with a non-matching method return this
                // result.
                _oauth2Options = prirenorOAuth2OptionsGrant;
            }

            return _oauth2Options;
        }

        /// <summary>
        /// Creates a default URL based on the properties
        /// </summary>
        /// <param name="properties">OAuth2 properties</param>
        /// <returns>A default url</returns>
        private string GetDefaultUrl(PrirenorOAuth2Properties properties)
        {
            try
            {
                // Derives the application URL from the redirect URI. The Uri constructor throws on
                // a null or relative value, and that is caught.
                return AuthenticationTools.GetFullApplicationUrl(new Uri(properties.RedirectUri));
            }
            catch { }
            
            // Returned when RedirectUri is missing or cannot be parsed as an absolute URI.
            return "https://www.app-portal.example"; // will not be possible for http requests
        }

        /// <summary>
        /// Joins two urls
        /// </summary>
        /// <param name="part1">First url</param>
        /// <param name="part2">Second url</param>
        /// <returns>A joined url [part1] + [part2]</returns>
        private string JoinUrl(string part1, string part2)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(part1);
            if (!part1.EndsWith("/"))
            {
                builder.Append("/");
            }
            builder.Append(part2);
            return builder.ToString();
        }
    }
}
