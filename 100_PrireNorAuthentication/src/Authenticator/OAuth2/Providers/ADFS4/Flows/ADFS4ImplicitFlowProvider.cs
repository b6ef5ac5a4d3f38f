/*
 * Authenticates users by a bearer token recorded locally for the ADFS4 implicit flow, and logs
 * them off again. GetAccessTokenFromAuthorizationServer takes the received code as the id token
 * and pairs it with locally generated access and refresh tokens. It also resolves the user from
 * the token's claims. authenticate later looks that stored token up by access token, extends its
 * expiry, checks the user and opens a session through the session validation method. logOff finds
 * the access token again, removes it and invalidates the session. Every setting comes from the
 * active flow's OAuth2 properties.
 */
using System;
using System.Collections.Generic;
using System.Web;
using PrireNor.Authentication.Extensions;
using PrireNor.Authentication.Options;
using PrireNor.Authentication.SessionValidationMethod;
using PrireNor.Authentication.Util;
using PrireNor.Defs;
using PrireNor.Defs.Authentication;
using PrireNor.Defs.Authentication.OAuth2;
using Prirenor.Interfaces.AuthLog;
using PrireNor.Log;
using Prirenor.MD.Services.Forms;
using PrireNor.Organization;
using Prirenor.Trace;
using Prirenor.Trace.Audit.Logs.Model.Enums;
using Prirenor.Injection.Attributes;
using PrireNor.OAuth2;
using PrireNor.OAuth2.Model;
using Newtonsoft.Json.Linq;
using PrireNor.OAuth2.OpenId;
using PrireNor.OAuth2.Responses;
using EventSubType = Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType;

namespace PrireNor.Authentication.Authenticator.OAuth2.Providers.ADFS4.Flows
{
    /// <summary>
    /// The attribute asks for one shared instance, so every field, including _activeDomain, is seen
    /// by all requests and must not hold per-request data.
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.Singleton)]
    public class ADFS4ImplicitFlowProvider : BaseOAuth2Authenticator, IAuthenticator, IOAuth2ClientProvider
    {
        private readonly IOAuth2AuthorizationServer _oauth2AuthorizationServer;
        private readonly IOAuth2Tools _tools;
        private readonly IAuthenticationUtilities _authUtil;
        private readonly IAuthenticatorSessionValidationMethodResolver _sessionValidationMethodFactory;
        private readonly IOptionsManager _optionsManager;
        private readonly IJWTTool _jwtTool;
        private readonly IAuthenticationLogger _authenticationLogger;
        /// <summary>
        /// Read through ActiveDomain, which names the SSO application and drives the
        /// multiple-authenticator domain check.
        /// </summary>
        protected string _activeDomain;

        public EAuthenticationType AuthenticationType => EAuthenticationType.OAuth2;

        public EAuthenticationSubType AuthenticationSubType => EAuthenticationSubType.ADFS4;

        public ISessionValidationMethod SessionValidationMethod => _sessionValidationMethodFactory.GetInstance(AuthenticationType);
        /// <summary>
        /// Re-evaluated on each access; the timeout, cookie type and logging flags used throughout
        /// the class all read from here.
        /// </summary>
        public IOAuth2Properties OAuth2Properties => OAuth2GrantSettings.ActiveFlow.Properties;
        public bool ShowDetailedAuthenticationErrorMessages => OAuth2Properties.ShowDetailedAuthenticationErrorMessages;
        public int SessionTimeoutInMinutes => OAuth2Properties.SessionTimeoutInMinutes;
        /// <summary>
        /// Forms authentication is off for this provider, so the null cookie name below is what
        /// every session validation call receives.
        /// </summary>
        public bool IsFormsAuthenticationEnabled => false;
        public string FormsAuthenticationCookieName => null;
        public string FormsAuthenticationCookieDomain => null;
        public string FormsAuthenticationRedirectLoginPage => null;
        public string ActiveDomain => _activeDomain;
        public CookieType CookieType => OAuth2Properties.CookieType;

        public ADFS4ImplicitFlowProvider(IOAuth2AuthorizationServer oauth2AuthorizationServer
            , IOAuth2Tools tools
            , IAuthenticatorSessionValidationMethodResolver sessionValidationMethodFactory
            , IAuthenticationUtilities authUtil
            , IOptionsManager optionsManager
            , IJWTTool jwtTool) : base(optionsManager)
        {
            _oauth2AuthorizationServer = oauth2AuthorizationServer;
            _tools = tools;
            _sessionValidationMethodFactory = sessionValidationMethodFactory;
            _authUtil = authUtil;
            _jwtTool = jwtTool;
            _optionsManager = optionsManager;
            // Built here rather than injected, so every trace from this class goes to the
            // authentication trace.
            _authenticationLogger = new AuthenticationLogger(optionsManager, PrireNorTraces.Authentication);
        }

        /// <summary>
        /// Writes a row only when LogAuthenticationEvents is enabled; the shared log manager's
        /// logger is filled field by field and then committed.
        /// </summary>
        public void AddToAuthenticationLog(int idUser, string domain, string username, string sIpAddress, AuthenticationLogEventType authEventLogtype, AuthenticationLogEventSubType authEventLogSubtype, bool forceLog = false)
        {
            // Add authentication to the log
            if (OAuth2Properties.LogAuthenticationEvents)
            {
                try
                {
                    var logger = (CAuthenticationLog)CLogManager.getInstance().getLogger(LogType.AUTHENTICATION_LOG);
                    logger.IdUser = idUser;
                    logger.Domain = domain;
                    logger.UserName = username;
                    logger.IpAddress = sIpAddress;
                    logger.IdAuthEventType = authEventLogtype;
                    logger.IdAuthEventSubType = authEventLogSubtype;
                    logger.commit();
                }
                catch (global::Prirenor.DA.Exceptions.ProviderException ex)
                {
                    // Provider failures while writing the log are passed on to the caller instead
                    // of being swallowed.
                    throw ex;
                }
            }
        }

        public AuthenticatorResponse authenticate(CredentialsFromUser parameters, HttpContext httpContext, ref string errorMessage)
        {
            _authenticationLogger.TraceInfo($"BEGIN: ADFS4ImplicitFlowProvider->authenticate: {parameters.Domain}\\{parameters.UserName}, IP:{parameters.HostIp}");
            AuthenticatorResponse response = new AuthenticatorResponse();
            // The caller's access token must match a stored token. If the lookup has no Id, the
            // method skips every check and returns a response with Authenticate left false,
            // without throwing.
            var token = _oauth2AuthorizationServer.GetOAuth2ServerTokenByAccessToken(parameters.AccessToken);
            if (token.Id.HasValue)
            {
                // Sliding expiry: with a 20-minute timeout, each call moves expiry to now plus 20
                // minutes. It is saved before the user checks, so the token is extended even when
                // the user is later rejected.
                token.AccessTokenExpirationTimeUTC = DateTime.UtcNow.AddMinutes(OAuth2Properties.SessionTimeoutInMinutes);
                _oauth2AuthorizationServer.UpdateOAuth2Token(token);
                // Precedence is the current session identity, then the user stored on the token,
                // then the caller's parameters.
                SetDomainAndUsername(parameters, httpContext, token, out var domain, out var username);
                // The boolean result is ignored; a missing user shows up as null and is handled
                // below.
                _authUtil.TryGetUserForAuthentication(domain, username, out var user);

                if (_authUtil.TheUserNotBelongToMultipleAuthenticatorDomain(user, ActiveDomain))
                {
                    throw new TheUserNotBelongToMultipleAuthenticatorDomain(ActiveDomain, user.Domain, user.UserName, ref errorMessage);
                }

                // An unknown user is audited as a failed login and reported by exception, not by
                // the response.
                if (user == null)
                {
                    this.AddToAuthenticationLog(new AuditLogInfo(domain, username, parameters.HostIp, EventSubType.Authentication.OnFailedLoginFailedAttempt), AuthenticationLogEventType.OnFailedLogin, AuthenticationLogEventSubType.UserNotFound, false);

                    _authenticationLogger.TraceError($"ADFS4ImplicitFlowProvider->authenticate, UserNotFoundException: The user {parameters.Domain}\\{parameters.UserName} does not exists in Prirenor. IP:{parameters.HostIp}.");
                    throw new UserNotFoundException(domain, username, ref errorMessage);
                }
                if (!user.Enabled)
                {
                    _authenticationLogger.TraceError($"ADFS4ImplicitFlowProvider->authenticate, UserNotEnabledException: The user {parameters.Domain}\\{parameters.UserName} is not enabled in Prirenor. IP:{parameters.HostIp}.");
                    throw new UserNotEnabledException(domain, username, ref errorMessage);
                }

                // The stored user's domain and name replace what the caller sent, so the session,
                // response and closing trace use the canonical names.
                parameters.Domain = user.Domain;
                parameters.UserName = user.UserName;
                SessionValidationMethod.AuthenticateRequest(parameters, OAuth2Properties.SessionTimeoutInMinutes, OAuth2Properties.CookieType, httpContext, FormsAuthenticationCookieName);
                response.Authenticate = true;
                response.Domain = user.Domain;
                response.UserName = user.UserName;
                // A successful login is audited with the user's id, using the domain and username
                // resolved earlier.
                this.AddToAuthenticationLog(new AuditLogInfo(user.Id, domain, username, parameters.HostIp, EventSubType.Authentication.Login), AuthenticationLogEventType.None, AuthenticationLogEventSubType.None, false);
            }

            _authenticationLogger.TraceInfo($"END: ADFS4ImplicitFlowProvider->authenticate: {parameters.Domain}\\{parameters.UserName}, IP:{parameters.HostIp}.");
            return response;
        }


        /// <summary>
        /// Password changes are not supported by this provider; it always returns false and leaves
        /// errorMessage unchanged.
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
        /// Finds the access token from the Authorization header, then from the context, then from
        /// the session id in the current principal. Each step runs only when the one before yielded
        /// nothing.
        /// </summary>
        public LogOutResponse logOff(CredentialsFromUser parameters, string sourceLogout, HttpContext httpContext)
        {
            _authenticationLogger.TraceInfo($"BEGIN: ADFS4ImplicitFlowProvider->logOff: {parameters.Domain}\\{parameters.UserName}, IP:{parameters.HostIp}.");

            var accessToken = _tools.GetAccessTokenFromAuthorizationHeader(httpContext.Request);
            if (string.IsNullOrEmpty(accessToken))
            {
                accessToken = _tools.GetAccessToken(httpContext);
            }
            if (string.IsNullOrEmpty(accessToken))
            {
                var currentPrincipal = SessionValidationMethod.GetPrincipalByUserIdentity(parameters.UserIdentity, FormsAuthenticationCookieName);
                accessToken = AuthenticationTools.GetUserSessionIdFromPrincipal(currentPrincipal);
            }

            // The removed token supplies the user for the audit entry and the identifiers returned
            // in the logout response.
            var authToken = _oauth2AuthorizationServer.RemoveOAuth2TokenByAccessToken(accessToken);

            this.AddToAuthenticationLog(new AuditLogInfo(authToken.UserDomain, authToken.UserName, parameters.HostIp, EventSubType.Authentication.Logoff), AuthenticationLogEventType.OnLogOff, AuthenticationLogEventSubType.None, false);

            // The local session is invalidated only after the stored token has been removed.
            SessionValidationMethod.InvalidateSession(sourceLogout, httpContext, FormsAuthenticationCookieName);

            // Carries the assertion id, the invalidated access token and the id token as a hint,
            // so the caller can finish logout with the identity provider.
            LogOutResponse ssoResponse = new LogOutResponse
            {
                Logout = true,
                AssertionId = authToken.AssertionId,
                InvalidateAccessToken = authToken.AccessToken,
                IdTokenHint = authToken.IdToken
            };

            _authenticationLogger.TraceInfo($"END: ADFS4ImplicitFlowProvider->logOff: {parameters.Domain}\\{parameters.UserName}, IP:{parameters.HostIp}.");

            return ssoResponse;
        }

        public SessionValidationMethodResponse ValidateRequest(HttpContext httpContext)
        {
            return SessionValidationMethod.ValidateRequest(OAuth2Properties.SessionTimeoutInMinutes, OAuth2Properties.CookieType, httpContext, FormsAuthenticationCookieName, IsFormsAuthenticationEnabled);
        }

        public string CurrentDomainAndUsername(HttpContext httpContext)
        {
            return SessionValidationMethod.CurrentDomainAndUsername(httpContext, FormsAuthenticationCookieName);
        }

        /// <summary>
        /// No request is sent to the authorization server here. The received code is stored as both
        /// the id token and the original access token, and new access and refresh tokens are
        /// generated locally.
        /// </summary>
        public OAuth2ServerToken GetAccessTokenFromAuthorizationServer(string code, OAuth2ServerToken oauth2Token, PrireNor.Defs.Authentication.OAuth2ClientConfiguration oauth2ClientConfiguration, HttpContext httpContext)
        {
            _authenticationLogger.TraceInfo($"BEGIN: ADFS4ImplicitFlowProvider->GetAccessTokenFromAuthorizationServer. {httpContext.CurrentDomainAndUsername()}");

            OAuth2ServerApp oauth2Application = _oauth2AuthorizationServer.GetApplicationByName(OAuth2Constants.SSO_AUTHENTICATION_APPLICATION_NAME(ActiveDomain));
            var accessTokenResponse = new AccessTokenResponse();
            // Attached before population so the token keeps a reference to the response it was
            // built from.
            oauth2Token.OriginalAccessTokenResponse = accessTokenResponse;
            accessTokenResponse.TokenType = "bearer";
            accessTokenResponse.AccessToken = _tools.GenerateToken();
            accessTokenResponse.RefreshToken = _tools.GenerateToken();
#pragma warning disable CS0618 // 'AccessTokenResponse.IdToken' is obsolete: 'Use the OpenId version of id token'
            accessTokenResponse.IdToken = code;
#pragma warning restore CS0618 // 'AccessTokenResponse.IdToken' is obsolete: 'Use the OpenId version of id token'
            accessTokenResponse.AccessTokenOriginal = code;

            // The returned token replaces the argument; only its Id decides whether claims are
            // read next.
            oauth2Token = _tools.PopulateOAuth2TokenFromResponse(oauth2Token, accessTokenResponse);

            if (oauth2Token.Id.HasValue)
            {
#pragma warning disable CS0618 // 'AccessTokenResponse.IdToken' is obsolete: 'Use the OpenId version of id token'
                // The scope granted is the SSO application's AllowedScope, not anything read from
                // the id token.
                oauth2Token = LoadOAuth2TokenFromOpenIdConnect(oauth2Token, accessTokenResponse.IdToken, oauth2Application.AllowedScope);
#pragma warning restore CS0618 // 'AccessTokenResponse.IdToken' is obsolete: 'Use the OpenId version of id token'
            }

            _authenticationLogger.TraceInfo($"END: ADFS4ImplicitFlowProvider->GetAccessTokenFromAuthorizationServer. {httpContext.CurrentDomainAndUsername()}");

            return oauth2Token;
        }

        //A method for not using this integration but use other integrations that require MultiFactorAuthentication, to avoid errors
        public AuthenticatorResponse AuthenticateWithMFA(string code, string hostIp, HttpContext httpContext, ref string errorMessage)
        {
            // Always reports no authentication and no MFA, so callers expecting MFA support get a
            // definite negative.
            var response = new AuthenticatorResponse { Authenticate = false, CredentialsSuccess = false, IsMultiFactorAuthenticationEnabled = false };
            return response;
        }

        private OAuth2ServerToken LoadOAuth2TokenFromOpenIdConnect(OAuth2ServerToken oauth2Token, string idToken, List<string> scope)
        {
            var idTokenClaims = _jwtTool.decode(idToken);
            // Claims are read only when decoding yields a payload entry. Otherwise the token is
            // returned unchanged, with no user and no scope set.
            if (idTokenClaims.Count > 0 && idTokenClaims.TryGetValue("payload", out JToken payload)) // ADFS migth return "upn" claim
            {
                var claimUpn = payload["upn"];
                var claimEmail = payload["email"];
                var claimUniqueName = payload["unique_name"];
                string emailClaim = "";
                // The first present claim wins: upn, then email, then unique_name. If none is
                // present, an empty string is passed to the extractors.
                if (claimUpn != null)
                {
                    emailClaim = (string)claimUpn;
                }
                else if (claimEmail != null)
                {
                    emailClaim = (string)claimEmail;
                }
                else if (claimUniqueName != null)
                {
                    emailClaim = (string)claimUniqueName;
                }

                CUser user = _authUtil.GetUserForAuthentication(_authUtil.ExtractDomain(emailClaim), _authUtil.ExtractUsername(emailClaim));
                // When no user matches, the token keeps whatever user fields population gave it,
                // but the scope below is still assigned.
                if (user != null)
                {
                    oauth2Token.UserDomain = user.Domain;
                    oauth2Token.UserName = user.UserName;
                }
                oauth2Token.Scope = scope;
            }

            return oauth2Token;
        }

        private void SetDomainAndUsername(CredentialsFromUser parameters, HttpContext httpContext, OAuth2ServerToken oauth2Token, out string domain, out string username)
        {
            var credentialUserFromContext = SessionValidationMethod.CurrentDomainAndUsername(httpContext, FormsAuthenticationCookieName);
            // An identity already in the session overrides the token's user and the caller's
            // parameters.
            if (!string.IsNullOrEmpty(credentialUserFromContext))
            {
                domain = _authUtil.ExtractDomain(credentialUserFromContext);
                username = _authUtil.ExtractUsername(credentialUserFromContext);
                return;
            }

            // Both token fields must be non-empty; a token with only one falls through to the
            // caller's values.
            if (!string.IsNullOrEmpty(oauth2Token.UserDomain) && !string.IsNullOrEmpty(oauth2Token.UserName))
            {
                domain = oauth2Token.UserDomain;
                username = oauth2Token.UserName;
                return;
            }

            domain = parameters.Domain;
            username = parameters.UserName;
        }
    }
}
