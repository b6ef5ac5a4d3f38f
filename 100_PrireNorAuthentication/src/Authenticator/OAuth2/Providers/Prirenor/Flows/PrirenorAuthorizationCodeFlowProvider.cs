/*
 * Authenticates requests that carry an access token issued by the internal OAuth2 authorization
 * server. It also turns an external authorization code into such a token.
 * GetAccessTokenFromAuthorizationServer calls the token endpoint, fills the stored token, then
 * resolves the user either from an OpenID Connect ID token or from a user-profile endpoint.
 * authenticate later looks that token up by access token, extends its expiry, checks that the user
 * exists and is enabled, builds the session through the session validation method resolved for the
 * OAuth2 type, and audits the outcome. logOff finds the access token in the header, the request or
 * the session principal, ends the session and removes the token.
 */
using PrireNor.Authentication.Extensions;
using PrireNor.Authentication.Util;
using PrireNor.Defs;
using PrireNor.Defs.Authentication;
using PrireNor.Defs.Authentication.OAuth2;
using PrireNor.Defs.Organization;
using PrireNor.OAuth2;
using PrireNor.OAuth2.Exceptions;
using PrireNor.OAuth2.Model;
using PrireNor.OAuth2.OpenId;
using PrireNor.Organization;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Services.Forms;
using PrireNor.Log;
using Newtonsoft.Json.Linq;
using System;
using System.Web;
using Prirenor.Interfaces.AuthLog;
using Prirenor.Trace;
using Prirenor.DA.Exceptions;
using System.Net.Http;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PrireNor.Authentication.SessionValidationMethod;
using Prirenor.Trace.Audit.Logs.Model.Enums;
using EventSubType = Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType;

namespace PrireNor.Authentication.Authenticator.OAuth2.Providers.Prirenor.Flows
{
    /// <summary>
    /// Registered as a singleton, so one instance serves every request; per-request data travels in
    /// the parameters and HttpContext arguments, while the fields hold only collaborators and
    /// configuration access.
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.Singleton)]
    public class PrirenorAuthorizationCodeFlowProvider : BaseOAuth2Authenticator, IAuthenticator, IOAuth2ClientProvider
    {
        /// <summary>
        /// Collaborators supplied by the constructor and never reassigned afterwards.
        /// </summary>
        private readonly IOAuth2AuthorizationServer _oauth2AuthorizationServer;
        private readonly IOAuth2Tools _tools;
        private readonly IAuthenticationUtilities _authUtil;
        /// <summary>
        /// Consulted on every read of SessionValidationMethod rather than once at construction.
        /// </summary>
        private readonly IAuthenticatorSessionValidationMethodResolver _sessionValidationMethodFactory;
        private readonly IJWTTool _jwtTool;
        private readonly IAuthenticationLogger _authenticationLogger;
        private readonly Options.IOptionsManager _optionsManager;

        public EAuthenticationType AuthenticationType => EAuthenticationType.OAuth2;

        public EAuthenticationSubType AuthenticationSubType => EAuthenticationSubType.PrirenorOAuth2;

        /// <summary>
        /// Resolved afresh on each access, keyed by the OAuth2 authentication type, so every call
        /// site gets whatever instance the resolver returns for that type.
        /// </summary>
        public ISessionValidationMethod SessionValidationMethod => _sessionValidationMethodFactory.GetInstance(AuthenticationType);

        /// <summary>
        /// Comes from the active flow of the grant settings held by the base class. Timeout, cookie
        /// type, logging and error-detail settings are all read through this property.
        /// </summary>
        public IOAuth2Properties OAuth2Properties => OAuth2GrantSettings.ActiveFlow.Properties;

        public bool ShowDetailedAuthenticationErrorMessages => OAuth2Properties.ShowDetailedAuthenticationErrorMessages;

        public int SessionTimeoutInMinutes => OAuth2Properties.SessionTimeoutInMinutes;

        /// <summary>
        /// Forms authentication is off for this provider, so every call to the session validation
        /// method below passes a null cookie name.
        /// </summary>
        public bool IsFormsAuthenticationEnabled => false;

        public string FormsAuthenticationCookieName => null;

        public string FormsAuthenticationCookieDomain => null;

        public string FormsAuthenticationRedirectLoginPage => null;

        /// <summary>
        /// Read here only through ActiveDomain, which feeds the multi-domain user check and the
        /// name of the SSO application used in the code exchange.
        /// </summary>
        protected string _activeDomain;
        public string ActiveDomain { get => _activeDomain; }
        public CookieType CookieType => OAuth2Properties.CookieType;

        public PrirenorAuthorizationCodeFlowProvider(
            IOAuth2AuthorizationServer oauth2AuthorizationServer,
            IOAuth2Tools tools,
            IAuthenticatorSessionValidationMethodResolver sessionValidationMethodFactory,
            IAuthenticationUtilities authUtil,
            Options.IOptionsManager optionsManager,
            IJWTTool jwtTool
            ) : base(optionsManager)
        {
            _oauth2AuthorizationServer = oauth2AuthorizationServer;
            _tools = tools;
            _sessionValidationMethodFactory = sessionValidationMethodFactory;
            _authUtil = authUtil;
            _jwtTool = jwtTool;
            _optionsManager = optionsManager;
            // Built here rather than injected, and bound to the authentication trace category used
            // by the BEGIN/END and error traces.
            _authenticationLogger = new AuthenticationLogger(optionsManager, PrireNorTraces.Authentication);
        }

        /// <summary>
        /// Adds to authentication log.
        /// </summary>
        /// <param name="idUser">The id user.</param>
        /// <param name="domain">Name of the domain.</param>
        /// <param name="username">Name of the user.</param>
        /// <param name="sIpAddress">The s ip address.</param>
        /// <param name="forceLog">if set to <c>true</c> [force log].</param>
        public void AddToAuthenticationLog(int idUser, string domain, string username, string sIpAddress,
            AuthenticationLogEventType authEventLogtype, AuthenticationLogEventSubType authEventLogSubtype,
            bool forceLog = false)
        {
            //Check settings for log that type of authentication
            if (OAuth2Properties.LogAuthenticationEvents)
            {
                // Nothing is written unless the active flow has LogAuthenticationEvents switched
                // on.
                try
                {
                    // Fetches the authentication logger from the log manager and casts it; the
                    // values set below are persisted together by commit.
                    CAuthenticationLog log = (CAuthenticationLog)CLogManager.getInstance().getLogger(LogType.AUTHENTICATION_LOG);
                    log.IdUser = idUser;
                    log.Domain = domain;
                    log.UserName = username;
                    log.IpAddress = sIpAddress;
                    log.IdAuthEventType = authEventLogtype;
                    log.IdAuthEventSubType = authEventLogSubtype;

                    //Add to logger and commit in database
                    log.commit();
                }
                catch (ProviderException e)
                {
                    // Only ProviderException is caught, and it is rethrown; no other exception
                    // type is caught, so those also reach the caller.
                    throw e;
                }
            }
        }

        /// <summary>
        /// Called when the authenticator needs to check a user-password authentication.
        /// </summary>
        /// <param name="parameters">Authentication-oriented parameters, such as IP and identity.</param>
        /// <param name="httpContext">Current http context which includes request and response info.</param>
        public AuthenticatorResponse authenticate(CredentialsFromUser parameters, HttpContext httpContext, ref string errorMessage)
        {
            _authenticationLogger.TraceInfo($"BEGIN: {nameof(PrirenorAuthorizationCodeFlowProvider)}->{nameof(authenticate)}: " +
                                            $"{parameters.Domain}\\{parameters.UserName}, IP:{parameters.HostIp}");

            // Authenticate is set true only at the end of the found-token branch. An access token
            // with no stored match therefore yields this response unchanged rather than an
            // exception.
            AuthenticatorResponse response = new AuthenticatorResponse();

            //Get the access-token from the internal authorization server
            OAuth2ServerToken oauth2Token = _oauth2AuthorizationServer.GetOAuth2ServerTokenByAccessToken(parameters.AccessToken);

            //Validate the flow
            if (oauth2Token.Id != null)
            {
                // Sliding expiry: every successful lookup moves the expiry to now plus the session
                // timeout (a 20-minute timeout at 10:00 UTC gives 10:20 UTC). It is saved before
                // the user checks, so it is extended even when a check below throws.
                oauth2Token.AccessTokenExpirationTimeUTC = DateTime.UtcNow.AddMinutes(OAuth2Properties.SessionTimeoutInMinutes);
                _oauth2AuthorizationServer.UpdateOAuth2Token(oauth2Token);

                // Takes the domain and user from the current session when present, otherwise from
                // the names stored on the token; both may come back null.
                SetDomainAndUsername(parameters, httpContext, oauth2Token, out var domain, out var username);

                //Validate the user on Prirenor
                _authUtil.TryGetUserForAuthentication(domain, username, out var user);

                // Rejects a user who does not belong to this provider's active domain before the
                // existence and enabled checks run.
                if (_authUtil.TheUserNotBelongToMultipleAuthenticatorDomain(user, ActiveDomain))
                {
                    throw new TheUserNotBelongToMultipleAuthenticatorDomain(ActiveDomain, user.Domain, user.UserName, ref errorMessage);
                }

                //User not exists
                if (user == null)
                {
                    // With no user record, the failure audit uses the names resolved from the
                    // session or token; the exception thrown after it ends authentication.
                    this.AddToAuthenticationLog(
                        new AuditLogInfo(
                            domain,
                            username,
                            parameters.HostIp,
                            EventSubType.Authentication.OnFailedLoginUserNotFound),
                        AuthenticationLogEventType.OnFailedLogin,
                        AuthenticationLogEventSubType.UserNotFound);

                    _authenticationLogger.TraceError($"{nameof(PrirenorAuthorizationCodeFlowProvider)}->{nameof(authenticate)}, {nameof(UserNotFoundException)}: " +
                                                    $"The user {parameters.Domain}\\{parameters.UserName} does not exists in Prirenor. IP:{parameters.HostIp}.");

                    throw new UserNotFoundException(domain, username, ref errorMessage);
                }

                //User not enabled
                if (!user.Enabled)
                {
                    // Audits a disabled account with its stored id and names, then traces and
                    // throws, so no session is created.
                    this.AddToAuthenticationLog(
                        new AuditLogInfo(
                            user.Id,
                            user.Domain,
                            user.UserName,
                            parameters.HostIp,
                            EventSubType.Authentication.OnFailedLoginUserNotEnabled),
                        AuthenticationLogEventType.OnFailedLogin,
                        AuthenticationLogEventSubType.UserNotEnabled);
                    _authenticationLogger.TraceError($"{nameof(PrirenorAuthorizationCodeFlowProvider)}->{nameof(authenticate)}, {nameof(UserNotEnabledException)}: " +
                                                    $"The user {parameters.Domain}\\{parameters.UserName} is not enabled in Prirenor. IP:{parameters.HostIp}.");

                    throw new UserNotEnabledException(domain, username, ref errorMessage);
                }

                //Fills user info
                parameters.Domain = user.Domain;
                // Overwrites the caller's names with the stored spelling from the user record,
                // because the session principal is built from parameters on the next call.
                parameters.UserName = user.UserName;

                //Create the Principal on Prirenor
                this.SessionValidationMethod.AuthenticateRequest(parameters, OAuth2Properties.SessionTimeoutInMinutes, OAuth2Properties.CookieType, httpContext, FormsAuthenticationCookieName);

                // The response reports the user record's names, matching those placed in the
                // session.
                response.Authenticate = true;
                response.Domain = user.Domain;
                response.UserName = user.UserName;

                // Success audit uses the None subtypes, and it runs only after the session has
                // been created.
                this.AddToAuthenticationLog(
                    new AuditLogInfo(
                        user.Id,
                        user.Domain,
                        user.UserName,
                        parameters.HostIp,
                        EventSubType.Authentication.None),
                    AuthenticationLogEventType.OnLogin,
                    AuthenticationLogEventSubType.None);
            }

            _authenticationLogger.TraceInfo($"END: {nameof(PrirenorAuthorizationCodeFlowProvider)}->{nameof(authenticate)}: " +
                                            $"{parameters.Domain}\\{parameters.UserName}, IP:{parameters.HostIp}.");

            return response;
        }

        /// <summary>
        /// Password changes are not supported by this provider; both overloads return false and
        /// leave errorMessage untouched.
        /// </summary>
        public bool changePassword(string domain, string username, string hostIp, string sOldPassword, string sNewPassword, ref string errorMessage)
        {
            return false;
        }

        public bool changePassword(string domain, string username, string hostIp, string sOldPassword, string sNewPassword, string sSecretQuestion, string sSecretAnswer, ref string errorMessage)
        {
            return false;
        }

        /// <summary>
        /// Called at log-off; the session is invalidated whether or not a stored token is found,
        /// but the response reports logout only when one is removed.
        /// </summary>
        public LogOutResponse logOff(CredentialsFromUser parameters, string sourceLogout, HttpContext httpContext)
        {
            LogOutResponse response = new LogOutResponse();

            _authenticationLogger.TraceInfo($"BEGIN: {nameof(PrirenorAuthorizationCodeFlowProvider)}->{nameof(logOff)}: {parameters.Domain}\\{parameters.UserName}, IP:{parameters.HostIp}.");

            //Get access-token from request
            string accessTokenToInvalidate = _tools.GetAccessTokenFromAuthorizationHeader(httpContext.Request);

            // First fallback: when the Authorization header carries no token, GetAccessToken looks
            // for one elsewhere on the request context.
            if (string.IsNullOrEmpty(accessTokenToInvalidate))
            {
                accessTokenToInvalidate = _tools.GetAccessToken(httpContext);
            }
            if (string.IsNullOrEmpty(accessTokenToInvalidate))
            {
                // Last fallback: the principal of the user identity is fetched so its session id
                // can serve as the access token to remove.
                var principal = this.SessionValidationMethod.GetPrincipalByUserIdentity(parameters.UserIdentity, FormsAuthenticationCookieName);
                accessTokenToInvalidate = AuthenticationTools.GetUserSessionIdFromPrincipal(principal);
            }

            //Remove Prirenor's cookie session
            this.SessionValidationMethod.InvalidateSession(sourceLogout, httpContext, FormsAuthenticationCookieName);

            //Remove the OAuth2 token from the internal authorization server
            OAuth2ServerToken tokenResult = _oauth2AuthorizationServer.RemoveOAuth2TokenByAccessToken(accessTokenToInvalidate);

            // A non-null Id means the server found and removed the token. Only then are Logout,
            // AssertionId and the invalidated token reported and the log-off audited.
            if (tokenResult.Id != null)
            {
                response.Logout = true;
                response.AssertionId = tokenResult.AssertionId;
                response.InvalidateAccessToken = tokenResult.AccessToken;

                //Update user info
                parameters.Domain = tokenResult.UserDomain;
                // The names are taken from the removed token, so the END trace and the caller see
                // the token's user rather than the names passed in.
                parameters.UserName = tokenResult.UserName;

                this.AddToAuthenticationLog(
                    new AuditLogInfo(
                        tokenResult.UserDomain,
                        tokenResult.UserName,
                        parameters.HostIp,
                        EventSubType.Authentication.Logoff
                    ),
                    AuthenticationLogEventType.OnLogOff,
                    AuthenticationLogEventSubType.None);
            }

            _authenticationLogger.TraceInfo($"END: {nameof(PrirenorAuthorizationCodeFlowProvider)}->{nameof(logOff)}: {parameters.Domain}\\{parameters.UserName}, IP:{parameters.HostIp}.");

            return response;
        }

        /// <summary>
        /// Delegates to the session validation method with this flow's timeout and cookie type;
        /// forms authentication is passed as disabled.
        /// </summary>
        public SessionValidationMethodResponse ValidateRequest(HttpContext httpContext)
        {
            return this.SessionValidationMethod.ValidateRequest(
                OAuth2Properties.SessionTimeoutInMinutes,
                OAuth2Properties.CookieType,
                httpContext,
                FormsAuthenticationCookieName,
                IsFormsAuthenticationEnabled
            );
        }

        /// <summary>
        /// Delegates to the session validation method, which reads the domain and user from the
        /// current session.
        /// </summary>
        public string CurrentDomainAndUsername(HttpContext httpContext)
        {
            return this.SessionValidationMethod.CurrentDomainAndUsername(httpContext, FormsAuthenticationCookieName);
        }

        /// <summary>
        /// Completes the authorization-code grant: exchanges the code for a token, then attaches
        /// the resolved user and scopes to the given token object and returns it.
        /// </summary>
        public OAuth2ServerToken GetAccessTokenFromAuthorizationServer(string code, OAuth2ServerToken oauth2Token, OAuth2ClientConfiguration oauth2ClientConfiguration, HttpContext httpContext)
        {
            _authenticationLogger.TraceInfo($"BEGIN: {nameof(PrirenorAuthorizationCodeFlowProvider)}->{nameof(GetAccessTokenFromAuthorizationServer)}. {httpContext.CurrentDomainAndUsername()}");

            //Convert the external code to internal access-token.
            OAuth2ServerApp app = _oauth2AuthorizationServer.GetApplicationByName(OAuth2Constants.SSO_AUTHENTICATION_APPLICATION_NAME(ActiveDomain));

            // Expects the Prirenor-specific properties, which supply TokenUrl, UseOpenIdConnect
            // and UserProfileUrl.
            var oauth2Props = oauth2ClientConfiguration.OAuth2Properties as PrirenorOAuth2Properties;

            // Redeems the code at the token URL on behalf of the SSO application registered under
            // the active domain's name.
            var accessTokenResp = _tools.RequestAccessToken(oauth2Props.TokenUrl, app, code);

            //Check error
            oauth2Token.OriginalAccessTokenResponse = accessTokenResp;

            // A token-endpoint error is traced with its description and rethrown as
            // OAuth2GenericException carrying the returned error.
            if (accessTokenResp.HasError)
            {
                _authenticationLogger.TraceError($"{nameof(PrirenorAuthorizationCodeFlowProvider)}->{nameof(GetAccessTokenFromAuthorizationServer)}, {nameof(OAuth2GenericException)}:{accessTokenResp.Error.ErrorDescription}. {httpContext.CurrentDomainAndUsername()}");

                throw new OAuth2GenericException(accessTokenResp.Error);
            }

            // User and scope resolution runs only when the populated token ends up with an Id.
            oauth2Token = _tools.PopulateOAuth2TokenFromResponse(oauth2Token, accessTokenResp);

            //Populate internal OAuth2 info
            if (oauth2Token.Id != null)
            {
                //Validate using OpenIdConnect 
                if (oauth2Props.UseOpenIdConnect)
                {
                    // With OpenID Connect, the user comes from the ID token claims and the scopes
                    // are the application's allowed scopes.
                    oauth2Token = loadOAuth2TokenFromOpenIdConnect(oauth2Token, accessTokenResp.IdToken, app.AllowedScope);
                }
                else
                {
                    // Without OpenID Connect, the user and scopes come from the profile endpoint,
                    // called with the freshly issued access token.
                    oauth2Token = loadOAuth2TokenFromUserProfile(oauth2Token, oauth2Props.UserProfileUrl, oauth2Token.AccessToken);
                }
            }

            _authenticationLogger.TraceInfo($"END: {nameof(PrirenorAuthorizationCodeFlowProvider)}->{nameof(GetAccessTokenFromAuthorizationServer)}. {httpContext.CurrentDomainAndUsername()}");

            return oauth2Token;
        }

        /// <summary>
        /// Multi-factor authentication is not offered here; the response always reports no
        /// authentication, no accepted credentials and MFA disabled.
        /// </summary>
        public AuthenticatorResponse AuthenticateWithMFA(string code, string hostIp, HttpContext httpContext, ref string errorMessage)
        {
            //Return empty resonse
            return new AuthenticatorResponse
            {
                Authenticate = false,
                CredentialsSuccess = false,
                IsMultiFactorAuthenticationEnabled = false
            };
        }

        #region Helper methods

        /// <summary>
        /// Sends the access token both as a bearer header and as the form field accessToken,
        /// waiting synchronously on the results. A reply that is not JSON yields an empty profile,
        /// never null.
        /// </summary>
        private OAuth2UserProfile RequestUserProfile(string userProfileUrl, string accessToken)
        {
            OAuth2UserProfile userProfile = new OAuth2UserProfile();
            using (var httpClient = new HttpClient())
            {
                httpClient.DefaultRequestHeaders.Authorization = _tools.CreateBearerAuthorizationHeader(accessToken);

                var content = new Dictionary<string, string> {
               { "accessToken", accessToken}
            };

                Task<HttpResponseMessage> response = httpClient.PostAsync(userProfileUrl, new FormUrlEncodedContent(content));

                // The body is read once to validate it and again to parse it into an object.
                if (IsValidJSON(response.Result.Content.ReadAsStringAsync().Result))
                {
                    var myJson = JObject.Parse(response.Result.Content.ReadAsStringAsync().Result);

                    // Expects the reply to be a JSON object with domain, scope and userName keys.
                    userProfile.Domain = myJson["domain"].Value<string>();
                    userProfile.Scope = myJson["scope"].Value<string>();
                    userProfile.UserName = myJson["userName"].Value<string>();
                }
            }

            return userProfile;
        }

        /// <summary>
        /// Any JSON value counts as valid, including arrays and bare strings; only
        /// JsonReaderException is mapped to false.
        /// </summary>
        private bool IsValidJSON(string json)
        {
            try
            {
                JToken.Parse(json);
                return true;
            }
            catch (JsonReaderException)
            {
                return false;
            }
        }

        /// <summary>
        /// Validate the the ID Token and enrich the token
        /// </summary>
        private OAuth2ServerToken loadOAuth2TokenFromOpenIdConnect(OAuth2ServerToken oauth2Token, string idToken, List<string> scope)
        {
            // The decoded token is expected to expose its claims under a payload key.
            JObject jsonIdToken = _jwtTool.decode(idToken);

            // Proceeds only when decoding produced a payload; the domain and user claims named by
            // the IdToken constants select the user.
            if (jsonIdToken.Count > 0 && jsonIdToken.TryGetValue("payload", out var idTokenPayload))
            {
                CUser user = _authUtil.GetUserForAuthentication(
                    (string)idTokenPayload[IdToken.USER_DOMAIN_NAME],
                    (string)idTokenPayload[IdToken.USER_NAME_NAME]);

                // When no user matches, the token keeps whatever names it already had, while its
                // scope is still set below.
                if (user != null)
                {
                    oauth2Token.UserDomain = user.Domain;
                    oauth2Token.UserName = user.UserName;
                }

                // Scopes come from the application's allowed list, not from the ID token.
                oauth2Token.Scope = scope;
            }

            return oauth2Token;
        }

        /// <summary>
        /// Goes to the resource server and gets user's profile from the access token given.
        /// </summary>
        private OAuth2ServerToken loadOAuth2TokenFromUserProfile(OAuth2ServerToken oauth2Token, string userProfileUrl, string accessToken)
        {
            //Get user information from the workflow engine
            OAuth2UserProfile profile = RequestUserProfile(userProfileUrl, oauth2Token.AccessToken);

            // An empty profile, such as one returned for a reply that is not JSON, leaves the
            // token unchanged.
            if (profile != null && profile.Domain != null && profile.UserName != null)
            {
                //Validate user on Prirenor
                CUser user = _authUtil.GetUserForAuthentication(profile.Domain, profile.UserName);

                // The names stored on the token are the user record's, so later lookups in
                // SetDomainAndUsername see the stored spelling.
                if (user != null)
                {
                    oauth2Token.UserDomain = user.Domain;
                    oauth2Token.UserName = user.UserName;
                }

                //Add scopes from OAuth2 client
                oauth2Token.Scope = _tools.ParseScopes(profile.Scope);
            }

            return oauth2Token;
        }

        /// <summary>
        /// Order of sources: the session's combined domain and user string, split by ExtractDomain
        /// and ExtractUsername, then the token's names. The token is used only when both of its
        /// names are non-empty; otherwise both outputs are null.
        /// </summary>
        private void SetDomainAndUsername(CredentialsFromUser parameters, HttpContext httpContext, OAuth2ServerToken oauth2Token, out string domain, out string username)
        {
            string domainAndUserName = this.SessionValidationMethod.CurrentDomainAndUsername(httpContext, FormsAuthenticationCookieName);

            if (!string.IsNullOrEmpty(domainAndUserName))
            {
                domain = _authUtil.ExtractDomain(domainAndUserName);

                username = _authUtil.ExtractUsername(domainAndUserName);
            }
            else if (!string.IsNullOrEmpty(oauth2Token.UserDomain) && (!string.IsNullOrEmpty(oauth2Token.UserName)))
            {
                domain = oauth2Token.UserDomain;

                username = oauth2Token.UserName;
            }
            else
            {
                // Null names reach TryGetUserForAuthentication unchanged, and the checks in
                // authenticate then decide the outcome.
                domain = null;

                username = null;
            }
        }

        #endregion
    }
}
