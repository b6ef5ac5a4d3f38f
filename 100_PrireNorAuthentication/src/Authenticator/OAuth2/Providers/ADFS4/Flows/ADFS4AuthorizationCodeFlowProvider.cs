/*
 * Authenticates users through an OAuth2 authorization-code flow.
 * GetAccessTokenFromAuthorizationServer exchanges the returned code at the configured token URL
 * and swaps the issued tokens for locally generated ones. It then fills the stored server token's
 * user, domain and scope from the ID token claims. authenticate later looks that stored token up
 * by access token, extends its expiry, resolves and checks the user, and hands the request to the
 * session validation method resolved for the OAuth2 type. logOff finds the access token, removes
 * the stored token and invalidates the session.
 */
using PrireNor.Authentication.Extensions;
using PrireNor.Authentication.Options;
using PrireNor.Authentication.SessionValidationMethod;
using PrireNor.Authentication.Util;
using PrireNor.OAuth2.Exceptions;
using PrireNor.Defs;
using PrireNor.Defs.Authentication;
using PrireNor.Defs.Authentication.OAuth2;
using PrireNor.Defs.Authentication.OAuth2.ADFS4;
using Prirenor.Interfaces.AuthLog;
using PrireNor.Log;
using PrireNor.OAuth2;
using PrireNor.OAuth2.Model;
using PrireNor.OAuth2.OpenId;
using PrireNor.OAuth2.Responses;
using Prirenor.Authentication.WsFed.Fw461.Utilities;
using PrireNor.Organization;
using PrireNor.Saml2;
using Prirenor.Trace.Audit.Logs.Model.Enums;
using Prirenor.DA.Exceptions;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Services.Forms;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Web;
using EventSubType = Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType;
using AuthenticationTools = PrireNor.Defs.Authentication.AuthenticationTools;

namespace PrireNor.Authentication.Authenticator.OAuth2.Providers.ADFS4.Flows
{
    [DefaultLifetimeScope(global::Prirenor.Injection.Attributes.LifetimeScopeType.Transient)]
    public class ADFS4AuthorizationCodeFlowProvider : BaseOAuth2Authenticator, IAuthenticator, IOAuth2ClientProvider
    {
        private readonly IOAuth2AuthorizationServer _oauth2AuthorizationServer;
        private readonly IOAuth2Tools _tools;
        private readonly IAuthenticationUtilities _authUtil;
        /// <summary>
        /// Despite its name this is a resolver; the SessionValidationMethod property asks it for an
        /// instance on each read.
        /// </summary>
        private readonly IAuthenticatorSessionValidationMethodResolver _sessionValidationMethodFactory;
        private readonly IOptionsManager _optionsManager;
        private readonly IJWTTool _jwtTool;
        /// <summary>
        /// Built in the constructor from the options manager rather than injected, so every
        /// provider instance has its own logger.
        /// </summary>
        private readonly IAuthenticationLogger _authenticationLogger;

        /// <summary>
        /// Not assigned anywhere in this class; ActiveDomain returns whatever a derived class sets
        /// here, and null until then.
        /// </summary>
        protected string _activeDomain;

        public global::Prirenor.MD.Services.Forms.EAuthenticationType AuthenticationType
        {
            get { return global::Prirenor.MD.Services.Forms.EAuthenticationType.OAuth2; }
        }

        public global::Prirenor.MD.Services.Forms.EAuthenticationSubType AuthenticationSubType
        {
            get { return global::Prirenor.MD.Services.Forms.EAuthenticationSubType.ADFS4; }
        }

        public ISessionValidationMethod SessionValidationMethod
        {
            get
            {
                // Resolved on every access rather than cached, always for the OAuth2
                // authentication type, so one call below may resolve it several times.
                return _sessionValidationMethodFactory.GetInstance(AuthenticationType);
            }
        }

        /// <inheritdoc />
        public IOAuth2Properties OAuth2Properties
        {
            get
            {
                // Every OAuth2 setting exposed here, such as the timeout, cookie type, error
                // detail and logging switch, is read through this property. Changes to the active
                // flow are therefore seen on the next read.
                return OAuth2GrantSettings.ActiveFlow.Properties;
            }
        }

        /// <inheritdoc />
        public bool ShowDetailedAuthenticationErrorMessages
        {
            get
            {
                return OAuth2Properties.ShowDetailedAuthenticationErrorMessages;
            }
        }

        public int SessionTimeoutInMinutes
        {
            get { return OAuth2Properties.SessionTimeoutInMinutes; }
        }

        /// <inheritdoc />
        public bool IsFormsAuthenticationEnabled { get { return false; } }

        /// <inheritdoc />
        public string FormsAuthenticationCookieName { get { return null; } }

        /// <inheritdoc />
        public string FormsAuthenticationCookieDomain { get { return null; } }

        /// <inheritdoc />
        public string FormsAuthenticationRedirectLoginPage { get { return null; } }

        /// <inheritdoc />
        public string ActiveDomain
        {
            get { return _activeDomain; }
        }

        /// <inheritdoc />
        public PrireNor.Defs.Authentication.CookieType CookieType
        {
            get
            {
                return OAuth2Properties.CookieType;
            }
        }

        /// <summary>
        /// The options manager is handed to the base class and also kept locally, where it feeds
        /// the authentication logger.
        /// </summary>
        public ADFS4AuthorizationCodeFlowProvider(IOAuth2AuthorizationServer oauth2AuthorizationServer, IOAuth2Tools tools, IAuthenticatorSessionValidationMethodResolver sessionValidationMethodFactory, IAuthenticationUtilities authUtil, IOptionsManager optionsManager, IJWTTool jwtTool) : base(optionsManager)
        {
            _oauth2AuthorizationServer = oauth2AuthorizationServer;
            _tools=tools;
            _sessionValidationMethodFactory = sessionValidationMethodFactory;
            _authUtil = authUtil;
            _jwtTool = jwtTool;
            _optionsManager = optionsManager;
            _authenticationLogger = new AuthenticationLogger(optionsManager, global::Prirenor.Trace.PrireNorTraces.Authentication);
        }

        /// <inheritdoc />
        public void AddToAuthenticationLog(int idUser, string domain, string username, string sIpAddress,
            AuthenticationLogEventType authEventLogtype, AuthenticationLogEventSubType authEventLogSubtype,
            bool forceLog = false)
        {
            // When LogAuthenticationEvents is off, the whole method does nothing, with no logging
            // and no exception.
            if (OAuth2Properties.LogAuthenticationEvents)
            {
                try
                {
                    // The fields are set on the logger returned by the log manager and then
                    // committed, so the cast requires the authentication log type to yield a
                    // CAuthenticationLog.
                    CAuthenticationLog log = (CAuthenticationLog)CLogManager.getInstance().getLogger(PrireNor.Defs.LogType.AUTHENTICATION_LOG);

                    log.IdUser = idUser;
                    log.Domain = domain;
                    log.UserName = username;
                    log.IpAddress = sIpAddress;
                    log.IdAuthEventType = authEventLogtype;
                    log.IdAuthEventSubType = authEventLogSubtype;

                    log.commit();
                }
                catch (ProviderException ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Main authentication method to be implemented by the providers.
        /// </summary>
        public AuthenticatorResponse authenticate(CredentialsFromUser parameters, HttpContext httpContext, ref string errorMessage)
        {
            _authenticationLogger.TraceInfo("BEGIN: ADFS4AuthorizationCodeFlowProvider->authenticate: " + parameters.Domain + @"\" + parameters.UserName + ", IP:" + parameters.HostIp + "");

            AuthenticatorResponse response = new AuthenticatorResponse();

            // The lookup uses the access token supplied in the credentials. A returned token
            // without an Id counts as no match and sends control to the FAILED branch.
            OAuth2ServerToken oauth2Token = _oauth2AuthorizationServer.GetOAuth2ServerTokenByAccessToken(parameters.AccessToken);

            if (oauth2Token.Id.HasValue)
            {
                // Update the session timeout period
                oauth2Token.AccessTokenExpirationTimeUTC = DateTime.UtcNow.AddMinutes(OAuth2Properties.SessionTimeoutInMinutes);
                // This is persisted before the user checks below, so the expiry is extended even
                // when the user then turns out to be missing or disabled.
                _oauth2AuthorizationServer.UpdateOAuth2Token(oauth2Token);

                string domain, username;
                // Picks the domain and username from the current session first, then from the
                // stored token, then from the credentials.
                SetDomainAndUsername(parameters, httpContext, oauth2Token, out domain, out username);

                // Get the user
                CUser user;
                // The boolean result is ignored; the null check below decides whether the user was
                // found.
                _authUtil.TryGetUserForAuthentication(domain, username, out user);
                // if the user actually exits in another domain we are just returning a error indicating the user doesn't exist in current domain
                if (_authUtil.TheUserNotBelongToMultipleAuthenticatorDomain(user, ActiveDomain))
                {
                    throw new TheUserNotBelongToMultipleAuthenticatorDomain(ActiveDomain, user.Domain, user.UserName, ref errorMessage);
                }

                if (user == null)
                {
                    // This failure is logged under the token's stored domain and username, not the
                    // ones chosen by SetDomainAndUsername.
                    this.AddToAuthenticationLog(
                        new AuditLogInfo(oauth2Token.UserDomain, oauth2Token.UserName,
                            parameters.HostIp,
                            EventSubType.Authentication.OnFailedLoginUserNotFound),
                        AuthenticationLogEventType.OnFailedLogin,
                        AuthenticationLogEventSubType.UserNotFound,
                        false);

                    _authenticationLogger.TraceError("ADFS4AuthorizationCodeFlowProvider->authenticate, UserNotFoundException: The user " + oauth2Token.UserDomain + @"\" + oauth2Token.UserName + " does not exists in Prirenor. IP:" + parameters.HostIp + "");
                    throw new UserNotFoundException
                        (
                        oauth2Token.UserDomain,
                        oauth2Token.UserName,
                        ref errorMessage
                        );
                }

                if (!user.Enabled)
                {
                    this.AddToAuthenticationLog
                        (
                        new AuditLogInfo(
                            user.Id,
                            user.Domain,
                            user.UserName,
                            parameters.HostIp,
                            EventSubType.Authentication.OnFailedLoginUserNotEnabled),
                        AuthenticationLogEventType.OnFailedLogin,
                        AuthenticationLogEventSubType.UserNotEnabled,
                        false
                        );

                    // The trace and the exception use the caller's credentials, while the audit
                    // entry above uses the resolved user's id, domain and name.
                    _authenticationLogger.TraceError("ADFS4AuthorizationCodeFlowProvider->authenticate, UserNotEnabledException: The user " + parameters.Domain + @"\" + parameters.UserName + " is not enabled in Prirenor. IP:" + parameters.HostIp + "");
                    throw new UserNotEnabledException
                        (
                        parameters.Domain,
                        parameters.UserName,
                        ref errorMessage
                        );
                }

                // The credentials are overwritten with the stored user's own domain and username.
                // The session created next and the END trace then use those values instead of the
                // ones the caller sent.
                parameters.Domain = user.Domain;
                parameters.UserName = user.UserName;

                // Forms authentication is off, so a null cookie name is passed along with the
                // configured timeout and cookie type.
                SessionValidationMethod.AuthenticateRequest(
                    parameters,
                    OAuth2Properties.SessionTimeoutInMinutes,
                    OAuth2Properties.CookieType,
                    httpContext,
                    FormsAuthenticationCookieName);

                response.Authenticate = true;
                response.Domain = user.Domain;
                response.UserName = user.UserName;

                // The login audit records the domain and username picked by SetDomainAndUsername,
                // while the response carries the user's stored values.
                this.AddToAuthenticationLog(
                    new AuditLogInfo(
                        user.Id,
                        domain,
                        username,
                        parameters.HostIp,
                        EventSubType.Authentication.Login),
                    AuthenticationLogEventType.OnLogin,
                    AuthenticationLogEventSubType.None,
                    false);

                _authenticationLogger.TraceInfo("ADFS4AuthorizationCodeFlowProvider->authenticate: SUCCESS. " + domain + @"\" + username + ", IP:" + parameters.HostIp + ".");
            }
            else
            {
                // No exception here: the response keeps its default values and is returned,
                // leaving the caller to treat it as not authenticated.
                _authenticationLogger.TraceInfo("ADFS4AuthorizationCodeFlowProvider->authenticate: FAILED. " + parameters.Domain + @"\" + parameters.UserName + ", IP:" + parameters.HostIp + ".");
            }

            _authenticationLogger.TraceInfo("END: ADFS4AuthorizationCodeFlowProvider->authenticate: " + parameters.Domain + @"\" + parameters.UserName + ", IP:" + parameters.HostIp + ".");
            return response;
        }

        /// <inheritdoc />
        public bool changePassword(string domain, string username, string hostIp, string sOldPassword, string sNewPassword, ref string errorMessage)
        {
            return false;
        }

        /// <inheritdoc />
        public bool changePassword(string domain, string username, string hostIp, string sOldPassword, string sNewPassword,
            string sSecretQuestion, string sSecretAnswer, ref string errorMessage)
        {
            return false;
        }

        /// <summary>
        /// Log off user from current authentication provider
        /// </summary>
        /// <param name="parameters">Authentication parameters</param>
        /// <param name="sourceLogout">Source that generate logout </param>
        /// <param name="httpContext">Htpp Context</param>
        /// <returns>Return response with redirect url</returns>
        public LogOutResponse logOff(CredentialsFromUser parameters, string sourceLogout, HttpContext httpContext)
        {
            _authenticationLogger.TraceInfo("BEGIN: ADFS4AuthorizationCodeFlowProvider->logOff: " + parameters.Domain + @"\" + parameters.UserName + ", IP:" + parameters.HostIp + ".");

            // The access token is searched in order: the Authorization header, then the rest of
            // the request, then the session id held by the user's principal.
            string accessToken = _tools.GetAccessTokenFromAuthorizationHeader(httpContext.Request);
            if(string.IsNullOrEmpty(accessToken))
            {
                accessToken = _tools.GetAccessToken(httpContext);
            }
            if (string.IsNullOrEmpty(accessToken))
            {
                // The fallback reads the session id from the principal that the session validation
                // method finds for the user identity.
                accessToken = AuthenticationTools.GetUserSessionIdFromPrincipal(SessionValidationMethod.GetPrincipalByUserIdentity(parameters.UserIdentity, FormsAuthenticationCookieName));
            }

            _authenticationLogger.TraceInfo("logOff: ADFS4AuthorizationCodeFlowProvider->AccessToken found: " + !string.IsNullOrEmpty(accessToken) + ", " + parameters.Domain + @"\" + parameters.UserName + ", IP:" + parameters.HostIp + ".");

            // Removing the stored token also returns it. Its domain and username go into the
            // logoff audit, and its assertion id and tokens go into the response.
            OAuth2ServerToken oauth2Token = _oauth2AuthorizationServer.RemoveOAuth2TokenByAccessToken(accessToken);
            this.AddToAuthenticationLog
                (
                    new AuditLogInfo(
                        oauth2Token.UserDomain, 
                        oauth2Token.UserName, 
                        parameters.HostIp,
                        EventSubType.Authentication.Logoff),
                    AuthenticationLogEventType.OnLogOff,
                    AuthenticationLogEventSubType.None,
                    false
                );

            // The session is invalidated after the server token is gone, so no later request can
            // find either.
            SessionValidationMethod.InvalidateSession(sourceLogout, httpContext, FormsAuthenticationCookieName);
            // The response gives the caller the assertion id, the stored access token to
            // invalidate and the ID token as a hint for a logout redirect.
            LogOutResponse LogoutResponse = new LogOutResponse
            {
                Logout = true,
                AssertionId = oauth2Token.AssertionId,
                InvalidateAccessToken = oauth2Token.AccessToken,
                IdTokenHint = oauth2Token.IdToken
            };
            _authenticationLogger.TraceInfo("END: ADFS4AuthorizationCodeFlowProvider->logOff: " + parameters.Domain + @"\" + parameters.UserName + ", IP:" + parameters.HostIp + ", AssertionId:" + oauth2Token.AssertionId);
            return LogoutResponse;
        }

        public SessionValidationMethodResponse ValidateRequest(HttpContext httpContext)
        {
            return SessionValidationMethod.ValidateRequest(
                OAuth2Properties.SessionTimeoutInMinutes,
                OAuth2Properties.CookieType,
                httpContext,
                FormsAuthenticationCookieName,
                IsFormsAuthenticationEnabled);
        }

        public string CurrentDomainAndUsername(HttpContext httpContext)
        {
            return SessionValidationMethod.CurrentDomainAndUsername(
                httpContext,
                FormsAuthenticationCookieName);
        }

        public OAuth2ServerToken GetAccessTokenFromAuthorizationServer
            (string code, OAuth2ServerToken oauth2Token, OAuth2ClientConfiguration oauth2ClientConfiguration, HttpContext httpContext)
        {
            _authenticationLogger.TraceInfo("BEGIN: ADFS4AuthorizationCodeFlowProvider->GetAccessTokenFromAuthorizationServer. " + httpContext.CurrentDomainAndUsername());

            // The SSO application registered for ActiveDomain is passed to the token request and
            // later supplies the scope written to the token.
            OAuth2ServerApp oauth2Application = _oauth2AuthorizationServer.GetApplicationByName(OAuth2Constants.SSO_AUTHENTICATION_APPLICATION_NAME(ActiveDomain));

            // The token URL comes from the client configuration passed in, not from
            // OAuth2Properties.
            ADFS4OAuth2Properties properties = oauth2ClientConfiguration.OAuth2Properties as ADFS4OAuth2Properties;
            AccessTokenResponse response = _tools.RequestAccessTokenOAuth2(
                                                            properties.TokenUrl,
                                                            oauth2Application,
                                                            code);
            // The provider's full response is kept on the stored token before the access and
            // refresh tokens inside it are replaced.
            oauth2Token.OriginalAccessTokenResponse = response;
            // The provider's tokens are copied into the Original fields. The access and refresh
            // tokens are then replaced with freshly generated values, so the tokens handed out
            // from here are local ones, not the provider's.
            response.AccessTokenOriginal = response.AccessToken;
            response.RefreshTokenOriginal = response.RefreshToken;
            response.TokenType = "bearer";
            response.AccessToken = _tools.GenerateToken();
            response.RefreshToken = _tools.GenerateToken();

            // The error check comes after the token fields are rewritten, and an error response
            // ends the flow with OAuth2GenericException carrying the provider's error.
            if (response.HasError)
            {
                _authenticationLogger.TraceError("ADFS4AuthorizationCodeFlowProvider->GetAccessTokenFromAuthorizationServer, OAuth2GenericException:" + response.Error.ErrorDescription + ". " + httpContext.CurrentDomainAndUsername());
                throw new OAuth2GenericException(response.Error);
            }

            // Claims are read only if the populated token has an Id; otherwise the token is
            // returned without the user, scope or nonce checks.
            oauth2Token = _tools.PopulateOAuth2TokenFromResponse(oauth2Token, response);
            if (oauth2Token.Id.HasValue)
            {
                // The decoded JWT is expected to hold its claims under a "payload" key; an empty
                // result or a missing key skips every check below.
                JObject idTokenClaims = _jwtTool.decode(response.IdToken);

                if (idTokenClaims.Count > 0 && idTokenClaims.TryGetValue("payload", out var payload))
                {
                    // Both parts are taken from the same claim, the first non-empty one among upn,
                    // email and unique_name. When no user matches, the name and domain already on
                    // the token are kept.
                    var user = _authUtil.GetUserForAuthentication(GetUsernameOrDomainFromPayload(payload, "domain"),
                                                                    GetUsernameOrDomainFromPayload(payload, "userName"));
                    if (user != null)
                    {
                        
                        oauth2Token.UserName = user.UserName;
                        oauth2Token.UserDomain = user.Domain;
                    }
                            
                    // The scope is always the application's allowed scope, whatever was requested.
                    oauth2Token.Scope = oauth2Application.AllowedScope;

                    // A token that ends with no username, either from the matched user or from
                    // population, is rejected with OAuth2UpnNotFoundException.
                    if (string.IsNullOrEmpty(oauth2Token.UserName))
                    {
                        _authenticationLogger.TraceError("ADFS4AuthorizationCodeFlowProvider->GetAccessTokenFromAuthorizationServer, OAuth2UpnNotFoundException. " + httpContext.CurrentDomainAndUsername());
                        throw new OAuth2UpnNotFoundException();
                    }

                    // The nonce is checked only when the stored token has one, and it must equal
                    // the ID token's nonce claim exactly, case included.
                    if (!string.IsNullOrEmpty(oauth2Token.Nonce) && !oauth2Token.Nonce.Equals((string)payload["nonce"]))
                    {
                        _authenticationLogger.TraceError("ADFS4AuthorizationCodeFlowProvider->GetAccessTokenFromAuthorizationServer, OAuth2NonceInvalidException." + httpContext.CurrentDomainAndUsername());
                        throw new OAuth2NonceInvalidException();
                    }
                }
            }
            _authenticationLogger.TraceInfo(string.Format("END: ADFS4AuthorizationCodeFlowProvider->GetAccessTokenFromAuthorizationServer. UserName:{0}, Domain:{1}, Scope:{2}.",
                                                            oauth2Token.UserName, oauth2Token.UserDomain, oauth2Token.Scope));

            return oauth2Token;
        }

        /// <inheritdoc />
        public AuthenticatorResponse AuthenticateWithMFA(string code, string hostIp, HttpContext httpContext, ref string errorMessage)
        {
            // Multi-factor authentication is not supported here; the code is ignored and a
            // response with every flag false is always returned.
            var result = new AuthenticatorResponse { Authenticate = false, CredentialsSuccess = false, IsMultiFactorAuthenticationEnabled = false };
            return result;
        }

        private string GetUsernameOrDomainFromPayload(JToken payload, string input)
        {
            string userPayload = string.Empty;
            // The order sets precedence. For example, with upn missing and email set, the email
            // value is what gets split, and unique_name is never read.
            string[] claimJson = new[] { (string)payload["upn"], (string)payload["email"], (string)payload["unique_name"] };
            foreach (var item in claimJson)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    // Any input other than the exact string "userName" yields the domain part, so
                    // "domain" and any other value behave the same.
                    userPayload = input == "userName" ? _authUtil.ExtractUsername(item) : _authUtil.ExtractDomain(item);
                    break;
                }
            }
            // The result is an empty string when all three claims are null or empty.
            return userPayload;
        }

        private void SetDomainAndUsername(
            CredentialsFromUser parameters,
            HttpContext httpContext,
            OAuth2ServerToken oauth2Token,
            out string domain,
            out string username)
        {
            // Get domain and username
            string domainAndUsername = SessionValidationMethod.CurrentDomainAndUsername(
                    httpContext,
                    FormsAuthenticationCookieName);
            // The current session's combined domain-and-username string wins when it exists, and
            // both parts are split from that one value.
            if (!string.IsNullOrEmpty(domainAndUsername))
            {
                domain = _authUtil.ExtractDomain(domainAndUsername);
                username = _authUtil.ExtractUsername(domainAndUsername);
            }
            else if (!string.IsNullOrEmpty(oauth2Token.UserDomain) && !string.IsNullOrEmpty(oauth2Token.UserName))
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
}
