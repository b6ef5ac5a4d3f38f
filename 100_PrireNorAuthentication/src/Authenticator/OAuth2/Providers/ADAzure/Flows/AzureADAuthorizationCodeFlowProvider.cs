/*
 * Signs users in through Azure AD's authorization code flow, acting as both the authenticator and
 * the OAuth2 client for that flow. GetAccessTokenFromAuthorizationServer trades the code for
 * tokens at the configured token URL and fills the server-side token from the response. It then
 * reads the ID token payload to map the Azure identity onto a local user and checks the nonce.
 * authenticate later finds that stored token by its access token, extends its expiry, resolves and
 * vets the local user, and opens a session through the session validation method registered for
 * OAuth2. logOff invalidates the session and removes the stored token, and audit entries are
 * written for login failures, logins and logoffs.
 */
#region ========================================= IMPORT NAMESPACES ==============================================

using System;
using System.Web;
using PrireNor.Authentication.SessionValidationMethod;
using PrireNor.Authentication.Util;
using PrireNor.Defs;
using PrireNor.Defs.Authentication;
using PrireNor.Defs.Authentication.OAuth2;
using Prirenor.Injection.Attributes;
using PrireNor.OAuth2;
using PrireNor.OAuth2.Exceptions;
using PrireNor.OAuth2.Model;
using PrireNor.OAuth2.OpenId;
using PrireNor.OAuth2.Responses;
using Prirenor.DA.Exceptions;
using Prirenor.Interfaces.AuthLog;
using PrireNor.Log;
using Prirenor.MD.Services.Forms;
using Newtonsoft.Json.Linq;
using System.Net.Http.Formatting;
using System.Diagnostics;
using Prirenor.Trace.Audit.Logs.Model.Enums;
using PrireNor.Authentication.Extensions;
using PrireNor.Authentication.Options;
using EventSubType = Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType;

#endregion

namespace PrireNor.Authentication.Authenticator.OAuth2.Providers.ADAzure.Flows
{
    /// <summary>
    /// Authenticator for Microsoft Azure AD using the authorization code flow.
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.Singleton)]
    public class AzureADAuthorizationCodeFlowProvider : BaseOAuth2Authenticator, IAuthenticator, IOAuth2ClientProvider
    {
        /// <summary>
        /// Store of server-side OAuth2 tokens and registered applications: authenticate reads and
        /// updates tokens here, logOff removes them, and the code exchange looks up the SSO
        /// application here.
        /// </summary>
        private readonly IOAuth2AuthorizationServer _oauth2AuthorizationServer;
        /// <summary>
        /// Helpers that read access tokens from the request, call the token endpoint and copy its
        /// response onto a server token.
        /// </summary>
        private readonly IOAuth2Tools _tools;
        private readonly IAuthenticationUtilities _authUtil;
        /// <summary>
        /// Resolves the session validation method by authentication type; the
        /// SessionValidationMethod property asks it on every read instead of caching the result.
        /// </summary>
        private readonly IAuthenticatorSessionValidationMethodResolver _sessionValidationMethodFactory;
        private readonly IOptionsManager _optionsManager;
        /// <summary>
        /// Decodes the ID token returned by Azure AD into a JObject whose "payload" entry holds the
        /// claims.
        /// </summary>
        private readonly IJWTTool _jwtTool;

        /// <summary>
        /// Trace logger built in the constructor for BEGIN/END and error traces; it is separate
        /// from the audit entries written through AddToAuthenticationLog.
        /// </summary>
        private readonly IAuthenticationLogger _authenticationLogger;
        /// <summary>
        /// Active domain of a multiple-authenticator setup; it names the SSO application used in
        /// the code exchange and is compared against the user's domain in authenticate.
        /// </summary>
        protected string _activeDomain;

        public EAuthenticationType AuthenticationType { get { return EAuthenticationType.OAuth2; } }

        public EAuthenticationSubType AuthenticationSubType { get { return EAuthenticationSubType.ADAzureOAuth2; } }

        /// <summary>
        /// Resolved on each access, so authenticate, logOff, ValidateRequest and
        /// CurrentDomainAndUsername all work with the instance registered for the OAuth2 type.
        /// </summary>
        public ISessionValidationMethod SessionValidationMethod { get { return this._sessionValidationMethodFactory.GetInstance(this.AuthenticationType); } }

        /// <summary>
        /// Settings of the currently active grant flow, taken from the base class; the timeout,
        /// cookie type, error-detail flag and the audit logging switch all read from it.
        /// </summary>
        public IOAuth2Properties OAuth2Properties { get { return this.OAuth2GrantSettings.ActiveFlow.Properties; } }

        public bool ShowDetailedAuthenticationErrorMessages { get { return this.OAuth2Properties.ShowDetailedAuthenticationErrorMessages; } }

        public int SessionTimeoutInMinutes { get { return this.OAuth2Properties.SessionTimeoutInMinutes; } }

        /// <summary>
        /// Forms authentication plays no part in this flow, so the cookie name handed to the
        /// session validation method is null.
        /// </summary>
        public bool IsFormsAuthenticationEnabled { get { return false; } }

        public string FormsAuthenticationCookieName { get { return null; } }

        public string FormsAuthenticationCookieDomain { get { return null; } }

        public string FormsAuthenticationRedirectLoginPage { get { return null; } }

        public string ActiveDomain { get { return _activeDomain; } }

        public CookieType CookieType { get { return this.OAuth2Properties.CookieType; } }

        public AzureADAuthorizationCodeFlowProvider(
            IOAuth2AuthorizationServer oauth2AuthorizationServer,
            IOAuth2Tools tools,
            IAuthenticatorSessionValidationMethodResolver sessionValidationMethodFactory,
            IAuthenticationUtilities authUtil,
            IOptionsManager optionsManager,
            IJWTTool jwtTool) : base(optionsManager)
        {
            this._oauth2AuthorizationServer = oauth2AuthorizationServer;
            this._tools = tools;
            this._sessionValidationMethodFactory = sessionValidationMethodFactory;
            this._authUtil = authUtil;
            this._jwtTool = jwtTool;
            this._optionsManager = optionsManager;
            // Built here rather than injected, and bound to the Authentication trace category.
            _authenticationLogger = new AuthenticationLogger(optionsManager, global::Prirenor.Trace.PrireNorTraces.Authentication);
        }

        #region IAuthenticator methods

        /// <summary>
        /// Writes one entry to the shared authentication log, but only when LogAuthenticationEvents
        /// is set in the active flow's properties.
        /// </summary>
        public void AddToAuthenticationLog(int idUser, string domain, string username, string sIpAddress, AuthenticationLogEventType authEventLogtype, AuthenticationLogEventSubType authEventLogSubtype, bool forceLog = false)
        {
            if (this.OAuth2Properties.LogAuthenticationEvents)
            {
                try
                {
                    // The logger is fetched by log type and cast to CAuthenticationLog; its fields
                    // are set and then committed as a single entry.
                    CAuthenticationLog logger = (CAuthenticationLog)CLogManager.getInstance().getLogger(PrireNor.Defs.LogType.AUTHENTICATION_LOG);

                    logger.IdUser = idUser;
                    logger.Domain = domain;
                    logger.UserName = username;
                    logger.IpAddress = sIpAddress;
                    logger.IdAuthEventType = authEventLogtype;
                    logger.IdAuthEventSubType = authEventLogSubtype;
                    logger.commit();
                }
                catch (ProviderException ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Completes a login for a request that carries an access token stored earlier by
        /// GetAccessTokenFromAuthorizationServer. When no stored token matches, the response comes
        /// back with Authenticate at its default and only a FAILED trace is written. After a match,
        /// a rejected user raises an exception instead of returning.
        /// </summary>
        public AuthenticatorResponse authenticate(CredentialsFromUser parameters, HttpContext httpContext, ref string errorMessage)
        {
            _authenticationLogger.TraceInfo("BEGIN: AzureADAuthorizationCodeFlowProvider->authenticate: " + parameters.Domain + "\\" + parameters.UserName);

            AuthenticatorResponse response = new AuthenticatorResponse();
            OAuth2ServerToken oauth2Token = _oauth2AuthorizationServer.GetOAuth2ServerTokenByAccessToken(parameters.AccessToken);

            // A token without an Id means the access token was not found in the store.
            if (oauth2Token.Id.HasValue)
            {
                var username = string.Empty;
                var domain = string.Empty;
                // Sliding expiry: each matched lookup moves expiry to now plus the session
                // timeout, so a 20-minute timeout at 10:00 UTC gives 10:20 UTC. This is saved
                // before the user is checked.
                oauth2Token.AccessTokenExpirationTimeUTC = DateTime.UtcNow.AddMinutes(this.OAuth2Properties.SessionTimeoutInMinutes);
                _oauth2AuthorizationServer.UpdateOAuth2Token(oauth2Token);
                // Identity comes from an existing session first, then from the token, then from
                // the caller's parameters; see SetDomainAndUsername.
                SetDomainAndUsername(parameters, httpContext, oauth2Token, out domain, out username);

                _authUtil.TryGetUserForAuthentication(domain, username, out Organization.CUser user);

                // A user whose domain does not belong to the active domain of a
                // multiple-authenticator setup is rejected before the other checks run.
                if (_authUtil.TheUserNotBelongToMultipleAuthenticatorDomain(user, _activeDomain))
                {
                    throw new TheUserNotBelongToMultipleAuthenticatorDomain(_activeDomain, user.Domain, user.UserName, ref errorMessage);
                }

                if (user == null)
                {
                    // There is no local user id here, so the audit entry records the identity
                    // stored on the token.
                    this.AddToAuthenticationLog(new AuditLogInfo(oauth2Token.UserDomain, oauth2Token.UserName, parameters.HostIp, EventSubType.Authentication.OnFailedLoginUserNotFound), AuthenticationLogEventType.OnFailedLogin, AuthenticationLogEventSubType.UserNotFound, false);
                    _authenticationLogger.TraceError("AzureADAuthorizationCodeFlowProvider->authenticate, UserNotFoundException: The user " + parameters.Domain + "\\" + parameters.UserName + " does not exists in Prirenor. IP:" + parameters.HostIp);
                    throw new UserNotFoundException(oauth2Token.UserDomain, oauth2Token.UserName, ref errorMessage);
                }

                // Parameters are overwritten with the local user's own domain and name, so the
                // session opened below and the later traces use those values.
                parameters.Domain = user.Domain;
                parameters.UserName = user.UserName;

                if (!user.Enabled)
                {
                    this.AddToAuthenticationLog(new AuditLogInfo(user.Id, parameters.Domain, parameters.UserName, parameters.HostIp, EventSubType.Authentication.OnFailedLoginUserNotEnabled), AuthenticationLogEventType.OnFailedLogin, AuthenticationLogEventSubType.UserNotEnabled, false);
                    _authenticationLogger.TraceError("AzureADAuthorizationCodeFlowProvider->authenticate, UserNotEnabledException: The user " + parameters.Domain + "\\" + parameters.UserName + " is not enabled in Prirenor. IP:" + parameters.HostIp);
                    throw new UserNotEnabledException(parameters.Domain, parameters.UserName, ref errorMessage);
                }

                // The session is opened only once the user is found and enabled, using the active
                // flow's timeout and cookie type.
                SessionValidationMethod.AuthenticateRequest(parameters, OAuth2Properties.SessionTimeoutInMinutes, OAuth2Properties.CookieType, httpContext, FormsAuthenticationCookieName);

                response.Authenticate = true;
                response.Domain = user.Domain;
                response.UserName = user.UserName;

                this.AddToAuthenticationLog(new AuditLogInfo(user.Id, user.Domain, user.UserName, parameters.HostIp, EventSubType.Authentication.Login), AuthenticationLogEventType.OnLogin, AuthenticationLogEventSubType.None, false);
                // This trace uses the identity resolved by SetDomainAndUsername, not the names
                // copied onto parameters.
                _authenticationLogger.TraceInfo("AzureADAuthorizationCodeFlowProvider->authenticate: SUCCESS. " + domain + "\\" + username + ", IP:" + parameters.HostIp + ".");
            }
            else
            {
                _authenticationLogger.TraceInfo("AzureADAuthorizationCodeFlowProvider->authenticate: FAILED. " + parameters.Domain + "\\" + parameters.UserName + ", IP:" + parameters.HostIp + ".");
            }
            _authenticationLogger.TraceInfo("END: AzureADAuthorizationCodeFlowProvider->authenticate: " + parameters.Domain + "\\" + parameters.UserName + ", IP:" + parameters.HostIp + ".");
            return response;
        }

        /// <summary>
        /// Not supported in this authenticator
        /// </summary>
        /// <param name="domain"></param>
        /// <param name="username"></param>
        /// <param name="hostIp"></param>
        /// <param name="sOldPassword"></param>
        /// <param name="sNewPassword"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool changePassword(string domain, string username, string hostIp, string sOldPassword, string sNewPassword, ref string errorMessage)
        {
            return false;
        }

        /// <summary>
        /// Not supported in this authenticator method
        /// </summary>
        /// <param name="domain"></param>
        /// <param name="username"></param>
        /// <param name="hostIp"></param>
        /// <param name="sOldPassword"></param>
        /// <param name="sNewPassword"></param>
        /// <param name="sSecretQuestion"></param>
        /// <param name="sSecretAnswer"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool changePassword(string domain, string username, string hostIp, string sOldPassword, string sNewPassword, string sSecretQuestion, string sSecretAnswer, ref string errorMessage)
        {
            return false;
        }

        /// <summary>
        /// Ends a session and deletes the stored OAuth2 token. The access token is searched for in
        /// order: the Authorization header, then the request via GetAccessToken, then the session
        /// id held in the current principal.
        /// </summary>
        public LogOutResponse logOff(CredentialsFromUser parameters, string sourceLogout, HttpContext httpContext)
        {
            LogOutResponse response = new LogOutResponse();

            _authenticationLogger.TraceInfo("BEGIN: AzureADAuthorizationCodeFlowProvider->logOff: " + parameters.Domain + "\\" + parameters.UserName + ", IP:" + parameters.HostIp + ".");
            string accessToken = _tools.GetAccessTokenFromAuthorizationHeader(httpContext.Request);
            if (string.IsNullOrEmpty(accessToken))
            {
                accessToken = _tools.GetAccessToken(httpContext);
            }

            if (string.IsNullOrEmpty(accessToken))
            {
                accessToken = AuthenticationTools.GetUserSessionIdFromPrincipal(SessionValidationMethod.GetPrincipalByUserIdentity(parameters.UserIdentity, this.FormsAuthenticationCookieName));
            }

            // The session is invalidated before the token is removed, so it ends even when no
            // stored token matches.
            this.SessionValidationMethod.InvalidateSession(sourceLogout, httpContext, this.FormsAuthenticationCookieName);
            _authenticationLogger.TraceInfo("logOff: AzureADAuthorizationCodeFlowProvider: " + parameters.Domain + "\\" + parameters.UserName + ", IP:" + parameters.HostIp + ".");
            
            OAuth2ServerToken oauth2Token = _oauth2AuthorizationServer.RemoveOAuth2TokenByAccessToken(accessToken);
            // Only a removed token fills the response with Logout, the assertion id and the access
            // token to invalidate, and only then is a logoff audited.
            if (oauth2Token.Id.HasValue)
            {
                response.Logout = true;
                response.AssertionId = oauth2Token.AssertionId;
                response.InvalidateAccessToken = oauth2Token.AccessToken;
                // Parameters take the token's identity so the END trace shows who was logged off.
                parameters.Domain = oauth2Token.UserDomain;
                parameters.UserName = oauth2Token.UserName;

                this.AddToAuthenticationLog(new AuditLogInfo(oauth2Token.UserDomain, oauth2Token.UserName, parameters.HostIp, EventSubType.Authentication.Logoff), AuthenticationLogEventType.OnLogOff, AuthenticationLogEventSubType.None, false);
            }
            _authenticationLogger.TraceInfo("END: AzureADAuthorizationCodeFlowProvider->logOff: " + parameters.Domain + "\\" + parameters.UserName + ", IP:" + parameters.HostIp + ", AssertionId:" + oauth2Token.AssertionId);

            return response;
        }

        public SessionValidationMethodResponse ValidateRequest(HttpContext httpContext)
        {
            // Forwards to the session validation method with the active timeout and cookie type,
            // and with forms authentication off.
            return SessionValidationMethod.ValidateRequest(OAuth2Properties.SessionTimeoutInMinutes, OAuth2Properties.CookieType, httpContext, FormsAuthenticationCookieName, IsFormsAuthenticationEnabled);
        }

        public string CurrentDomainAndUsername(HttpContext httpContext)
        {
            return SessionValidationMethod.CurrentDomainAndUsername(httpContext, FormsAuthenticationCookieName);
        }

        #endregion IAuthenticator methods

        #region IOAuth2ClientProvider methods

        /// <summary>
        /// Get an access token from the OAuth2 server using PrireNor settings.
        /// </summary>
        /// <param name="code"></param>
        /// <param name="oauth2Token"></param>
        /// <param name="oauth2ClientConfiguration"></param>
        /// <returns></returns>
        public OAuth2ServerToken GetAccessTokenFromAuthorizationServer(string code, OAuth2ServerToken oauth2Token, OAuth2ClientConfiguration oauth2ClientConfiguration, HttpContext httpContext)
        {
            _authenticationLogger.TraceInfo("BEGIN: AzureADAuthorizationCodeFlowProvider->GetAccessTokenFromAuthorizationServer. " + HttpContextExtension.CurrentDomainAndUsername(httpContext));
            // The client credentials come from the SSO application registered under a name derived
            // from the active domain. The token URL comes from the Azure AD properties of the
            // given client configuration.
            OAuth2ServerApp configOAuth2ServerApp = _oauth2AuthorizationServer.GetApplicationByName(OAuth2Constants.SSO_AUTHENTICATION_APPLICATION_NAME(_activeDomain));
            // The client configuration's properties are read as ADAzureOAuth2Properties, which
            // carry the token endpoint.
            ADAzureOAuth2Properties ADAzureOAuth2Properties = oauth2ClientConfiguration.OAuth2Properties as ADAzureOAuth2Properties;
            AccessTokenResponse accessTokenResponse = _tools.RequestAccessToken(tokenUrl: ADAzureOAuth2Properties.TokenUrl, application: configOAuth2ServerApp, code: code);
            // The raw response is kept on the token before the error check, so it is attached even
            // when it reports an error.
            oauth2Token.OriginalAccessTokenResponse = accessTokenResponse;

            if (accessTokenResponse.HasError)
            {
                _authenticationLogger.TraceError("AzureADAuthorizationCodeFlowProvider->GetAccessTokenFromAuthorizationServer, OAuth2GenericException:" + accessTokenResponse.Error.ErrorDescription + ". " + HttpContextExtension.CurrentDomainAndUsername(httpContext));
                throw new OAuth2GenericException(accessTokenResponse.Error);
            }
            // Copy access token response values to the oauth2 credentials
            oauth2Token = _tools.PopulateOAuth2TokenFromResponse(oauth2Token, accessTokenResponse);

            // Claims are read only when the populated token has an Id; otherwise the token is
            // returned as populated, with no user mapping and no scope.
            if (oauth2Token.Id.HasValue)
            {
                // The decoded object must be non-empty and contain a "payload" entry for any claim
                // to be read.
                JObject idTokenObject = _jwtTool.decode(accessTokenResponse.IdToken);
                if (idTokenObject.Count > 0 && idTokenObject.TryGetValue("payload", out JToken payload))
                {
                    var user = _authUtil.GetUserForAuthentication(extractDomainFromUsername((string)payload["upn"]), GetUsernameFromPayload(payload));
                    if (user != null)
                    {
                        // When no local user matches, UserName and UserDomain keep whatever
                        // PopulateOAuth2TokenFromResponse set, and an empty UserName fails just
                        // below.
                        oauth2Token.UserName = user.UserName;
                        oauth2Token.UserDomain = user.Domain;
                    }                    

                    // Scope is taken from the registered application, not from the token response.
                    oauth2Token.Scope = configOAuth2ServerApp.AllowedScope;

                    // An empty user name after mapping means no usable identity was found, which
                    // is reported as OAuth2UpnNotFoundException.
                    if (string.IsNullOrEmpty(oauth2Token.UserName))
                    {
                        _authenticationLogger.TraceError("AzureADAuthorizationCodeFlowProvider->GetAccessTokenFromAuthorizationServer, OAuth2UpnNotFoundException. " + HttpContextExtension.CurrentDomainAndUsername(httpContext));
                        throw new OAuth2UpnNotFoundException();
                    }
                    // Added to be backwards compatible
                    if (!string.IsNullOrEmpty(oauth2Token.Nonce) && !oauth2Token.Nonce.Equals((string)payload["nonce"]))
                    {
                        // Reached when the token holds a nonce that differs from the ID token's
                        // nonce claim; a token without a nonce skips this comparison.
                        _authenticationLogger.TraceError("AzureADAuthorizationCodeFlowProvider->GetAccessTokenFromAuthorizationServer, OAuth2NonceInvalidException." + HttpContextExtension.CurrentDomainAndUsername(httpContext));
                        throw new OAuth2NonceInvalidException();
                    }                    
                }
            }

            _authenticationLogger.TraceInfo(string.Format("END: AzureADAuthorizationCodeFlowProvider->GetAccessTokenFromAuthorizationServer. UserName:{0}, Domain:{1}, Scope:{2}.",
                oauth2Token.UserName,
                oauth2Token.UserDomain,
                oauth2Token.Scope));
            
            return oauth2Token;
        }

        /// <summary>
        /// Method not implemented
        /// </summary>
        /// <param name="code"></param>
        /// <param name="hostIp"></param>
        /// <param name="httpContext"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public AuthenticatorResponse AuthenticateWithMFA(string code, string hostIp, HttpContext httpContext, ref string errorMessage)
        {
            return new AuthenticatorResponse
            {
                Authenticate = false,
                CredentialsSuccess = false,
                IsMultiFactorAuthenticationEnabled = false,
            };
        }

        #endregion IOAuth2ClientProvider methods

        #region private methods
        /// <summary>
        /// Takes the first non-empty claim among upn, email and unique_name; later claims are not
        /// tried, even if extraction from that first one yields empty. A value that passes the
        /// email format check is returned whole. Otherwise extractUsername strips the domain, so
        /// "CORP\jdoe" becomes "jdoe".
        /// </summary>
        private string GetUsernameFromPayload(JToken payload)
        {
            string username = string.Empty;
            var fields = new string[3] { (string)payload["upn"], (string)payload["email"], (string)payload["unique_name"] };
            foreach (string field in fields)
            {
                if (!string.IsNullOrEmpty(field))
                {
                    if (_authUtil.IsEmailValidFormat(field))
                    {
                        username = field;
                        break;
                    }
                    else
                    {
                        username = extractUsername(field);
                        break;
                    };
                }
            }
            return username;
        }
        /// <summary>
        /// Returns the part after @, or the part before \, but only when the value splits into
        /// exactly two pieces; otherwise it returns empty, so "a@b@c" gives empty. The @ test runs
        /// first, so a value with both separators follows the @ rule.
        /// </summary>
        private string extractDomainFromUsername(string username)
        {
            var extractedDomain = string.Empty;
            if (!string.IsNullOrEmpty(username))
            {
				if (username.Contains("@"))
				{
					var usernameValues = username.Split('@');
					extractedDomain = usernameValues.Length == 2 ? usernameValues[1] : string.Empty;
				}
				else if (username.Contains("\\"))
				{
					var usernameValues = username.Split('\\');
					extractedDomain = usernameValues.Length == 2 ? usernameValues[0] : string.Empty;
				}
			}
            return extractedDomain;
        }
        /// <summary>
        /// Counterpart of extractDomainFromUsername returning the other half: the part before @ or
        /// after \, under the same two-piece rule. A bare name with neither separator gives empty.
        /// </summary>
        private string extractUsername(string field)
        {
            var extractedUsername = string.Empty;
            if (!string.IsNullOrEmpty(field))
            {
				if (field.Contains("@"))
				{
					var usernameValues = field.Split('@');
					extractedUsername = usernameValues.Length == 2 ? usernameValues[0] : string.Empty;
				}
				else if (field.Contains("\\"))
				{
					var usernameValues = field.Split('\\');
					extractedUsername = usernameValues.Length == 2 ? usernameValues[1] : string.Empty;
				}
			}
            return extractedUsername;
        }
        /// <summary>
        /// Priority: the identity of an existing session, split by the authentication utilities;
        /// then the token's stored domain and name, but only when both are set; then the caller's
        /// parameters. A token with only one of the two set falls through to the parameters.
        /// </summary>
        private void SetDomainAndUsername(CredentialsFromUser parameters, HttpContext httpContext, OAuth2ServerToken oauth2Token, out string domain, out string username)
        {
            var currentDomainAndUsername = SessionValidationMethod.CurrentDomainAndUsername(httpContext, this.FormsAuthenticationCookieName);
            if (!string.IsNullOrEmpty(currentDomainAndUsername))
            {
                domain = _authUtil.ExtractDomain(currentDomainAndUsername);
                username = _authUtil.ExtractUsername(currentDomainAndUsername);
            }
            else
            {
                if (!string.IsNullOrEmpty(oauth2Token.UserDomain) && !string.IsNullOrEmpty(oauth2Token.UserName))
                {
                    domain = oauth2Token.UserDomain;
                    username = oauth2Token.UserName;
                }
                else
                {
                    domain = parameters.Domain;
                    username = parameters.UserName;
                }
            }
        }
        #endregion
    }
}
