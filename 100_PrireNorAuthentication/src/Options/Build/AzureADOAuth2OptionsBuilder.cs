/*
 * Turns an authentication method read from metadata into Azure AD OAuth2 grant options. For each
 * configured flow it reads named properties through the injected builder utility and fills in
 * defaults. It fixes the response type to authorization code, turns refresh tokens on, and may
 * rewrite the post-logout redirect in the logout URL. The result is kept in a field, so a later
 * call with a null or non-matching method returns the earlier result. Callers get the Azure
 * settings from BuildOAuth2Options; BuildOptions only hands back the _options field.
 */
using System;
using PrireNor.Defs.Authentication;
using Prirenor.Metadata.Authentication;
using Prirenor.Metadata.Security.Authentication;
using PrireNor.Authentication.Util;
using Prirenor.Metadata.Interfaces;
using PrireNor.Defs.Authentication.OAuth2;
using PrireNor.Authentication.Options.Build.OAuth2;
using PrireNor.OAuth2.Model;
using System.Linq;
using System.Collections.Generic;

namespace PrireNor.Authentication.Options.Build
{
    /// <summary>
    /// The name "azuread" exposed through MethodName is what a caller such as
    /// OptionsManager.GetMethodOptions passes to GetCatalogMethod to find this builder's entry in
    /// the authentication settings.
    /// </summary>
    internal class AzureADOAuth2OptionsBuilder : IAuthenticationOptionsBuilder
    {
        private const string BuilderName = "azuread";


        private readonly IAuthenticationUtilities _authenticationUtilities;

        private IAuthenticationOptions _options;
        /// <summary>
        /// Holds the last result of BuildOAuth2Options. It is replaced only when an
        /// AuthenticationObjectMethod is passed; otherwise the previous value is returned, which is
        /// null before the first such call.
        /// </summary>
        private IOAuth2Options _oauth2Options;

        private readonly IMetadataManager _metadataManager;
        private readonly IOAuth2OptionsBuilderUtil _util;


        /// <summary>
        /// Names of the flow properties read in BuildOAuth2Options; each is passed to the builder
        /// utility together with the flow's property list.
        /// </summary>
        private const string ClientId = "clientId";
        private const string ClientSecret = "clientSecret";
        private const string RedirectUri = "redirectUri";
        private const string OAuth2AuthorizationEndpoint = "oauth2AuthorizationEndpoint";
        private const string OAuth2TokenEndpoint = "oauth2TokenEndpoint";
        private const string LogoutEndpoint = "logoutEndpoint";
        private const string SessionTimeoutInMinutes = "sessionTimeoutInMinutes";
        private const string LogAuthenticationEvents = "logAuthenticationEvents";
        private const string CookieTypeLiteral = "cookieType";
        private const string ShowDetailedAuthenticationErrorMessages = "showDetailedAuthenticationErrorMessages";
        private const string RedirectToLogoffPageAfterLogoffProcess = "redirectToLogoffPageAfterLogoffProcess";
        private const string PrirenorServerUrl = "prirenorServerUrl";

        public AzureADOAuth2OptionsBuilder(
            IAuthenticationUtilities authenticationUtilities,
            IMetadataManager metadataManager,
            IOAuth2OptionsBuilderUtil util)
        {
            this._authenticationUtilities = authenticationUtilities;
            _authenticationUtilities = authenticationUtilities;
            _metadataManager = metadataManager;
            _util = util;
        }
        
        /// <summary>
        /// Method's name that will be supported by this builder
        /// </summary>
        public string MethodName => BuilderName;

        /// <summary>
        /// Authentication options built by this builder
        /// </summary>
        public IAuthenticationOptions Options => _options;

        /// <summary>
        /// Build the options for the given method
        /// </summary>
        /// <param name="method">Authentication method to build format</param>
        /// <returns>Authentication options built by the builder</returns>
        public IAuthenticationOptions BuildOptions(IAuthenticationMethod method)
        {
            return _options;
        }

        /// <summary>
        /// Build the OAuth2 options for the given method
        /// </summary>
        /// <param name="method">Authentication method to build format</param>
        /// <returns>OAuth2 options built by the builder</returns>
        public IOAuth2Options BuildOAuth2Options(IAuthenticationMethod method)
        {
            // A null method, or any other method type, skips building and returns the previously
            // stored _oauth2Options.
            if (method != null && method is AuthenticationObjectMethod)
            {
                var authenticationMethod = method as AuthenticationObjectMethod;

                // If OAuth2Options is null, this options object still replaces the stored result,
                // with ActiveFlowName, Flows and Type left unset here.
                OAuth2GrantOptions options = new OAuth2GrantOptions();

                if (authenticationMethod.OAuth2Options != null)
                {
                    List<OAuth2FlowOptions> flows = new List<OAuth2FlowOptions>();

                    // Each metadata flow produces one OAuth2FlowOptions, in the same order, with
                    // its name and display name copied unchanged.
                    foreach (Prirenor.Metadata.Authentication.OAuth2.Flow flow in authenticationMethod.OAuth2Options.Flows)
                    {

                        var properties = new ADAzureOAuth2Properties();
                        // Client id and secret go through dedicated util getters rather than the
                        // generic GetPropertyValue.
                        properties.ClientId = _util.GetClientIdValue(flow.Properties, ClientId);
                        properties.ClientSecret = _util.GetClientSecretValue(flow.Properties, ClientSecret);
                        properties.RedirectUri = _util.GetPropertyValue<string>(flow.Properties, RedirectUri);
                        properties.TokenUrl = _util.GetPropertyValue<string>(flow.Properties, OAuth2TokenEndpoint);
                        properties.AuthorizationUrl = _util.GetPropertyValue<string>(flow.Properties, OAuth2AuthorizationEndpoint);
                        properties.LogoutUrl = _util.GetPropertyValue<string>(flow.Properties, LogoutEndpoint);

                        // Refresh tokens are switched on for every flow, whatever its properties
                        // say.
                        properties.IsRefreshTokenEnable = true;
                        // Defaults used when a property is absent: 20 minutes session, event
                        // logging on, Prirenor cookie type, detailed errors off, logoff redirect
                        // off.
                        properties.SessionTimeoutInMinutes = _util.GetPropertyValue<int>(flow.Properties, SessionTimeoutInMinutes, 20);
                        // Existence is checked first because this GetPropertyValue call passes no
                        // default. An absent property yields true; a present one is read as a
                        // bool.
                        properties.LogAuthenticationEvents = flow.Properties.Exists(i => i.Name == LogAuthenticationEvents) ? _util.GetPropertyValue<bool>(flow.Properties, LogAuthenticationEvents) : true;
                        // Unknown cookie-type numbers fall back to CookieType.Session.
                        properties.CookieType = AuthenticationTools.ParseEnum<CookieType>(_util.GetPropertyValue<int>(flow.Properties, CookieTypeLiteral, (int)CookieType.Session), CookieType.Session);
                        properties.ShowDetailedAuthenticationErrorMessages = _util.GetPropertyValue<bool>(flow.Properties, ShowDetailedAuthenticationErrorMessages, false);
                        properties.RedirectToLogoffPageAfterLogoffProcess = _util.GetPropertyValue<bool>(flow.Properties, RedirectToLogoffPageAfterLogoffProcess, false);
                        // The default is passed as an argument, so GetDefaultUrl runs for every
                        // flow, even when the property exists. It reads the RedirectUri assigned
                        // above, so that assignment must come first.
                        properties.PrirenorServerUrl = _util.GetPropertyValue<string>(flow.Properties, PrirenorServerUrl, GetDefaultUrl(properties));
                        properties.ResponseType = OAuth2ResponseType.CODE;

                        // LogoutUrl can be null if it is not configured; it is then left as is.
                        // The redirect value replaces only the first query value; for
                        // example post_logout_redirect_uri=x&a=1 keeps &a=1.
                        if (properties.RedirectToLogoffPageAfterLogoffProcess && properties.LogoutUrl != null && properties.LogoutUrl.Contains("post_logout_redirect_uri"))
                        {
                            var pattern = @"post_logout_redirect_uri=[^&]*";
                            // The whole properties object, with every value above already set, is
                            // passed to build the redirect value.
                            var replacement = "post_logout_redirect_uri=" + _authenticationUtilities.GetOAuth2AzureRedirectUrl(properties);
                            // The Contains check above is case-sensitive, but the regex ignores
                            // case. Once the lowercase name appears, every occurrence in the URL
                            // is replaced in any casing, and each is written back with the
                            // lowercase name.
                            properties.LogoutUrl = System.Text.RegularExpressions.Regex.Replace(properties.LogoutUrl, pattern, replacement, System.Text.RegularExpressions.RegexOptions.IgnoreCase, System.Text.RegularExpressions.Regex.InfiniteMatchTimeout);
                        }

                        var optionsFlow = new OAuth2FlowOptions();
                        optionsFlow.DisplayName = flow.DisplayName;
                        optionsFlow.Name = flow.Name;
                        optionsFlow.Properties = properties;


                        flows.Add(optionsFlow);
                    }

                    // The active flow name is copied as configured and is not checked against the
                    // names of the flows built above.
                    options.ActiveFlowName = authenticationMethod.OAuth2Options.ActiveFlow;
                    options.Flows = flows;
                    options.Type = Prirenor.MD.Services.Forms.EAuthenticationSubType.ADAzureOAuth2;
                }

                _oauth2Options = options;
            }

            return _oauth2Options;
        }

        /// <summary>
        /// Derives the fallback server URL from the flow's redirect URI via GetFullApplicationUrl.
        /// A null, relative or malformed RedirectUri makes new Uri throw. Any exception is
        /// swallowed, and the fixed literal URL below is returned instead.
        /// </summary>
        private string GetDefaultUrl(ADAzureOAuth2Properties properties)
        {
            try
            {
                return AuthenticationTools.GetFullApplicationUrl(new Uri(properties.RedirectUri));
            }
            catch { }

            return "https://www.myserver.example";
        }
    }
}
