/*
 * Implements the authentication service that the web layer calls for password, MFA, sync-token and
 * OAuth2-callback logins, for logout, session validation and credential loading. Each operation
 * resolves the active authenticator through the factory from the configured type, and single-user
 * mode forces that type to the local one. In Multiple mode a per-domain authenticator is looked up
 * by lower-case domain. A successful login builds a credential and caches it under the user GUID,
 * together with culture and configuration data that logout clears again. Failures come back as
 * response objects with status codes rather than exceptions, and messages are masked when the
 * authenticator hides details.
 */
using PrireNor.Authentication;
using PrireNor.Authentication.Authenticator;
using PrireNor.Authentication.Authenticator.Federate.WsFedExceptions;
using PrireNor.Authentication.Authenticator.MFA.Model;
using PrireNor.Authentication.Authenticator.MFA.Utils;
using PrireNor.Authentication.Authenticator.Multiple;
using PrireNor.Authentication.Cache;
using PrireNor.Authentication.ExceptionManagement;
using PrireNor.Authentication.Model;
using PrireNor.Authentication.Options;
using PrireNor.Authentication.Options.Build.OAuth2;
using PrireNor.Authentication.SessionValidationMethod;
using PrireNor.Authentication.Util;
using PrireNor.Cache;
using PrireNor.Commons;
using PrireNor.Commons.CryptographyServices;
using PrireNor.Configuration;
using PrireNor.Defs;
using PrireNor.Defs.Authentication;
using PrireNor.Defs.Authentication.Multiple;
using PrireNor.Defs.Authentication.OAuth2;
using PrireNor.Defs.BAEnvironment;
using PrireNor.Defs.BL;
using PrireNor.Defs.Organization;
using PrireNor.Defs.Settings.Environment;
using PrireNor.Log;
using PrireNor.OAuth2;
using PrireNor.OAuth2.Errors;
using PrireNor.OAuth2.Exceptions;
using PrireNor.OAuth2.Model;
using PrireNor.OAuth2.Responses;
using PrireNor.Organization;
using PrireNor.Resources;
using PrireNor.Saml2.Exceptions;
using PrireNor.Web.Interfaces;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Settings;
using Prirenor.MD.Services.Forms;
using Prirenor.Metadata.LDAP;
using Prirenor.Metadata.Security.Authentication.Multiple;
using Prirenor.Metadata.Settings;
using Prirenor.Settings;
using Prirenor.Trace;
using Prirenor.UtilCommon.Logger.EventLogCore;
using LanguageExt;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http.Headers;
using System.Security.Principal;
using System.Text;
using System.Web;
using System.Web.Configuration;
using Twilio;
using PrireNor.Authentication.Extensions;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using static System.EnumExtensions;

namespace PrireNor.Authentication.Service
{
    /// <summary>
    /// Registered as the default IAuthenticationService with a lifetime-scoped lifetime. All fields
    /// are readonly injected services, so the instance keeps no per-request state of its own;
    /// request data always arrives through the HttpContext arguments or HttpContext.Current.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class AuthenticationService : IAuthenticationService
    {
        /// <summary>
        /// Wraps unexpected exceptions: {0} receives the message and {1} the stack trace, followed
        /// by two CRLF pairs. AuthenticatorCall, AuthenticatorLogOutCall and ChangePassword use it,
        /// so callers get a plain Exception whose message embeds the original trace, and
        /// PopulateAuthInfoFromException reports that as a generic failure.
        /// </summary>
        private const string AuthenticationExceptionFormat = @"Authentication Manager Exception - {0}{1}" + "\r\n" + "\r\n";
        /// <summary>
        /// Minutes returned by GetSessionTimeOut when the authenticator reports zero or a negative
        /// timeout.
        /// </summary>
        private const int DefaultSessionTimeOut = 20;
        /// <summary>
        /// Bounds for the Inbox_RowsPerPage setting in GetPrirenorConfig: values below 10 are
        /// dropped entirely and values above 100 are capped at 100.
        /// </summary>
        private const short MIN_ROWS_PER_PAGE = 10;
        private const short MAX_ROWS_PER_PAGE = 100;
        private readonly IAuthenticatorFactory _authenticatorFactory;
        private readonly IAuthenticatorSessionValidationMethodResolver _sessionValidationMethodFactory;
        private readonly ISubTypeAuthenticatorSessionValidationMethodResolver _sessionValidationMethodSubTypeFactory;
        private readonly IOptionsManager _optionsManager;
        private readonly PrireNor.Authentication.Authenticator.Federate.Service.IFederationAuthenticationFacade _federationManager;
        private readonly PrireNor.Authentication.Util.IAuthenticationUtilities _util;
        private readonly IConfigurationManager _configurationManager;
        private readonly IBLApplicationSettings _applicationSettings;
        private readonly IUserManager _userManager;
        private readonly IBLConfiguration _configurationFacade;
        private readonly IOAuth2AuthorizationServer _oauth2AuthorizationServer;
        private readonly PrireNor.OAuth2.Errors.IOAuth2ErrorResponse _oauth2Errors;
        private readonly IOAuth2Tools _oauth2Tools;
        private readonly ICacheAuthenticationControl _cacheControl;
        private readonly IEventLogService _eventLogService;
        private readonly IOAuth2OptionsBuilderUtil _utilOAuth2Builder;
        private readonly ISettingsFactory _prirenorSettings;
        private readonly PrireNor.Authentication.IAuthenticationLogger _authenticationLogger;
        private readonly IBusinessEnvironmentService _businessEnvironmentService;
        private readonly IMFAUtilities _mfaUtilities;
        private readonly Prirenor.Interfaces.Settings.ISettingsValueService _SettingsValueService;
        private readonly ICookieSSOService _cookieSSOService;

        public AuthenticationService(IAuthenticatorFactory authenticatorFactory, IAuthenticatorSessionValidationMethodResolver sessionValidationMethodFactory,
            ISubTypeAuthenticatorSessionValidationMethodResolver sessionValidationMethodSubTypeFactory,
            IOptionsManager optionsManager, PrireNor.Authentication.Authenticator.Federate.Service.IFederationAuthenticationFacade federationManager,
            IBLApplicationSettings applicationSettings, IUserManager userManager, IBLConfiguration configurationFacade, PrireNor.Authentication.Util.IAuthenticationUtilities util,
            IConfigurationManager configurationManager, IOAuth2AuthorizationServer oauth2AuthorizationServer, PrireNor.OAuth2.Errors.IOAuth2ErrorResponse oauth2Errors, IOAuth2Tools oauth2Tools,
            ICacheAuthenticationControl cacheControl, IEventLogService eventLogService, IOAuth2OptionsBuilderUtil utilOAuth2Builder, ISettingsFactory prirenorSettings, IBusinessEnvironmentService businessEnvironmentService,
            IMFAUtilities mfaUtilities, Prirenor.Interfaces.Settings.ISettingsValueService SettingsValueService, ICookieSSOService cookieSSOService)
        {
            this._authenticatorFactory = authenticatorFactory;
            this._sessionValidationMethodFactory = sessionValidationMethodFactory;
            this._sessionValidationMethodSubTypeFactory = sessionValidationMethodSubTypeFactory;
            this._optionsManager = optionsManager;
            this._federationManager = federationManager;
            this._applicationSettings = applicationSettings;
            this._userManager = userManager;
            this._configurationFacade = configurationFacade;
            this._util = util;
            this._configurationManager = configurationManager;
            this._oauth2AuthorizationServer = oauth2AuthorizationServer;
            this._oauth2Errors = oauth2Errors;
            this._oauth2Tools = oauth2Tools;
            this._cacheControl = cacheControl;
            this._eventLogService = eventLogService;
            this._utilOAuth2Builder = utilOAuth2Builder;
            this._prirenorSettings = prirenorSettings;
            // The logger is built here from the options manager and the authentication trace
            // category rather than injected, so it reads the same options instance the rest of the
            // service uses.
            this._authenticationLogger = new PrireNor.Authentication.AuthenticationLogger(optionsManager, PrireNorTraces.Authentication);
            this._businessEnvironmentService = businessEnvironmentService;
            this._mfaUtilities = mfaUtilities;
            this._SettingsValueService = SettingsValueService;
            this._cookieSSOService = cookieSSOService;
        }

        private IUserManager UserManager
        {
            get
            {
                return this._userManager;
            }
        }

        private IBLApplicationSettings ApplicationSettings
        {
            get
            {
                return this._applicationSettings;
            }
        }

        #region IAuthenticationService

        /// <summary>
        /// Returns Authentication Response, based on user data. It implies a user and password authentication
        /// </summary>
        public AuthenticationResponse UserAuthenticate(CredentialsFromUser credentialsFromUser, HttpContext httpContext)
        {
            //Creating response of authentication
            AuthenticationResponse authInfo = new AuthenticationResponse();

            // Every outcome, thrown errors included, ends in a response object: the catch below
            // turns exceptions into status codes, so callers never receive an exception from this
            // method.
            try
            {
                //If Domain is empty, check if is a domain account or a local account
                if (string.IsNullOrEmpty(credentialsFromUser.Domain))
                {
                    // Domain resolution order: a domain prefix in the user name, then the only
                    // available domain, then the local-account domain when no domains exist. With
                    // two or more domains and no prefix the domain stays unresolved and the
                    // authenticator decides what to do with it.
                    var domain = this._util.ExtractDomain(credentialsFromUser.UserName);
                    if (string.IsNullOrEmpty(domain))
                    {
                        var domains = this.GetAvailableDomains();
                        if (domains.Count == 1)
                        {
                            // Example: available domains ["corp"] and user name "ann" with an
                            // empty domain field give Domain "corp".
                            domain = (string)domains.ToArray()[0];
                        }
                        else if (domains.Count == 0)
                        {
                            domain = PrireNor.Defs.Authentication.AuthenticationDomain.LocalAccount;
                        }
                    }
                    credentialsFromUser.Domain = domain;
                }

                // A missing login option defaults to AlwaysAsk, the same value the sync-token,
                // cookie and remote-user paths set explicitly.
                if (credentialsFromUser.LoginOption == null)
                    credentialsFromUser.LoginOption = LoginOptions.AlwaysAsk;

                string errorMessage = string.Empty;
                // AuthenticatorCall may skip the real authenticator (auto testing, remote user,
                // single-user mode), refuses domain\admon in production, and rethrows known
                // authentication failures for the catch below.
                var authenticatorResponse = this.AuthenticatorCall(credentialsFromUser, httpContext, ref errorMessage);

                // Three recognized outcomes: full authentication, credentials accepted with a
                // second factor still pending, or an error reported by the authenticator. Anything
                // else is treated as invalid credentials.
                if (authenticatorResponse.Authenticate)
                {
                    // create credential
                    var domain = this.ExtractDomain(this.GetCurrentDomainAndUsername(httpContext));
                    // The identity is read back from the session that the authenticator just
                    // established, not from the submitted credentials, so a bypass that
                    // substitutes a remote or single user shows up here. CheckUser throws when
                    // that user is missing or disabled, which lands in the catch.
                    var userName = this.ExtractUsername(this.GetCurrentDomainAndUsername(httpContext));
                    var user = this.CheckUser(this.GetCurrentAuthenticator(), domain, userName, credentialsFromUser.HostIp, Prirenor.Interfaces.AuthLog.AuthenticationLogEventType.OnLogin);
                    // CreateCredential also stores the credential in the cache under the user
                    // GUID, so later LoadCredential calls for this user hit the cache.
                    var credential = this.CreateCredential(user, credentialsFromUser.HostIp);
                    authInfo = this.CreateAuthenticationResponse(credential, credentialsFromUser, authenticatorResponse, httpContext);

                    // Runs after the response is built; it refreshes the cached single-user flag
                    // kept for this user GUID.
                    this.ValidateUniqueUser(user);
                }
                else if (authenticatorResponse.CredentialsSuccess)
                {
                    // Credentials passed but a second factor is required: this response carries no
                    // culture data, only the flags and the MFA parameters the client needs for the
                    // next step.
                    authInfo = this.CreateAuthenticationResponse(credentialsFromUser, authenticatorResponse, httpContext);
                    authInfo.MFAParameters = authenticatorResponse.MFAParameters;
                }
                else if (authenticatorResponse.HasError)
                {
                    // The user can get a error url.
                    this.PopulateAuthInfoFromError(credentialsFromUser, authInfo, httpContext, authenticatorResponse.ErrorMessage);
                }
                else
                {
                    // Neither success nor an explicit error is reported as invalid credentials,
                    // which the catch maps to a status code and possibly masks.
                    throw new UserInvalidCredentialException(credentialsFromUser.Domain, credentialsFromUser.UserName, ref errorMessage);
                }
            }
            catch (Exception ex)
            {
                //Get Authentication Information when an exception was thrown
                this.PopulateAuthInfoFromException(credentialsFromUser, httpContext, authInfo, ex);
            }

            // The HTTP status is always 200; success or failure travels in IsAuthenticate, Status
            // and the error fields.
            authInfo.HttpStatusCode = HttpStatusCode.OK;
            return authInfo;
        }

        /// <summary>
        /// Returns Authentication Response, based on user email. It implies that the user has been authenticated only in this environment
        /// </summary>
        public AuthenticationResponse UserAuthenticateWithSyncToken(string syncToken, HttpContext httpContext)
        {
            var authInfo = new AuthenticationResponse();

            // The token record is looked up by the synchronization token; an unknown token yields
            // a record without Id, which the else branch reports as not authenticated.
            OAuth2ServerToken oAuth2ServerToken = this._oauth2AuthorizationServer.GetOAuth2TokenBySyncToken(syncToken);

            // The record must exist and its sync-token expiry must still be in the future, both
            // sides compared in UTC.
            if (oAuth2ServerToken.Id.HasValue && oAuth2ServerToken.SyncTokenExpirationTimeUTC > DateTime.UtcNow)
            {
                // Clear synchronization token
                this._oauth2AuthorizationServer.ClearSyncToken(oAuth2ServerToken.Id.Value);

                // The sync token is cleared before authenticating, so it is spent even when the
                // login below fails. The credentials are rebuilt from the user stored on the token
                // record, without any password.
                CredentialsFromUser credentialsFromUser = new CredentialsFromUser();
                credentialsFromUser.Domain = oAuth2ServerToken.UserDomain;
                credentialsFromUser.UserName = oAuth2ServerToken.UserName;
                credentialsFromUser.LoginOption = LoginOptions.AlwaysAsk;
                // An absent request gives an empty host IP; AuthenticatorCall later overwrites it
                // from the request helper anyway.
                credentialsFromUser.HostIp = (httpContext.Request != null ? httpContext.Request.UserHostAddress : "");

                // The access token travels with the credentials, and IgnoreRemoteUser keeps a
                // configured REMOTE_USER from replacing this user in the bypass decision.
                credentialsFromUser.AccessToken = oAuth2ServerToken.AccessToken;
                credentialsFromUser.IgnoreRemoteUser = true;

                authInfo = this.UserAuthenticate(credentialsFromUser, httpContext);
                // In Multiple mode a failed login gets a specific message naming the authenticator
                // type configured for the user's domain, looked up by lower-case domain; the text
                // 'Unknow' is used when no authenticator matches.
                if (!authInfo.IsAuthenticate && this.GetCurrentAuthenticationType() == EAuthenticationType.Multiple)
                {
                    string type = "Unknow";
                    IAuthenticator authenticator;
                    if (((MultipleAuthenticator)GetCurrentAuthenticator()).Authenticators.TryGetValue(credentialsFromUser.Domain?.ToLower() ?? "", out authenticator) == true)
                    {
                        type = authenticator.AuthenticationType.ToString();
                        // The subtype is appended only when it is not Unknown, producing text such
                        // as 'FederateAuthentication - Saml2'.
                        type += authenticator.AuthenticationSubType != Prirenor.MD.Services.Forms.EAuthenticationSubType.Unknown ? " - " + authenticator.AuthenticationSubType.ToString() : "";
                    }
                    authInfo.IsAuthenticate = false;
                    authInfo.Status = "Error";
                    authInfo.Message = "Could not authenticate the user '" + credentialsFromUser.Domain + @"\" + credentialsFromUser.UserName + "' using an OAuth2 authenticator," +
                        " verify that the user's domain corresponds to the correct authenticator, for the '" + credentialsFromUser.Domain + "' domain the '" + type + "' authenticator is configured";
                    authInfo.ParamError = "";
                    // Failed Multiple logins send the client back to the application root rather
                    // than to an authenticator-specific page.
                    authInfo.ErrorRedirectUrl = AuthenticationTools.GetFullApplicationUrl(httpContext);
                }
                else
                {
                    // On success the response is enriched with the OAuth2 user profile and the
                    // access token; this path never returns a refresh token.
                    if (!string.IsNullOrEmpty(oAuth2ServerToken.AccessToken) && authInfo.IsAuthenticate)
                    {
                        authInfo.IsAuthenticate = true;
                        authInfo.UserProfile = this.GetOAuth2UserProfile(oAuth2ServerToken.AccessToken);
                        authInfo.AccessToken = oAuth2ServerToken.AccessToken;
                        // Expiry is sent as milliseconds since the Unix epoch; for example an
                        // expiry 90 seconds after the epoch gives 90000.
                        authInfo.AccessTokenExpiresIn = (long)(oAuth2ServerToken.AccessTokenExpirationTimeUTC - new DateTime(1970, 1, 1)).TotalMilliseconds;
                        authInfo.RefreshToken = "";
                        authInfo.DomainAndUsername = credentialsFromUser.Domain + "\\" + credentialsFromUser.UserName;
                    }
                }
            }
            else
            {
                authInfo.IsAuthenticate = false;
                // A missing or expired token reports ERROR_NOT_AUTHENTICATED as the numeric status
                // and points the client back to the application root.
                authInfo.Status = (Convert.ToInt32(BaseApplicationException.ENumberError.ERROR_NOT_AUTHENTICATED)).ToString();
                authInfo.Message = "Authentication Failed";
                authInfo.ParamError = "";
                authInfo.ErrorRedirectUrl = AuthenticationTools.GetFullApplicationUrl(httpContext);
            }

            authInfo.HttpStatusCode = HttpStatusCode.OK;
            return authInfo;
        }

        /// <summary>
        /// Returns Authentication Response, based on user data
        /// </summary>
        public AuthenticationResponse UserAuthenticateWithMFA(string code, HttpContext httpContext)
        {
            //Creating response of authentication
            AuthenticationResponse authInfo = new AuthenticationResponse();
            // The initial credentials use fixed names so error reporting has values when
            // verification fails before the real identity is known; they are replaced after a
            // successful verification.
            CredentialsFromUser credentialsFromUser = new CredentialsFromUser() { UserName = "MFA.User", Domain = "MFA.Domain" };

            try
            {
                AuthenticatorResponse authenticatorResponse = new AuthenticatorResponse();
                string errorMessage = string.Empty;

                // The host IP comes from the request helper, the same source AuthenticatorCall
                // uses, and is passed to the authenticator and the user log.
                string hostIp = this.GetHostIpFromRequest(httpContext.Request);

                // In Multiple mode the MFA cookie names the domain of the pending login, which
                // selects the per-domain authenticator. An invalid cookie or an unknown domain
                // falls back to the Multiple authenticator itself.
                if (this.GetCurrentAuthenticationType() == EAuthenticationType.Multiple)
                {
                    MFAVerification verifyUser = new MFAVerification()
                    {
                        Code = code
                    };

                    // No credential exists yet, so the culture comes from settings or the browser
                    // languages, used for the cookie validation messages.
                    CultureInfo language = this.GetCurrentUICulture(null, httpContext);

                    // verifyUser is passed by ref and only its Code is set beforehand, so the
                    // Domain read afterwards comes from this validation call.
                    ValidateMFACookieResponse verifyCookie = this._mfaUtilities.ValidateMFACookie(httpContext, ref verifyUser, language.Name);
                    if (verifyCookie.Success)
                    {
                        IAuthenticator authenticator;
                        if (this.TryGetAuthenticatorFromMultiple(verifyUser.Domain, out authenticator))
                        {
                            authenticatorResponse = authenticator.AuthenticateWithMFA(code, hostIp, httpContext, ref errorMessage);
                        }
                        else
                        {
                            authenticatorResponse = this.GetCurrentAuthenticator().AuthenticateWithMFA(code, hostIp, httpContext, ref errorMessage);
                        }
                    }
                    else
                    {
                        authenticatorResponse = this.GetCurrentAuthenticator().AuthenticateWithMFA(code, hostIp, httpContext, ref errorMessage);
                    }
                }
                else
                {
                    authenticatorResponse = this.GetCurrentAuthenticator().AuthenticateWithMFA(code, hostIp, httpContext, ref errorMessage);
                }

                // As in UserAuthenticate, the identity is read from the session the authenticator
                // created, and CheckUser throws for a missing or disabled user.
                if (authenticatorResponse.Authenticate)
                {
                    // create credential
                    var domain = this.ExtractDomain(this.GetCurrentDomainAndUsername(httpContext));
                    var userName = this.ExtractUsername(this.GetCurrentDomainAndUsername(httpContext));
                    credentialsFromUser = new CredentialsFromUser() { UserName = userName, Domain = domain };

                    var user = this.CheckUser(this.GetCurrentAuthenticator(), domain, userName, hostIp, Prirenor.Interfaces.AuthLog.AuthenticationLogEventType.OnLogin);
                    var credential = this.CreateCredential(user, hostIp);
                    authInfo = this.CreateAuthenticationResponse(credential, credentialsFromUser, authenticatorResponse, httpContext);
                }
                else if (authenticatorResponse.HasError)
                {
                    // The user can get a error url.
                    authInfo.HasError = true;
                    authInfo.IsAuthenticate = false;
                    authInfo.Error = authenticatorResponse.ErrorMessage;
                }
                else
                {
                    // Thrown with the fixed MFA names, since no real identity is known at this
                    // point.
                    throw new UserInvalidCredentialException(credentialsFromUser.Domain, credentialsFromUser.UserName, ref errorMessage);
                }
            }
            catch (Exception ex)
            {
                //Get Authentication Information when an exception was thrown
                this.PopulateAuthInfoFromException(credentialsFromUser, httpContext, authInfo, ex);
            }

            authInfo.HttpStatusCode = HttpStatusCode.OK;
            return authInfo;
        }

        /// <summary>
        /// Logs out a user from authentication session
        /// </summary>
        public LogOutResponse LogOut(HttpContext httpContext, string sourceLogout, string userIdentity)
        {
            // An empty or null source defaults to a user-initiated logout.
            sourceLogout = string.IsNullOrEmpty(sourceLogout) ? SourceLogout.User : sourceLogout;
            LogOutResponse response = new LogOutResponse();
            string domain = string.Empty;

            try
            {
                //Check if there is a remote user configured - Admin Tool
                if (!this._configurationFacade.UseDefaultRemoteUserParam())
                {
                    // When the remote-user parameter is not the default one, the forced remote
                    // user is removed before the logout runs.
                    this._configurationFacade.RemoveRemoteUserForced();
                }

                string username = string.Empty;
                // Domain and user name stay empty when no identity is found; the authenticator
                // still runs its logoff with those empty values.
                string domainAndUserName = this.GetCurrentDomainAndUsername(httpContext);
                if (!string.IsNullOrEmpty(domainAndUserName))
                {
                    domain = this.ExtractDomain(domainAndUserName);
                    username = this.ExtractUsername(domainAndUserName);
                }

                CredentialsFromUser credentialsFromUser = new CredentialsFromUser();
                credentialsFromUser.Domain = domain;
                credentialsFromUser.UserName = username;
                credentialsFromUser.UserIdentity = userIdentity;

                // The authenticator choice, the logoff and the per-user cache cleanup all happen
                // in AuthenticatorLogOutCall.
                response = this.AuthenticatorLogOutCall(credentialsFromUser, sourceLogout, httpContext);
            }
            catch (Exception ex)
            {
                // Any failure becomes an error URL on the response; the domain is passed so the
                // description can be masked under that domain's rules.
                this.PopulateLogoutResponseFromException(httpContext, response, ex, domain);
            }

            return response;
        }

        /// <summary>
        /// Determines if user's session is Valid
        /// </summary>
        public bool ValidateSession(HttpContext httpContext)
        {
            // Starts false so that an exception or a failed XSRF check leaves the session invalid.
            var isAuthenticated = false;
            try
            {
                var authenticator = this.GetCurrentAuthenticator();

                // Authenticator selection by priority: an OAuth2 bearer request, unless OAuth2 is
                // already the active type, uses the OAuth2 server authenticator; a Basic
                // Authorization header uses HttpBasic; single-user mode uses the local
                // authenticator; otherwise the active one.
                if (this._oauth2Tools.IsOAuth2Request(httpContext) && this.GetCurrentAuthenticationType() != EAuthenticationType.OAuth2)
                {
                    authenticator = this._authenticatorFactory.GetInstance(EAuthenticationType.OAuth2Server);
                }
                else if (this.IsHttpBasicRequest(httpContext))
                {
                    authenticator = this._authenticatorFactory.GetInstance(EAuthenticationType.HttpBasic);
                }
                else if (this.ThereIsOnlyOneUserInDatabase())
                {
                    authenticator = this._authenticatorFactory.GetInstance(EAuthenticationType.PrireNor);
                }

                // The XSRF check runs before session validation; when it fails the method returns
                // false without asking the authenticator.
                if (this.ValidXSRFToken(httpContext, authenticator))
                {
                    // Just Validate User Session
                    var sessionValidationResponse = authenticator.ValidateRequest(httpContext);
                    // A session that is no longer valid but still names a user is logged out
                    // internally, which also clears that user's cached credential, cultures and
                    // configuration map.
                    if (!sessionValidationResponse.IsAuthenticated && !string.IsNullOrEmpty(sessionValidationResponse.UserDomain) && !string.IsNullOrEmpty(sessionValidationResponse.UserName))
                    {
                        var credentialsFromUser = new CredentialsFromUser();
                        credentialsFromUser.Domain = sessionValidationResponse.UserDomain;
                        credentialsFromUser.UserName = sessionValidationResponse.UserName;
                        credentialsFromUser.UserIdentity = sessionValidationResponse.UserIdentity;
                        this.AuthenticatorLogOutCall(credentialsFromUser, SourceLogout.InternalLogic, httpContext);
                    }

                    isAuthenticated = sessionValidationResponse.IsAuthenticated;
                }
            }
            catch (Exception)
            {
                // Exceptions, such as a malformed Authorization header rejected by header parsing,
                // count as an invalid session.
                isAuthenticated = false;
            }

            if (!isAuthenticated)
            {
                // Clearing the principal means later code in the same request sees no user.
                httpContext.User = null;
            }

            return isAuthenticated;
        }

        public ICredential LoadCredential()
        {
            // Uses the ambient ASP.NET context of the current request.
            return this.LoadCredential(HttpContext.Current);
        }

        /// <summary>
        /// Loads the credential
        /// </summary>
        public ICredential LoadCredential(HttpContext httpContext)
        {
            // The principal's name, or an empty string when there is no principal name, which
            // makes the string overload return null.
            string domainAndUserName = AuthenticationTools.GetDomainAndUsernameFromPrincipal(httpContext.User);
            return this.LoadCredential(domainAndUserName ?? string.Empty);
        }

        /// <summary>
        /// Loads the credential
        /// </summary>
        public ICredential LoadCredential(string domainAndUserName)
        {
            if (!string.IsNullOrEmpty(domainAndUserName))
            {
                //Get User from Database
                var credentials = domainAndUserName.Split(new[] { '\\' });

                // Example: 'corp\ann' splits into ['corp','ann'], giving domain 'corp' and user
                // 'ann'. Three or more parts give an empty domain and the first part as user,
                // which the four-argument overload turns into null. A name without a backslash is
                // rejected here.
                if (credentials.Length >= 2)
                {
                    string domain = credentials.Length == 2 ? credentials[0] : string.Empty;
                    string username = credentials.Length == 2 ? credentials[1] : credentials[0];

                    return this.LoadCredential(domain, username);

                }
            }

            return null;
        }

        /// <summary>
        /// Loads the credential
        /// </summary>
        public ICredential LoadCredential(string domain, string username)
        {
            // Defaults: no client IP, and disabled users are rejected.
            return this.LoadCredential(domain, username, "", true);
        }


        /// <summary>
        /// Loads the credential
        /// </summary>
        public ICredential LoadCredential(int idUser)
        {
            // Null when the id matches no user.
            CUser user = this.UserManager.getUser(idUser);

            if (user != null)
            {
                return this.LoadCredential(user.Domain, user.UserName);
            }

            return null;
        }

        /// <summary>
        /// Same as LoadCredential(int) except that disabled users still receive a credential.
        /// </summary>
        public ICredential LoadCredentialNoValidateUserIsDisable(int idUser)
        {
            CUser user = this.UserManager.getUser(idUser);
            if (user != null)
            {
                return this.LoadCredential(user.Domain, user.UserName, "", false);
            }

            return null;
        }

        /// <summary>
        /// Loads the credential
        /// </summary>
        public ICredential LoadCredential(string domain, string username, string clientIp, bool validateUserIsEnabled)
        {
            // Returns the cached credential for the user GUID when one exists; otherwise builds it
            // from the user record and caches it. A cached credential is returned without
            // re-checking Enabled; the enabled rule only applies when a new credential is built.
            // Empty domain or user name, or any exception during the lookup, yields null.
            CCredential credential = null;
            CUser user = null;

            try
            {
                if (!string.IsNullOrEmpty(domain) && !string.IsNullOrEmpty(username))
                {
                    user = this._util.GetUserForAuthentication(domain, username);
                    var guidUser = user.UserGuid.ToString();
                    credential = (CCredential)this._cacheControl.GetCredentialByGuidUser(guidUser);
                    if (credential == null && user != null)
                    {
                        if (validateUserIsEnabled && !user.Enabled)
                        {
                            return null;
                        }

                        credential = new CCredential(user, clientIp);
                        // LogoutCleanCache and GetUserCache address this entry by the same GUID
                        // string key.
                        this._cacheControl.StoreCredentialByGuidUser(guidUser, credential);
                    }
                }
            }
            catch (Exception)
            {
                credential = null;
            }

            return credential;
        }

        /// <summary>
        /// Loads the credential
        /// </summary>
        public ICredential LoadCredential(Guid guidUser, string clientIp, bool validateUserIsEnabled)
        {
            // GUID variant: looks in the cache first and reads the user record only on a miss,
            // with the same enabled rule and the same null-on-error behavior.
            CCredential credential = null;

            try
            {
                credential = (CCredential)this._cacheControl.GetCredentialByGuidUser(guidUser.ToString());
                if (credential == null)
                {
                    var user = this._util.GetUserForAuthentication(guidUser);
                    if (user != null)
                    {
                        if (validateUserIsEnabled && !user.Enabled)
                        {
                            return null;
                        }

                        credential = new CCredential(user, clientIp);
                        this._cacheControl.StoreCredentialByGuidUser(guidUser.ToString(), credential);
                    }
                }
            }
            catch (Exception)
            {
                credential = null;
            }

            return credential;
        }

        /// <summary>
        /// Loads the credential
        /// </summary>
        public ICredential LoadAdmonCredential()
        {
            // Loads the built-in domain\admon account with 'localhost' as client IP and without
            // the enabled check.
            string domain = "domain";
            string username = "admon";
            return this.LoadCredential(domain, username, "localhost", false);
        }

        /// <summary>
        /// Determines if the user is authenticated, included the principal injection
        /// </summary>
        public AuthenticationResponse IsAuthenticatedWithPrincipalInjection(int calls)
        {
            // The status starts at 200 and is overwritten below for unauthenticated results.
            var response = new AuthenticationResponse();
            response.HttpStatusCode = HttpStatusCode.OK;
            // ValidateSession records the validation method name in HttpContext.Items, which is
            // read back right after.
            var authenticatedSession = this.ValidateSession(HttpContext.Current);
            response.ValidationMethod = (string)HttpContext.Current.Items[ValidationMethod.Name];

            if (authenticatedSession)
            {
                // A valid session is replayed through UserAuthenticate so the response carries the
                // same culture and settings data as a fresh login.
                string domainAndUsername = this.GetCurrentDomainAndUsername(HttpContext.Current);
                var credentialsFromUser = new CredentialsFromUser();
                credentialsFromUser.Domain = this._util.ExtractDomain(domainAndUsername);
                credentialsFromUser.UserName = this._util.ExtractUsername(domainAndUsername);
                response = this.UserAuthenticate(credentialsFromUser, HttpContext.Current);
                response.HttpStatusCode = HttpStatusCode.OK;
            }
            else
            {
                response.IsAuthenticate = false;
                response.HttpStatusCode = HttpStatusCode.Unauthorized;
                // Errors left in HttpContext.Items during validation refine the result: a disabled
                // or unknown user gets 200 with the matching code and the affected name, anything
                // else gets 401 with ERROR_NOT_AUTHENTICATED.
                if (HttpContext.Current.Items[AuthenticationErrors.AuthenticationUserNotEnabledCode] != null)
                {
                    response.ErrorCode = (Convert.ToInt32(BaseApplicationException.ENumberError.ERROR_USER_IS_NOT_ENABLE)).ToString();
                    response.DomainAndUsername = (string)HttpContext.Current.Items[AuthenticationErrors.AuthenticationUserNotEnabledCode];
                    response.HttpStatusCode = HttpStatusCode.OK;
                }
                else if (HttpContext.Current.Items[AuthenticationErrors.AuthenticationUserNotFoundCode] != null)
                {
                    response.ErrorCode = (Convert.ToInt32(BaseApplicationException.ENumberError.ERROR_USER_NOT_FOUND)).ToString();
                    response.DomainAndUsername = (string)HttpContext.Current.Items[AuthenticationErrors.AuthenticationUserNotFoundCode];
                    response.HttpStatusCode = HttpStatusCode.OK;
                }
                else
                {
                    response.ErrorCode = (Convert.ToInt32(BaseApplicationException.ENumberError.ERROR_NOT_AUTHENTICATED)).ToString();
                    response.DomainAndUsername = "";
                }

                // Fix error cross domain in chrome, is the reason why return OK
                if (calls > 1)
                {
                    // From the second call on (calls above 1) an unauthenticated result is still
                    // sent with 200, and only ErrorCode reports the failure.
                    response.HttpStatusCode = HttpStatusCode.OK;
                }
            }

            return response;
        }

        /// <summary>
        /// Read access token for SSO
        /// </summary>
        public string GetAccessTokenFromAuthorizationServer(string code, string rawState, HttpContext httpContext)
        {
            // Handles the OAuth2 callback while this application acts as a client: it exchanges
            // the authorization code, checks the local user and returns the URL to redirect to,
            // either carrying a sync token or describing an error. It never throws; every failure
            // becomes an error URL.
            this._authenticationLogger.TraceInfo("BEGIN: GetAccessTokenFromAuthorizationServer: rawState:" + rawState + ", IP: " + httpContext.HostIp());
            OAuth2ServerToken oAuth2ServerToken = null;
            try
            {
                var authenticator = this.GetCurrentAuthenticator();
                // Only the OAuth2 client and Multiple authenticators take part; other types fall
                // through to the invalid-request error at the end.
                if (authenticator is OAuth2ClientAuthenticator || authenticator is MultipleAuthenticator)
                {
                    // The token record created when the flow started is found by its state value;
                    // an unknown state gives a record without Id.
                    oAuth2ServerToken = this._oauth2AuthorizationServer.GetOAuth2TokenByState(rawState);
                    if (oAuth2ServerToken.Id.HasValue)
                    {
                        if (authenticator is MultipleAuthenticator)
                        {
                            MultipleAuthenticator multilpe = authenticator as MultipleAuthenticator;

                            // With multiple authentication the domain is read from the state,
                            // so that the authorization codes can be matched to the right authenticator
                            if (string.IsNullOrEmpty(oAuth2ServerToken.UserDomain))
                            {
                                // Example: a state containing the begin marker, then 'corp', then
                                // the end marker gives UserDomain 'corp'. Without the begin marker
                                // the domain stays empty. The end marker is searched from the
                                // start of the string, so it must come after the begin marker;
                                // otherwise Substring throws and the generic catch returns a
                                // server error.
                                oAuth2ServerToken.UserDomain = "";
                                if (rawState.Contains(OAuth2Constants.PREFIX_DOMAIN_BEGIN))
                                {
                                    int iPosBeginDomain = rawState.IndexOf(OAuth2Constants.PREFIX_DOMAIN_BEGIN) + OAuth2Constants.PREFIX_DOMAIN_BEGIN.Length;
                                    int iPosEndDomain = rawState.IndexOf(OAuth2Constants.PREFIX_DOMAIN_END);

                                    oAuth2ServerToken.UserDomain = rawState.Substring(iPosBeginDomain, iPosEndDomain - iPosBeginDomain);
                                }
                            }

                            // The exchange uses the OAuth2 client configuration for that domain,
                            // whose construction also creates or updates the internal SSO
                            // application.
                            oAuth2ServerToken = multilpe.GetAccessTokenFromAuthorizationServer(code, oAuth2ServerToken, this.GetOAuth2ClientConfig(oAuth2ServerToken.UserDomain, httpContext), httpContext);
                        }
                        else
                        {
                            oAuth2ServerToken = ((OAuth2ClientAuthenticator)authenticator).GetAccessTokenFromAuthorizationServer(code, oAuth2ServerToken, this.GetOAuth2ClientConfig(oAuth2ServerToken?.UserDomain, httpContext), httpContext);
                        }

                        // check user exist
                        var user = this._util.GetUserForAuthentication(oAuth2ServerToken.UserDomain, oAuth2ServerToken.UserName);
                        // A user who is missing or disabled locally turns into an error URL that
                        // names the user and carries the assertion id.
                        if (user == null)
                        {
                            _authenticationLogger.TraceError("GetAccessTokenFromAuthorizationServer: User is null, " + oAuth2ServerToken.UserDomain + @"\" + oAuth2ServerToken.UserName + ", Application URL:" + AuthenticationTools.GetFullApplicationUrl(httpContext) + ", AssertionId:" + oAuth2ServerToken.AssertionId);
                            return AuthenticationTools.GenerateAuthenticationUriError(rawState, oAuth2ServerToken.UserDomain, oAuth2ServerToken.UserName, this._oauth2Errors.UserNotFound(oAuth2ServerToken.UserDomain, oAuth2ServerToken.UserName), httpContext, AuthenticationTools.GetFullApplicationUrl(httpContext), oAuth2ServerToken.AssertionId);
                        }

                        // check user is enabled
                        if (!user.Enabled)
                        {
                            _authenticationLogger.TraceError("GetAccessTokenFromAuthorizationServer: User is disabled, " + user.Domain + @"\" + user.UserName + ", Application URL:" + AuthenticationTools.GetFullApplicationUrl(httpContext) + ", AssertionId:" + oAuth2ServerToken.AssertionId);
                            return AuthenticationTools.GenerateAuthenticationUriError(rawState, user.Domain, user.UserName, this._oauth2Errors.UserDisabled, httpContext, AuthenticationTools.GetFullApplicationUrl(httpContext), oAuth2ServerToken.AssertionId);
                        }
                        // clear states from original authorization
                        Dictionary<string, string> states = new Dictionary<string, string>();
                        states.Add(OAuth2Constants.STATE, "");
                        states.Add(OAuth2Constants.NONCE, "");
                        states.Add(OAuth2Constants.ERROR_PAGE, "");
                        oAuth2ServerToken.ClientStates = states;
                        // When the update is stored (the result has an Id) the client goes to the
                        // callback URL with the sync token, which UserAuthenticateWithSyncToken
                        // later redeems. A failed update produces a server-error URL.
                        if (this._oauth2AuthorizationServer.UpdateOAuth2Token(oAuth2ServerToken).Id.HasValue)
                        {
                            // oauth2callback?syncToken={{syncToken}}
                            return this.GetUrlBaseForAccessTokenCallback(rawState, httpContext) + "syncToken=" + oAuth2ServerToken.SynchronizationToken;
                        }
                        _authenticationLogger.TraceError("GetAccessTokenFromAuthorizationServer: Error:" + this._oauth2Errors.ServerError.ErrorDescription + ", " + user.Domain + @"\" + user.UserName + ", Application URL:" + AuthenticationTools.GetFullApplicationUrl(httpContext) + ", AssertionId:" + oAuth2ServerToken.AssertionId);
                        return AuthenticationTools.GenerateAuthenticationUriError(rawState, this._oauth2Errors.ServerError, httpContext, AuthenticationTools.GetFullApplicationUrl(httpContext), oAuth2ServerToken.AssertionId);
                    }
                    else
                    {
                        // A record without Id may still carry an error from the provider's token
                        // response, which is forwarded unchanged.
                        if (oAuth2ServerToken.OriginalAccessTokenResponse != null && oAuth2ServerToken.OriginalAccessTokenResponse.HasError)
                        {
                            _authenticationLogger.TraceError("GetAccessTokenFromAuthorizationServer: Error:" + oAuth2ServerToken.OriginalAccessTokenResponse.Error.ErrorDescription + ", rawState:" + rawState + ", Application URL:" + AuthenticationTools.GetFullApplicationUrl(httpContext) + ", AssertionId:" + oAuth2ServerToken.AssertionId);
                            return AuthenticationTools.GenerateAuthenticationUriError(rawState, oAuth2ServerToken.OriginalAccessTokenResponse.Error, httpContext, AuthenticationTools.GetFullApplicationUrl(httpContext), oAuth2ServerToken.AssertionId);
                        }
                    }
                }
                _authenticationLogger.TraceError("GetAccessTokenFromAuthorizationServer: Error:" + this._oauth2Errors.ServerError.ErrorDescription + ", rawState:" + rawState + ", Application URL:" + AuthenticationTools.GetFullApplicationUrl(httpContext));
                // Reached for unsupported authenticator types, or an unknown state without a
                // provider error.
                return AuthenticationTools.GenerateAuthenticationUriError(rawState, this._oauth2Errors.InvalidRequest, httpContext, AuthenticationTools.GetFullApplicationUrl(httpContext));

            }
            catch (UserNotFoundException ex)
            {
                // Each catch includes the assertion id only when the token record was loaded and
                // has an Id, and maps its exception to the matching OAuth2 error: user not found,
                // user disabled, the exception's own OAuth2 error, duplicate email, or a generic
                // server error.
                string assertionId = "";
                if (oAuth2ServerToken != null)
                {
                    if (oAuth2ServerToken.Id.HasValue)
                    {
                        assertionId = oAuth2ServerToken.AssertionId;
                    }
                }
                _authenticationLogger.TraceError("GetAccessTokenFromAuthorizationServer: UserNotFoundException:  The user " + ex.Domain + "\\" + ex.User + " is not found in Prirenor, ApplicationUrl:" + AuthenticationTools.GetFullApplicationUrl(httpContext) + ",rawState:" + rawState + ", assertionId:" + assertionId);
                return AuthenticationTools.GenerateAuthenticationUriError(rawState, ex.Domain, ex.User, this._oauth2Errors.UserNotFound(ex.Domain, ex.User), httpContext, AuthenticationTools.GetFullApplicationUrl(httpContext), assertionId);
            }
            catch (UserNotEnabledException ex)
            {
                string assertionId = "";
                if (oAuth2ServerToken != null)
                {
                    if (oAuth2ServerToken.Id.HasValue)
                    {
                        assertionId = oAuth2ServerToken.AssertionId;
                    }
                }
                _authenticationLogger.TraceError("GetAccessTokenFromAuthorizationServer: UserNotEnabledException:  The user " + ex.Domain + "\\" + ex.User + " is not enabled in Prirenor, ApplicationUrl:" + AuthenticationTools.GetFullApplicationUrl(httpContext) + ",rawState:" + rawState + ", assertionId:" + assertionId);
                return AuthenticationTools.GenerateAuthenticationUriError(rawState, ex.Domain, ex.User, this._oauth2Errors.UserDisabled, httpContext, AuthenticationTools.GetFullApplicationUrl(httpContext), assertionId);
            }
            catch (OAuth2Exception ex)
            {
                string assertionId = "";
                if (oAuth2ServerToken != null)
                {
                    if (oAuth2ServerToken.Id.HasValue)
                    {
                        assertionId = oAuth2ServerToken.AssertionId;
                    }
                }
                AuthErrorResponse authError = ex.GetOAuth2ErrorResponse();
                _authenticationLogger.TraceError("GetAccessTokenFromAuthorizationServer: OAuth2Exception:  Error:" + authError.ErrorDescription + ", ApplicationUrl:" + AuthenticationTools.GetFullApplicationUrl(httpContext) + ",rawState:" + rawState + ", assertionId:" + assertionId);
                return AuthenticationTools.GenerateAuthenticationUriError(rawState, authError, httpContext, AuthenticationTools.GetFullApplicationUrl(httpContext), assertionId);
            }
            catch (EmailDuplicateException ex)
            {
                string assertionId = "";
                if (oAuth2ServerToken != null)
                {
                    if (oAuth2ServerToken.Id.HasValue)
                    {
                        assertionId = oAuth2ServerToken.AssertionId;
                    }
                }
                _authenticationLogger.TraceError("GetAccessTokenFromAuthorizationServer: EmailDuplicateException: The email account is assigned to more than one user, ApplicationUrl:" + AuthenticationTools.GetFullApplicationUrl(httpContext) + ",rawState:" + rawState + ", assertionId:" + assertionId);
                return AuthenticationTools.GenerateAuthenticationUriError(rawState, ex.Domain, ex.User, this._oauth2Errors.EmailDuplicate, httpContext, AuthenticationTools.GetFullApplicationUrl(httpContext), assertionId);
            }
            catch (Exception)
            {
                string assertionId = "";
                if (oAuth2ServerToken != null)
                {
                    if (oAuth2ServerToken.Id.HasValue)
                    {
                        assertionId = oAuth2ServerToken.AssertionId;
                    }
                }
                _authenticationLogger.TraceError("GetAccessTokenFromAuthorizationServer: OAuth2Exception:  Error:" + this._oauth2Errors.ServerError.ErrorDescription + ", ApplicationUrl:" + AuthenticationTools.GetFullApplicationUrl(httpContext) + ",rawState:" + rawState + ", assertionId:" + assertionId);
                return AuthenticationTools.GenerateAuthenticationUriError(rawState, this._oauth2Errors.ServerError, httpContext, AuthenticationTools.GetFullApplicationUrl(httpContext), assertionId);
            }
        }

        /// <summary>
        /// Read access token for workportal
        /// </summary>
        public string GetAccessTokenForWorkportal(string code, string rawState, HttpContext httpContext)
        {
            // Redeems an authorization code issued to the built-in Workportal application and
            // hands the resulting token to the client through a short-lived sync token in the
            // redirect URL.
            this._authenticationLogger.TraceInfo("BEGIN: GetAccessTokenForWorkportal: rawState:" + rawState + ", IP: " + httpContext.HostIp());
            OAuth2ServerToken oAuth2ServerToken = null;
            try
            {

                oAuth2ServerToken = this._oauth2AuthorizationServer.GetOAuth2TokenByState(rawState);
                if (oAuth2ServerToken.Id.HasValue)
                {
                    // Client id and secret come from the registered Workportal application; the
                    // redirect URI is the one stored with the code when that code is found, else
                    // the application's default.
                    OAuth2ServerApp app = _oauth2AuthorizationServer.GetApplicationById(OAuth2NativeApp.PRIRENOR_WORKPORTAL_APPLICATION_ID);
                    OAuthAuthorizationCode authCode = this._oauth2AuthorizationServer.GetAuthorizationCodeByCode(code);
                    AccessTokenParameters accessTokenRequest = new AccessTokenParameters
                    {
                        Client_Id = app.ClientId,
                        Client_Secret = app.ClientSecret,
                        Code = code,
                        Grant_Type = AuthorizationGrantType.AUTHORIZATION_CODE_GRANT,
                        Redirect_Uri = authCode != null ? authCode.RedirectUri : app.RedirectUri,
                    };

                    // The access-token request goes to the local authorization server with the
                    // authorization-code grant.
                    AccessTokenResponse accessToken = _oauth2AuthorizationServer.GetAccessToken(accessTokenRequest);

                    oAuth2ServerToken.AccessToken = accessToken.AccessToken;
                    // ExpiresIn is in seconds from now; a null value throws and ends in the
                    // server-error URL through the generic catch.
                    oAuth2ServerToken.AccessTokenExpirationTimeUTC = DateTime.UtcNow.AddSeconds(accessToken.ExpiresIn.Value);
                    oAuth2ServerToken.RefreshToken = accessToken.RefreshToken;
                    // Scopes from the token response are parsed into the stored scope format, and
                    // the authorization code is cleared on the record once redeemed.
                    oAuth2ServerToken.Scope = this._oauth2Tools.ParseScopes(accessToken.Scope);
                    oAuth2ServerToken.TokenType = accessToken.TokenType;
                    oAuth2ServerToken.AuthorizationCode = null;
                    // Generating synchronization token, 5 minute
                    oAuth2ServerToken.SynchronizationToken = this._oauth2Tools.GenerateToken();
                    // Example: a record updated at time T accepts its sync token until T plus 5
                    // minutes, the expiry UserAuthenticateWithSyncToken checks.
                    oAuth2ServerToken.SyncTokenExpirationTimeUTC = DateTime.UtcNow.AddMinutes(5);
                    // clear states from original authorization
                    Dictionary<string, string> states = new Dictionary<string, string>();
                    states.Add(OAuth2Constants.STATE, "");
                    states.Add(OAuth2Constants.NONCE, "");
                    states.Add(OAuth2Constants.ERROR_PAGE, "");
                    oAuth2ServerToken.ClientStates = states;
                    // Only a stored update leads to the sync-token redirect under new-workportal;
                    // otherwise a server-error URL is returned.
                    if (this._oauth2AuthorizationServer.UpdateOAuth2Token(oAuth2ServerToken).Id.HasValue)
                    {
                        // oauth2callback?syncToken={{syncToken}}
                        return AuthenticationTools.GetFullApplicationUrl(httpContext) + "/new-workportal?syncToken=" + oAuth2ServerToken.SynchronizationToken;
                    }
                    _authenticationLogger.TraceError("GetAccessTokenFromAuthorizationServer: Error:" + this._oauth2Errors.ServerError.ErrorDescription + ", " + oAuth2ServerToken.UserDomain + @"\" + oAuth2ServerToken.UserName + ", Application URL:" + AuthenticationTools.GetFullApplicationUrl(httpContext) + ", AssertionId:" + oAuth2ServerToken.AssertionId);
                    return AuthenticationTools.GenerateAuthenticationUriError(rawState, this._oauth2Errors.ServerError, httpContext, AuthenticationTools.GetFullApplicationUrl(httpContext), oAuth2ServerToken.AssertionId);
                }
                else
                {
                    // A record without Id may still carry a provider error from the original token
                    // response, which is forwarded unchanged.
                    if (oAuth2ServerToken.OriginalAccessTokenResponse != null && oAuth2ServerToken.OriginalAccessTokenResponse.HasError)
                    {
                        _authenticationLogger.TraceError("GetAccessTokenFromAuthorizationServer: Error:" + oAuth2ServerToken.OriginalAccessTokenResponse.Error.ErrorDescription + ", rawState:" + rawState + ", Application URL:" + AuthenticationTools.GetFullApplicationUrl(httpContext) + ", AssertionId:" + oAuth2ServerToken.AssertionId);
                        return AuthenticationTools.GenerateAuthenticationUriError(rawState, oAuth2ServerToken.OriginalAccessTokenResponse.Error, httpContext, AuthenticationTools.GetFullApplicationUrl(httpContext), oAuth2ServerToken.AssertionId);
                    }
                }
                // An unknown state with no provider error yields the invalid-request error.
                return AuthenticationTools.GenerateAuthenticationUriError(rawState, this._oauth2Errors.InvalidRequest, httpContext, AuthenticationTools.GetFullApplicationUrl(httpContext));
            }
            catch (OAuth2Exception ex)
            {
                // Both catches include the assertion id only when the token record was loaded with
                // an Id.
                string assertionId = "";
                if (oAuth2ServerToken != null)
                {
                    if (oAuth2ServerToken.Id.HasValue)
                    {
                        assertionId = oAuth2ServerToken.AssertionId;
                    }
                }
                AuthErrorResponse authError = ex.GetOAuth2ErrorResponse();
                _authenticationLogger.TraceError("GetAccessTokenFromAuthorizationServer: OAuth2Exception:  Error:" + authError.ErrorDescription + ", ApplicationUrl:" + AuthenticationTools.GetFullApplicationUrl(httpContext) + ",rawState:" + rawState + ", assertionId:" + assertionId);
                return AuthenticationTools.GenerateAuthenticationUriError(rawState, authError, httpContext, AuthenticationTools.GetFullApplicationUrl(httpContext), assertionId);
            }
            catch (Exception)
            {
                string assertionId = "";
                if (oAuth2ServerToken != null)
                {
                    if (oAuth2ServerToken.Id.HasValue)
                    {
                        assertionId = oAuth2ServerToken.AssertionId;
                    }
                }
                _authenticationLogger.TraceError("GetAccessTokenFromAuthorizationServer: OAuth2Exception:  Error:" + this._oauth2Errors.ServerError.ErrorDescription + ", ApplicationUrl:" + AuthenticationTools.GetFullApplicationUrl(httpContext) + ",rawState:" + rawState + ", assertionId:" + assertionId);
                return AuthenticationTools.GenerateAuthenticationUriError(rawState, this._oauth2Errors.ServerError, httpContext, AuthenticationTools.GetFullApplicationUrl(httpContext), assertionId);

            }

        }

        /// <summary>
        /// Read user data from cookie
        /// </summary>
        public Dictionary<string, string> ReadUserCookies(string source, string internalState, HttpContext httpContext)
        {
            // Builds the key/value map the login page uses to decide what to show. A valid session
            // returns the user (plus an OAuth2 code for external logins). Without a session, the
            // forms login page and the SSO cookie are consulted. Finally the login-options and
            // saved-password cookies may log the user in or prefill the form. Keys are upserted
            // because several stages write the same key.
            var fieldsToInyect = new Dictionary<string, string>();
            //Forms Authentication of application read cookie,  it is cookie settings
            if (this.ValidateSession(httpContext))
            {
                //Search through the authentication SSO cookie
                var domainAndUserNameSSO = this.GetCurrentDomainAndUsername(httpContext);
                // An empty identity falls through to the cookie stage at the end even though the
                // session validated.
                if (!string.IsNullOrEmpty(domainAndUserNameSSO))
                {
                    // Check that the user is valid, if not, redirect the application to error page
                    var urlErrorRedirect = (string)null;
                    // The user is checked again so that a missing or disabled account produces an
                    // error URL instead of a success map.
                    try
                    {
                        var user = this.CheckUser(this.GetCurrentAuthenticator(), this._util.ExtractDomain(domainAndUserNameSSO), this._util.ExtractUsername(domainAndUserNameSSO), httpContext.Request != null ? httpContext.Request.UserHostAddress : "", Prirenor.Interfaces.AuthLog.AuthenticationLogEventType.OnLogin);
                    }
                    catch (UserNotFoundException)
                    {
                        // Each account problem gets its own error URL pointing back to the
                        // application.
                        urlErrorRedirect = AuthenticationTools.GenerateAuthenticationUriError(this._oauth2Errors.UserNotFound(this._util.ExtractDomain(domainAndUserNameSSO), this._util.ExtractUsername(domainAndUserNameSSO)), httpContext, AuthenticationTools.GetFullApplicationUrl(httpContext));
                    }
                    catch (UserNotEnabledException)
                    {
                        urlErrorRedirect = AuthenticationTools.GenerateAuthenticationUriError(this._oauth2Errors.UserDisabled, httpContext, AuthenticationTools.GetFullApplicationUrl(httpContext));
                    }

                    if (string.IsNullOrEmpty(urlErrorRedirect))
                    {
                        fieldsToInyect.Add("isAuthenticaded", "true");
                        fieldsToInyect.Add("status", "SUCCESS");
                        fieldsToInyect.Add("domain", this._util.ExtractDomain(domainAndUserNameSSO));
                        fieldsToInyect.Add("userName", this._util.ExtractUsername(domainAndUserNameSSO));
                        // Login option is forms authentication
                        fieldsToInyect.Add("loginOption", LoginOptions.FormsAuthentication);
                        // to check if is enable the XSRF
                        if (httpContext.Request.IsAuthenticated && this.IsEnableXSRFDefense())
                        {
                            // The XSRF token is added only for an authenticated request with the
                            // defense on, so the client can send it back in the header
                            // ValidXSRFToken reads.
                            fieldsToInyect.Add("XSRFToken", this.GetXSRFToken(httpContext));
                        }
                        // Dynamic sync for multiple applications
                        if (ReadUserCookiesSource.LoginExternal.Equals(source, StringComparison.InvariantCultureIgnoreCase))
                        {
                            // For the external login source an authorization code is generated for
                            // the SSO user, so another application can finish its OAuth2 flow.
                            this.GenerateOAuth2CodeFromReadUserCookies(internalState, fieldsToInyect, domainAndUserNameSSO, httpContext);
                        }
                    }
                    else
                    {
                        fieldsToInyect.Add("isAuthenticaded", "false");
                        fieldsToInyect.Add("status", "ERROR");
                        fieldsToInyect.Add("errorUrl", urlErrorRedirect);
                        fieldsToInyect.Add("loginOption", LoginOptions.FormsAuthentication);
                    }

                    // A known session user always returns here, skipping the cookie stage.
                    return fieldsToInyect;
                }
            }
            else
            {
                //Read settings of forms authentication
                var authenticator = this.GetCurrentAuthenticator();
                // Only the listed authenticator types expose a forms redirect page; other types,
                // and an empty page, add nothing.
                if (authenticator.IsFormsAuthenticationEnabled)
                {
                    string loginPage;
                    switch (authenticator.AuthenticationType)
                    {
                        case EAuthenticationType.PrireNor: loginPage = this.GetAuthenticationOptions<PrirenorOptions>().FormsAuthenticationRedirectLoginPage; break;
                        case EAuthenticationType.Custom: loginPage = this.GetAuthenticationOptions<CustomOptions>().FormsAuthenticationRedirectLoginPage; break;
                        case EAuthenticationType.LDAPAuthentication: loginPage = this.GetAuthenticationOptions<LdapOptions>().FormsAuthenticationRedirectLoginPage; break;
                        case EAuthenticationType.Mixed: loginPage = this.GetAuthenticationOptions<MixedOptions>().FormsAuthenticationRedirectLoginPage; break;
                        case EAuthenticationType.Windows: loginPage = this.GetAuthenticationOptions<WindowsOptions>().FormsAuthenticationRedirectLoginPage; break;
                        default: loginPage = string.Empty; break;
                    }

                    if (!string.IsNullOrEmpty(loginPage))
                    {
                        fieldsToInyect.Add("formsAuthenticationRedirectLoginPage", loginPage);
                        fieldsToInyect.Add("status", "SUCCESS");
                        fieldsToInyect.Add("isAuthenticaded", "false");
                        // Login option is forms authentication
                        fieldsToInyect.Add("loginOption", LoginOptions.FormsAuthentication);
                    }
                }

                // if there is an SSO cookie, return the SSO user to sync between applications in the domain
                string domainAndUserNameSSO = this._cookieSSOService.GetDomainAndUserNameFromSSOCookie(httpContext);
                // The SSO cookie is read whether or not forms login applies. For external logins a
                // successfully generated code ends processing here; otherwise the following stages
                // still run.
                if (ReadUserCookiesSource.LoginExternal.Equals(source, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (!string.IsNullOrEmpty(domainAndUserNameSSO) && this.GenerateOAuth2CodeFromReadUserCookies(internalState, fieldsToInyect, domainAndUserNameSSO, httpContext))
                    {
                        return fieldsToInyect;
                    }
                }
                // If the application is generated from the login then read the cookie sso
                if (ReadUserCookiesSource.LoginPrincipal.Equals(source, StringComparison.InvariantCultureIgnoreCase)
                    && !string.IsNullOrEmpty(domainAndUserNameSSO))
                {
                    // For the main login page the SSO cookie user is signed in directly, without a
                    // password, through the session validation method of the authenticator that
                    // owns the user's domain.
                    CredentialsFromUser credentialsFromUser = new CredentialsFromUser()
                    {
                        Domain = this._util.ExtractDomain(domainAndUserNameSSO),
                        UserName = this._util.ExtractUsername(domainAndUserNameSSO),
                        LoginOption = LoginOptions.AlwaysAsk
                    };

                    // If the authentication type is multiple, the gets authenticator to user domain and feed in the session validation method, this can be SessionValidationMethodSAML2, SessionValidationMethodFormsAuthentication and others.
                    if (authenticator.AuthenticationType == EAuthenticationType.Multiple)
                    {
                        IAuthenticator domainAuthenticator;
                        // In Multiple mode the domain's own authenticator issues the session with
                        // its timeout, cookie type and cookie name.
                        if (this.TryGetAuthenticatorFromMultiple(credentialsFromUser.Domain, out domainAuthenticator))
                        {
                            domainAuthenticator.SessionValidationMethod.AuthenticateRequest(credentialsFromUser, domainAuthenticator.SessionTimeoutInMinutes, domainAuthenticator.CookieType, httpContext, domainAuthenticator.FormsAuthenticationCookieName);
                        }
                    }
                    else
                    {
                        authenticator.SessionValidationMethod.AuthenticateRequest(credentialsFromUser, authenticator.SessionTimeoutInMinutes, authenticator.CookieType, httpContext, authenticator.FormsAuthenticationCookieName);
                    }

                    // The map then reports the cookie SSO login option so the client knows how the
                    // user was signed in.
                    fieldsToInyect.Add("isAuthenticaded", "true");
                    fieldsToInyect.Add("status", "SUCCESS");
                    fieldsToInyect.Add("domain", credentialsFromUser.Domain);
                    fieldsToInyect.Add("userName", credentialsFromUser.UserName);
                    // Login option is cookie sso
                    fieldsToInyect.Add("loginOption", LoginOptions.CookieSSOAuthentication);
                    // to check if is enable the XSRF
                    if (httpContext.Request.IsAuthenticated && this.IsEnableXSRFDefense())
                    {
                        fieldsToInyect.Add("XSRFToken", this.GetXSRFToken(httpContext));
                    }

                    return fieldsToInyect;
                }
            }

            //Read the saved password cookie
            var cookiePassword = httpContext.Request.Cookies[PrirenorCookies.PASSWORD];

            //Read the login options cookie
            var cookieLoginOptions = httpContext.Request.Cookies[PrirenorCookies.LOGIN_OPTIONS];

            //There is cookie login options
            if (cookieLoginOptions != null)
            {
                //Get cookie parameters
                var domain = cookieLoginOptions.Values["domain"];
                // The login-options cookie holds the domain, userName and loginOption subkeys;
                // they are written back below according to the decision taken.
                var username = cookieLoginOptions.Values["userName"];
                var loginOption = cookieLoginOptions.Values["loginOption"];

                //User select save password
                if (cookiePassword != null && !string.IsNullOrEmpty(cookiePassword.Values["password"]) && LoginOptions.SaveAccountPassword.Equals(loginOption))
                {
                    // The saved password is decrypted in two layers: the cookie encryption is
                    // removed first, then the password cryptography service decrypts the stored
                    // value.
                    var passwordCryptographService = ServiceLocator.GlobalLazyComponentForLegacyCode<IPasswordCryptographyService>.Service;
                    var passwordDecrypted = passwordCryptographService.Decrypt(this._util.DecryptDataForCookie(cookiePassword.Values["password"]));
                    var credentialsFromUser = new CredentialsFromUser();
                    credentialsFromUser.Domain = domain;
                    credentialsFromUser.UserName = username;
                    credentialsFromUser.Password = passwordDecrypted;
                    credentialsFromUser.LoginOption = loginOption;
                    //User authentication
                    var userAuthenticateResponse = this.UserAuthenticate(credentialsFromUser, httpContext);

                    // to check if is enable the XSRF
                    if (httpContext.Request.IsAuthenticated && this.IsEnableXSRFDefense())
                    {
                        // Read after the login attempt; an earlier value in the map is replaced.
                        if (fieldsToInyect.ContainsKey("XSRFToken"))
                        {
                            fieldsToInyect["XSRFToken"] = this.GetXSRFToken(httpContext);
                        }
                        else
                        {
                            fieldsToInyect.Add("XSRFToken", this.GetXSRFToken(httpContext));
                        }
                    }

                    //User is authenticate
                    if (userAuthenticateResponse.IsAuthenticate)
                    {
                        if (fieldsToInyect.ContainsKey("isAuthenticaded"))
                        {
                            fieldsToInyect["isAuthenticaded"] = userAuthenticateResponse.IsAuthenticate.ToString();
                        }
                        else
                        {
                            fieldsToInyect.Add("isAuthenticaded", userAuthenticateResponse.IsAuthenticate.ToString());
                        }

                        if (fieldsToInyect.ContainsKey("loginOption"))
                        {
                            fieldsToInyect["loginOption"] = LoginOptions.SaveAccountPassword;
                        }
                        else
                        {
                            fieldsToInyect.Add("loginOption", LoginOptions.SaveAccountPassword);
                        }

                        // A successful saved-password login removes the forms redirect page from
                        // the map so the client does not show the login form.
                        if (fieldsToInyect.ContainsKey("formsAuthenticationRedirectLoginPage"))
                        {
                            // Remove login forms if to authenticate with forms
                            fieldsToInyect.Remove("formsAuthenticationRedirectLoginPage");
                        }

                        // The cookie is rewritten below with SaveAccountPassword as its option.
                        cookieLoginOptions.Values["loginOption"] = LoginOptions.SaveAccountPassword;

                        // Dynamic sync for multiple applications
                        this.GenerateOAuth2CodeFromReadUserCookies(internalState, fieldsToInyect, credentialsFromUser.Domain + "\\" + credentialsFromUser.UserName, httpContext);
                    }
                    else
                    {
                        //User is not authenticate. Don't reference credentials cookies
                        if (fieldsToInyect.ContainsKey("domain"))
                        {
                            // On failure only domain and user name are prefilled; the password is
                            // never placed in the map.
                            fieldsToInyect["domain"] = domain;
                        }
                        else
                        {
                            fieldsToInyect.Add("domain", domain);
                        }

                        if (fieldsToInyect.ContainsKey("userName"))
                        {
                            fieldsToInyect["userName"] = username;
                        }
                        else
                        {
                            fieldsToInyect.Add("userName", username);
                        }

                        cookieLoginOptions.Values["domain"] = domain;
                        cookieLoginOptions.Values["userName"] = username;
                        cookieLoginOptions.Values["loginOption"] = loginOption;
                    }

                }
                //If don't authenticate with save username authentication
                else if (LoginOptions.SaveAccount.Equals(loginOption))
                {
                    // SaveAccount only remembers the identity: the map reports unauthenticated
                    // with domain and user name prefilled.
                    if (fieldsToInyect.ContainsKey("isAuthenticaded"))
                    {
                        fieldsToInyect["isAuthenticaded"] = "false";
                    }
                    else
                    {
                        fieldsToInyect.Add("isAuthenticaded", "false");
                    }

                    if (fieldsToInyect.ContainsKey("status"))
                    {
                        fieldsToInyect["status"] = "SUCCESS";
                    }
                    else
                    {
                        fieldsToInyect.Add("status", "SUCCESS");
                    }

                    if (fieldsToInyect.ContainsKey("domain"))
                    {
                        fieldsToInyect["domain"] = domain;
                    }
                    else
                    {
                        fieldsToInyect.Add("domain", domain);
                    }

                    if (fieldsToInyect.ContainsKey("userName"))
                    {
                        fieldsToInyect["userName"] = username;
                    }
                    else
                    {
                        fieldsToInyect.Add("userName", username);
                    }

                    if (fieldsToInyect.ContainsKey("loginOption"))
                    {
                        fieldsToInyect["loginOption"] = loginOption;
                    }
                    else
                    {
                        fieldsToInyect.Add("loginOption", loginOption);
                    }

                    cookieLoginOptions.Values["domain"] = domain;
                    cookieLoginOptions.Values["userName"] = username;
                    cookieLoginOptions.Values["loginOption"] = LoginOptions.SaveAccount;
                }
                else //Only if FormsAuthentication is disabled
                {
                    //Check to see if login option is FormsAuthentication
                    var login = loginOption;
                    // Any other option prefills the form, unless an earlier stage already chose
                    // forms login, in which case the map and cookie values are left as they were.
                    if (fieldsToInyect.ContainsKey("loginOption"))
                    {
                        login = fieldsToInyect["loginOption"];
                    }

                    //If applies FormsAuthentication then don't set credentials
                    if (!LoginOptions.FormsAuthentication.Equals(login))
                    {
                        if (fieldsToInyect.ContainsKey("status"))
                        {
                            fieldsToInyect["status"] = "SUCCESS";
                        }
                        else
                        {
                            fieldsToInyect.Add("status", "SUCCESS");
                        }

                        if (fieldsToInyect.ContainsKey("domain"))
                        {
                            fieldsToInyect["domain"] = domain;
                        }
                        else
                        {
                            fieldsToInyect.Add("domain", domain);
                        }

                        if (fieldsToInyect.ContainsKey("userName"))
                        {
                            fieldsToInyect["userName"] = username;
                        }
                        else
                        {
                            fieldsToInyect.Add("userName", username);
                        }

                        if (fieldsToInyect.ContainsKey("loginOption"))
                        {
                            fieldsToInyect["loginOption"] = loginOption;
                        }
                        else
                        {
                            fieldsToInyect.Add("loginOption", loginOption);
                        }

                        cookieLoginOptions.Values["domain"] = domain;
                        cookieLoginOptions.Values["userName"] = username;
                        cookieLoginOptions.Values["loginOption"] = loginOption;
                    }
                }

                //Set expires on
                this._util.SetCookieExpiresValue(cookieLoginOptions, DateTime.UtcNow.AddDays(30), httpContext.Request);

                //Set security to cookie for current application
                this._util.SetSecurityToCookie(cookieLoginOptions, httpContext.Request, httpContext.Request.ApplicationPath);

                //Remove previous cookie login options
                httpContext.Response.Cookies.Remove(PrirenorCookies.LOGIN_OPTIONS);

                //Update cookie loginoptions
                httpContext.Response.Cookies.Set(cookieLoginOptions);
            }
            //If it's in development environment then force the form Authentication page
            else if (!this.IsDevelopmentEnvironment())
            {
                // Without a login-options cookie, the status becomes ERROR outside the development
                // environment; in development the map is returned as built so far.
                if (fieldsToInyect.ContainsKey("status"))
                {
                    fieldsToInyect["status"] = "ERROR";
                }
                else
                {
                    fieldsToInyect.Add("status", "ERROR");
                }
            }

            return fieldsToInyect;
        }

        /// <summary>
        /// Get current credential
        /// </summary>
        public ICredential GetCurrentCredential(HttpContext httpContext)
        {
            // Returns null when no identity is found. A missing or disabled user turns into a UI
            // authentication exception whose redirect, under federated authentication, is the
            // federated logoff URL.
            var domainAndUsername = "";
            try
            {
                domainAndUsername = this.GetCurrentDomainAndUsername(httpContext);
                if (string.IsNullOrEmpty(domainAndUsername))
                {
                    return null;
                }

                string domain = this.ExtractDomain(domainAndUsername);
                string username = this.ExtractUsername(domainAndUsername);

                // A missing request gives an empty client IP for a newly built credential.
                var clientIp = httpContext.Request != null ? httpContext.Request.UserHostAddress : "";
                return this.LoadCredential(domain, username, clientIp, true);
            }
            catch (UserNotFoundException)
            {
                // The domain is extracted again for the exception so the federated logoff URL
                // targets that domain.
                throw this.CreateAuthenticationErrorException(this.ExtractDomain(domainAndUsername), httpContext);
            }
            catch (UserNotEnabledException)
            {
                throw this.CreateAuthenticationErrorException(this.ExtractDomain(domainAndUsername), httpContext);
            }
        }

        /// <summary>
        /// Get current user session
        /// </summary>
        public IUserSession GetCurrentUserSession(HttpContext httpContext)
        {
            // Any failure, including the UI exception from GetCurrentCredential, yields null.
            try
            {
                var sessionId = AuthenticationTools.GetUserSessionIdFromPrincipal(httpContext.User);
                // No session id on the principal means there is no session.
                if (sessionId == null)
                {
                    return null;
                }

                AuthenticationTools.GetUserSessionIdFromPrincipal(httpContext.User);

                // The credential can still be null here, giving a session object without a
                // credential.
                var credential = this.GetCurrentCredential(httpContext);
                return new UserSession(sessionId, credential);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Get the current domain and username
        /// </summary>
        public string GetCurrentDomainAndUsername(HttpContext httpContext)
        {
            // The active authenticator is asked first; when it knows nobody, the remote-user
            // setting or SP-USER header is tried. Authentication exceptions propagate so callers
            // can redirect; any other failure reads as an empty identity.
            try
            {
                var domainAndUsername = this.GetCurrentAuthenticator().CurrentDomainAndUsername(httpContext);
                if (string.IsNullOrEmpty(domainAndUsername))
                {
                    domainAndUsername = this.CalculateCurrentDomainAndUsername(httpContext);
                }
                return domainAndUsername;
            }
            catch (UserAuthenticationException)
            {
                throw;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the amount user current sessions.
        /// </summary>
        /// <returns>The amount user current sessions.</returns>
        /// <param name="domain">Domain.</param>
        /// <param name="username">Username.</param>
        public int GetAmountUserCurrentSessions(string domain, string username)
        {
            // Counts the cached sessions recorded for this domain and user name.
            return this._cacheControl.GetAmountCurrentSessionsByDomainAndUsername(domain, username);
        }

        /// <summary>
        /// Gets the amount user current sessions.
        /// </summary>
        public int GetAmountUserCurrentSessions(Guid guidUser)
        {
            return this._cacheControl.GetAmountCurrentSessionsByGuidUser(guidUser.ToString());
        }

        /// <summary>
        /// Single-user mode overrides the configured type with the local type, and every caller of
        /// this method sees that override.
        /// </summary>
        public EAuthenticationType GetCurrentAuthenticationType()
        {
            if (this.ThereIsOnlyOneUserInDatabase())
            {
                return EAuthenticationType.PrireNor;
            }
            return this.GetOptions().Active;
        }

        /// <summary>
        /// In single-user mode the subtype is Unknown, matching the overridden type.
        /// </summary>
        public EAuthenticationSubType GetCurrentAuthenticationSubType()
        {
            if (this.ThereIsOnlyOneUserInDatabase())
            {
                return EAuthenticationSubType.Unknown;
            }

            return this.GetOptions().ActiveSubtype;
        }

        /// <summary>
        /// Loads the authentication information
        /// </summary>
        public CAuthenticationInfo LoadAuthenticationInfo(int idUser)
        {
            // In Multiple mode the request goes to the local-type authenticator registered for the
            // user's domain. When that domain has none, or in any other mode, the shared local
            // authenticator answers.
            if (this.GetCurrentAuthenticationType() == EAuthenticationType.Multiple)
            {
                var user = this._userManager.getUser(idUser);

                PrireNorAuthenticator authenticator;
                // TryGetAuthenticatorFromMultiple also returns false when the domain's
                // authenticator is of another type, so federated or LDAP domains fall back to the
                // shared one.
                if (user != null && this.TryGetAuthenticatorFromMultiple(user.Domain, out authenticator))
                {
                    return authenticator.LoadAuthenticationInfo(idUser);
                }
            }

            return this.GetPrirenorAuthenticator().LoadAuthenticationInfo(idUser);
        }

        /// <summary>
        /// Sends the request for unlocking process
        /// </summary>
        public void SendUnlockAccountRequest(string sDomain, string sUsername, string sPassword, string sObservation)
        {
            // Same routing as LoadAuthenticationInfo, keyed by the given domain.
            if (this.GetCurrentAuthenticationType() == EAuthenticationType.Multiple)
            {
                PrireNorAuthenticator authenticator;
                if (this.TryGetAuthenticatorFromMultiple(sDomain, out authenticator))
                {
                    authenticator.SendUnlockAccountRequest(sDomain, sUsername, sPassword, sObservation);
                    return;
                }
            }

            this.GetPrirenorAuthenticator().SendUnlockAccountRequest(sDomain, sUsername, sPassword, sObservation);
        }

        /// <summary>
        /// Verifies the secret answer of the user
        /// </summary>
        public bool VerifySecretAnswer(string sDomain, string sUsername, string sSecretAnswer)
        {
            // Same routing, keyed by the given domain; the result is whether the answer matches.
            if (this.GetCurrentAuthenticationType() == EAuthenticationType.Multiple)
            {
                PrireNorAuthenticator authenticator;
                if (this.TryGetAuthenticatorFromMultiple(sDomain, out authenticator))
                {
                    return authenticator.VerifySecretAnswer(sDomain, sUsername, sSecretAnswer);
                }
            }

            return this.GetPrirenorAuthenticator().VerifySecretAnswer(sDomain, sUsername, sSecretAnswer);
        }

        /// <summary>
        /// Saves the user authentication information
        /// </summary>
        public void PersistAuthenticationInfo(CAuthenticationInfo authInfo)
        {
            // In Multiple mode the user id must resolve to a user, otherwise the call returns
            // without persisting. With a user, the domain's local authenticator saves, or the
            // shared one when the domain has none.
            if (this.GetCurrentAuthenticationType() == EAuthenticationType.Multiple)
            {
                var user = this._userManager.getUser(authInfo.IdUser);
                if (user != null)
                {
                    PrireNorAuthenticator authenticator;
                    if (this.TryGetAuthenticatorFromMultiple(user.Domain, out authenticator))
                    {
                        authenticator.PersistAuthenticationInfo(authInfo);
                        return;
                    }

                    this.GetPrirenorAuthenticator().PersistAuthenticationInfo(authInfo);
                    return;
                }
            }
            else
            {
                this.GetPrirenorAuthenticator().PersistAuthenticationInfo(authInfo);
            }
        }

        /// <summary>
        /// Gets the users that has listed a password change
        /// </summary>
        public DataTable GetUserPendingRequests()
        {
            // Always served by the shared local authenticator, whatever type is active.
            return this.GetPrirenorAuthenticator().GetUserPendingRequests();
        }

        /// <summary>
        /// Gets the logs based in the specified filters
        /// </summary>
        public List<Prirenor.Interfaces.AuthLog.AuthLogInfo> GetAuthLogQueryResult(Prirenor.Interfaces.AuthLog.AuthLogParameters authLogParameters, Prirenor.Interfaces.AuthLog.PaginationInfo paginationInfo)
        {
            // Routed by the domain in the log parameters.
            if (this.GetCurrentAuthenticationType() == EAuthenticationType.Multiple)
            {
                PrireNorAuthenticator authenticator;
                if (this.TryGetAuthenticatorFromMultiple(authLogParameters.Domain, out authenticator))
                {
                    return authenticator.GetAuthLogQueryResult(authLogParameters, paginationInfo);
                }
            }

            return this.GetPrirenorAuthenticator().GetAuthLogQueryResult(authLogParameters, paginationInfo);
        }

        public bool PrirenorAuthenticatorCheckerPassword(string domain, string userName, string password)
        {
            // Routed by domain like the other password operations.
            if (this.GetCurrentAuthenticationType() == EAuthenticationType.Multiple)
            {
                PrireNorAuthenticator authenticator;
                if (this.TryGetAuthenticatorFromMultiple(domain, out authenticator))
                {
                    return authenticator.CheckPassword(domain, userName, password);
                }
            }
            return this.GetPrirenorAuthenticator().CheckPassword(domain, userName, password);
        }

        /// <summary>
        /// Updates the status of a user request
        /// </summary>
        public void ProcessUserPendingRequest(CAuthenticationInfo authInfo)
        {
            // Same routing and missing-user rule as PersistAuthenticationInfo.
            if (this.GetCurrentAuthenticationType() == EAuthenticationType.Multiple)
            {
                var user = this._userManager.getUser(authInfo.IdUser);
                if (user != null)
                {
                    PrireNorAuthenticator authenticator;
                    if (this.TryGetAuthenticatorFromMultiple(user.Domain, out authenticator))
                    {
                        authenticator.ProcessUserPendingRequest(authInfo);
                        return;
                    }

                    this.GetPrirenorAuthenticator().ProcessUserPendingRequest(authInfo);
                    return;
                }
            }
            else
            {
                this.GetPrirenorAuthenticator().ProcessUserPendingRequest(authInfo);
            }
        }

        /// <summary>
        /// Changes the web.Config file with the Federation options
        /// </summary>
        public bool FederateAutenticatorWebConfigFileIsModified()
        {
            // Returns whether the web.config federation settings changed. Nothing happens when
            // auto-modification is disabled; with WS-Federation as the active federated subtype
            // the settings are installed, and any other configuration removes them.
            var modifiedStatus = false;
            if (!this._federationManager.DisableFederationAutoModify())
            {
                //Check actual website config file to determine if it is necesary to reset the application
                if ((this.GetCurrentAuthenticationType() == EAuthenticationType.FederateAuthentication) && (this.GetCurrentAuthenticationSubType() == EAuthenticationSubType.WSFederation))
                {
                    modifiedStatus = this._federationManager.InitFederationAuthentication();
                }
                else
                {
                    modifiedStatus = this._federationManager.RemoveSettingsWebConfig();
                }
            }

            return modifiedStatus;
        }

        /// <summary>
        /// Checks the user session validity and try to redirect if not valid
        /// </summary>
        public void WriteRedirectIfUserSessionIsInvalid(HttpContext httpContext)
        {
            //Verify Authentication Session
            try
            {
                // Validation clears the principal on failure. The identity lookup after it can
                // throw a UI authentication exception, which this method does not catch.
                bool validationStatus = this.ValidateSession(httpContext);
                this.GetCurrentDomainAndUsername(httpContext);

                if (!validationStatus)
                {
                    //With federated authentication the user is sent to the authentication error
                    if (this.GetCurrentAuthenticationType() == EAuthenticationType.FederateAuthentication)
                    {
                        // Federated authentication does not redirect here; the exception carries
                        // the AUTHENTICATION_ERROR marker for the caller.
                        throw new PrireNor.Authentication.ExceptionManagement.UIAuthenticationException("AUTHENTICATION_ERROR");
                    }

                    //Getting url by context request
                    var absoluteUrl = httpContext.Request.Url.ToString();

                    //Getting host url
                    var indexUrl = absoluteUrl.ToLower().LastIndexOf(httpContext.Request["PATH_INFO"].ToString().ToLower(), StringComparison.Ordinal);
                    // Example: URL 'h/app/page.aspx?q=1' with PATH_INFO '/app/page.aspx' gives
                    // hostUrl 'h', siteIndex 5 and redirect text '/page.aspx?q=1', so the transfer
                    // goes to index.html under the app with redirect '../../page.aspx?q=1'. The
                    // search ignores case but the substrings keep the original casing.
                    var hostUrl = absoluteUrl.Substring(0, indexUrl);

                    //Getting site index
                    var siteIndex = hostUrl.Length + httpContext.Request.ApplicationPath.Length;

                    //Getting redirect root
                    var siteIndexPath = hostUrl + httpContext.Request.ApplicationPath + "/index.html";

                    //Getting redirect address
                    var redirectText = absoluteUrl.Substring(siteIndex, absoluteUrl.Length - siteIndex);

                    //Transfer to index page
                    httpContext.Server.Transfer(siteIndexPath + "?redirect=../.." + redirectText);
                    this.LogOut(httpContext, SourceLogout.User, "");
                }
            }
            catch (NullReferenceException)
            {
                // A null reference anywhere above, such as a missing PATH_INFO, logs the user out
                // and redirects to the LogOff page.
                this.LogOut(httpContext, SourceLogout.User, "");
                httpContext.Response.Redirect(httpContext.Request.ApplicationPath + "/App/Inicio/LogOff.aspx");
            }
        }

        /// <summary>
        /// Determines if is allowed to login without username and password
        /// </summary>
        public bool IsQuickLoginAllowed()
        {
            // Never allowed in production. Otherwise the local and Mixed types follow
            // EnableQuickLogin, Multiple always allows it, and every other type denies it.
            if (!this.IsProductionEnvironment())
            {
                if ((this.GetCurrentAuthenticationType() == EAuthenticationType.PrireNor) || (this.GetCurrentAuthenticationType() == EAuthenticationType.Mixed))
                {
                    return this.GetAuthenticationOptions<PrirenorOptions>().EnableQuickLogin;
                }
                else if (this.GetCurrentAuthenticationType() == EAuthenticationType.Multiple)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns All authentication configuration
        /// </summary>
        /// <returns>The all configuration.</returns>
        /// <param name="httpContext">Http context.</param>
        public Map<string, object> GetPrirenorConfig(HttpContext httpContext, string domain)
        {
            // Builds the configuration map the client loads at start-up. The user-independent part
            // is computed once per user and cached under the user GUID, while anonymous callers
            // recompute it every time. Request-dependent values are added on every call after the
            // cache step. Federation errors come back inside the map under _internal_error keys
            // instead of being thrown.
            Map<string, object> prirenorConfig = default(Map<string, object>);
            Option<Map<string, object>> optionConfig = Option<Map<string, object>>.None;

            try
            {
                //Get CurrentUser credential //unique key is user guid
                var credential = this.GetCurrentCredential(httpContext);
                // Anonymous callers have no cache key, so optionConfig stays None and the map is
                // rebuilt.
                if (credential != null)
                {
                    var guidUser = credential.GuidUser.ToString();
                    optionConfig = this._cacheControl.GetPrirenorConfigByGuidUser(guidUser);
                }

                if (optionConfig.IsNone)
                {
                    prirenorConfig = LanguageExt.Prelude.Map<string, object>();

                    var isQuickLogin = false;
                    var isSecretQuestionEnabled = false;
                    // Defaults when neither local nor Multiple settings apply: maximum length 250,
                    // minimum 1, and no quick login, secret question or concurrent sessions.
                    var passwordMaxLength = 250;
                    var passwordMinLength = 1;
                    var concurrentSession = false;
                    var showIForgot = false;

                    if (this.IsMultipleAuthentication())
                    {
                        PrireNorAuthenticator authenticator;
                        // In Multiple mode only a local-type authenticator for the given domain
                        // supplies password settings; other domains keep the defaults.
                        if (this.TryGetAuthenticatorFromMultiple(domain, out authenticator))
                        {
                            if (!this.IsProductionEnvironment())
                            {
                                isQuickLogin = authenticator.PrirenorSettings.EnableQuickLogin;
                                // Quick login and the admin-login flag are taken only outside
                                // production; IsAdminLoginRequired is true when quick login is off
                                // under local or Multiple authentication.
                                showIForgot = this.IsAdminLoginRequired(authenticator.PrirenorSettings.EnableQuickLogin);
                            }

                            // A non-positive configured maximum keeps the default 250; the minimum
                            // is copied as configured.
                            if (authenticator.PrirenorSettings.PasswordMaxLength > 0)
                            {
                                passwordMaxLength = authenticator.PrirenorSettings.PasswordMaxLength;
                            }

                            isSecretQuestionEnabled = authenticator.PrirenorSettings.UseSecretQuestion;
                            passwordMinLength = authenticator.PrirenorSettings.PasswordMinLength;
                            concurrentSession = authenticator.PrirenorSettings.ConcurrentSession;
                        }
                    }
                    else if (this.IsPrirenorAuthentication())
                    {
                        var prirenorOptions = this.GetAuthenticationOptions<PrirenorOptions>();

                        if (!this.IsProductionEnvironment())
                        {
                            isQuickLogin = prirenorOptions.EnableQuickLogin;
                            showIForgot = this.IsAdminLoginRequired(prirenorOptions.EnableQuickLogin);
                        }

                        if (prirenorOptions.PasswordMaxLength > 0)
                        {
                            passwordMaxLength = prirenorOptions.PasswordMaxLength;
                        }

                        isSecretQuestionEnabled = prirenorOptions.UseSecretQuestion;
                        passwordMinLength = prirenorOptions.PasswordMinLength;
                        concurrentSession = prirenorOptions.ConcurrentSession;
                    }
                    // Adding config
                    prirenorConfig = prirenorConfig.AddOrUpdate("isQuickLogin", isQuickLogin);
                    prirenorConfig = prirenorConfig.AddOrUpdate("isSecretQuestionEnabled", isSecretQuestionEnabled);
                    prirenorConfig = prirenorConfig.AddOrUpdate("passwordMaxLength", passwordMaxLength);
                    prirenorConfig = prirenorConfig.AddOrUpdate("passwordMinLength", passwordMinLength);
                    prirenorConfig = prirenorConfig.AddOrUpdate("isConcurrentSession", concurrentSession);
                    prirenorConfig = prirenorConfig.AddOrUpdate("isAdminLoginRequired", showIForgot);
                    // Convert.ToBoolean gives false for a missing value and throws for text other
                    // than true or false.
                    var disableFlat = System.Convert.ToBoolean(Prirenor.Settings.CSettingsFactory.Settings["DISABLE_FLAT"]);
                    prirenorConfig = prirenorConfig.AddOrUpdate("disableFlat", disableFlat);
                    prirenorConfig = prirenorConfig.AddOrUpdate("authenticationType", this.GetCurrentAuthenticationType().ToString());
                    prirenorConfig = prirenorConfig.AddOrUpdate("authenticationSubType", this.GetCurrentAuthenticationSubType().ToString());
                    prirenorConfig = prirenorConfig.AddOrUpdate("isRemoteUser", this.IsRemoteUserConfigured());
                    // isByPassLogin is cached as false and overwritten with the live single-user
                    // flag on every call below.
                    prirenorConfig = prirenorConfig.AddOrUpdate("isByPassLogin", false);
                    prirenorConfig = prirenorConfig.AddOrUpdate("isDomainRequired", this.IsDomainRequiered());
                    prirenorConfig = prirenorConfig.AddOrUpdate("defaultDomain", this.DefaultDomain());
                    prirenorConfig = prirenorConfig.AddOrUpdate("isProduction", this.IsProductionEnvironment());
                    prirenorConfig = prirenorConfig.AddOrUpdate("defaultLanguage", GetCurrentUICulture(credential, httpContext).Name);
                    prirenorConfig = prirenorConfig.AddOrUpdate("oauth2Enabled", true);

                    // The host name is exposed only when WFE_ShowHostInAbout is true; a DNS
                    // failure gives an empty string.
                    var showHostInAbout = Prirenor.Settings.CAppSettingsExtensions.GetBoolean(Prirenor.Settings.CSettingsFactory.Settings, "WFE_ShowHostInAbout", false);
                    if (showHostInAbout)
                        prirenorConfig = prirenorConfig.AddOrUpdate("hostName", GetHostName());


                    //Sp info
                    if (this.GetCurrentAuthenticationType() == EAuthenticationType.FederateAuthentication ||
                        this.GetCurrentAuthenticationType() == EAuthenticationType.Multiple)
                    {
                        // A fresh GUID is used as state for the federated login and logoff URLs
                        // each time the map is rebuilt.
                        var pageRedirect = this.GetFederateLoginUrl(domain, Guid.NewGuid().ToString(), httpContext);
                        if (!string.IsNullOrEmpty(pageRedirect))
                        {
                            prirenorConfig = prirenorConfig.AddOrUpdate("homeRealmDiscoveryURL", pageRedirect);
                        }

                        //Add redirect to Log Off Page
                        prirenorConfig = prirenorConfig.AddOrUpdate("logOffURL", this.GetFederateLogoffUrl(null, Guid.NewGuid().ToString(), this._util.GetSaml2HttpSessionId(httpContext), "", "", "", httpContext));

                        //Add federation binding protocols
                        prirenorConfig = prirenorConfig.AddOrUpdate("federationLoginBindingProtocol", this.FederateAuthenticatorGetLoginBindingProtocol(domain, httpContext));
                        prirenorConfig = prirenorConfig.AddOrUpdate("federationLogoutBindingProtocol", this.FederateAuthenticatorGetLogoutBindingProtocol(domain, httpContext));
                    }

                    //Project name
                    var projectName = this._configurationManager.GetProjectName();
                    prirenorConfig = prirenorConfig.AddOrUpdate("projectName", projectName);
                    //Project guid
                    prirenorConfig = prirenorConfig.AddOrUpdate("projectGuid", this._prirenorSettings.GetSetting("Environment_GUID") ?? Guid.Empty.ToString());

                    // Features - configuration flags
                    prirenorConfig = prirenorConfig.AddOrUpdate("features", this._configurationManager.GetPrirenorFeatures());
                    prirenorConfig = prirenorConfig.AddOrUpdate("groupByCaseNumber", this.GetGroupCaseByNumber());
                    prirenorConfig = prirenorConfig.AddOrUpdate("sessionTimeout", this.GetSessionTimeOut());


                    // Example: '50' gives 50, '250' is capped at 100, '5' is ignored, and
                    // non-numeric text or values outside the short range fail TryParse and are
                    // ignored. Without the setting the key is absent.
                    this._prirenorSettings.GetOptionalSetting("Inbox_RowsPerPage").IfSome(s =>
                    {
                        if (short.TryParse(s, out short rowsPerPage))
                        {
                            if (rowsPerPage >= MIN_ROWS_PER_PAGE)
                            {
                                prirenorConfig = prirenorConfig.AddOrUpdate("inboxRowsPerPage", Math.Min(rowsPerPage, MAX_ROWS_PER_PAGE));
                            }
                        }
                    });

                    // Only the map built so far is cached; everything added after this block is
                    // recomputed on every call.
                    if (credential != null)
                    {
                        this._cacheControl.StorePrirenorConfigByGuidUser(credential.GuidUser.ToString(), prirenorConfig);
                    }
                }
                else
                {
                    // On a cache hit the cached map becomes the base for the per-call additions.
                    prirenorConfig = optionConfig.IfNone(prirenorConfig);
                }

                // Outside pure federated authentication the logoff URL gets the current tick count
                // as its _ parameter. Example: 'logout?_=100' becomes 'logout?_=' plus the current
                // ticks; a URL without '?_=' simply gets it appended.
                if (prirenorConfig.ContainsKey("logOffURL") && this.GetCurrentAuthenticationType() != EAuthenticationType.FederateAuthentication)
                {
                    var logOffUrl = prirenorConfig["logOffURL"].ToString();
                    var lastIndex = logOffUrl.LastIndexOf("?_=");
                    //Remove las time
                    if (lastIndex != -1)
                    {
                        logOffUrl = logOffUrl.Substring(0, lastIndex);
                    }

                    logOffUrl = string.Concat(logOffUrl, "?_=", DateTime.Now.Ticks);
                    prirenorConfig = prirenorConfig.Remove("logOffURL");
                    prirenorConfig = prirenorConfig.AddOrUpdate("logOffURL", logOffUrl);
                }

                // Add AppUrl dynamic
                prirenorConfig = prirenorConfig.AddOrUpdate("applicationUrl", this.GetApplicationUrl(httpContext));
                // Add by pass login
                prirenorConfig = prirenorConfig.AddOrUpdate("isByPassLogin", this.ThereIsOnlyOneUserInDatabase());
                //Config of monitoring session
                prirenorConfig = prirenorConfig.AddOrUpdate("sessionTimeoutAlarm", this._prirenorSettings.GetSetting("sessionTimeoutAlarm") ?? false.ToString());
                // Application name settings come from UtilServer; like the other entries from here
                // on they are recalculated on every call, along with the XSRF token, the Multiple
                // authenticator list and the LDAP sync flag.
                prirenorConfig = prirenorConfig.AddOrUpdate("useEmptyAppName", UtilServer.UseEmptyAppName);
                prirenorConfig = prirenorConfig.AddOrUpdate("app_name", UtilServer.GetAppName());
                if (httpContext.Request.IsAuthenticated && this.IsEnableXSRFDefense())
                {
                    prirenorConfig = prirenorConfig.AddOrUpdate("XSRFToken", this.GetXSRFToken(httpContext));
                }

                if (this.GetCurrentAuthenticator().AuthenticationType == EAuthenticationType.Multiple)
                {

                    Dictionary<string, TargetAuthenticationType> multipleAuthenticatorConfigurations = this.GetAuthenticationOptions<MultipleOptions>().GetAllAuthenticatorTypes();
                    // In a FedRAMP execution environment the list of Multiple authenticators sent
                    // to the client is filtered by the utilities helper.
                    if (this.HasFedRAMPExecutionEnvironment())
                    {
                        multipleAuthenticatorConfigurations = this._util.FilterFedrampMultipleAuthenticators(multipleAuthenticatorConfigurations);
                    }

                    prirenorConfig = prirenorConfig.AddOrUpdate("multipleAuthenticator", multipleAuthenticatorConfigurations);

                }
                prirenorConfig = prirenorConfig.AddOrUpdate("isLdapSyncEnabled", this.IsLdapSyncEnabled());
            }
            catch (FederateException fex)
            {
                AuthErrorResponse error = fex.GetAuthErrorResponse();

                // Line breaks are removed from the error name, description and state so each value
                // stays on one line.
                prirenorConfig = prirenorConfig.AddOrUpdate("_internal_error", error.Name.Replace("\n", "").Replace("\r", ""));
                prirenorConfig = prirenorConfig.AddOrUpdate("_internal_error_description", error.ErrorDescription.Replace("\n", "").Replace("\r", ""));
                prirenorConfig = prirenorConfig.AddOrUpdate("_internal_error_httpStatusCode", error.HttpStatusCode);
                prirenorConfig = prirenorConfig.AddOrUpdate("_internal_error_state", error.State.Replace("\n", "").Replace("\r", ""));
            }

            return prirenorConfig;
        }

        private static string GetHostName()
        {
            try
            {
                // Any DNS failure yields an empty host name.
                return System.Net.Dns.GetHostName();
            }
            catch 
            {
                return string.Empty;
            }
        }

        public string GetUserIdentity(HttpContext httpContext)
        {
            // Empty when the active authenticator's validation returns no user identity.
            return this.GetCurrentAuthenticator().ValidateRequest(httpContext).UserIdentity ?? "";
        }

        /// <summary>
        /// Gets the session timeout in minutes
        /// </summary>
        public int GetSessionTimeOut()
        {

            // In Multiple mode the timeout of the signed-in user's domain authenticator is used;
            // otherwise, or when no user or authenticator is found, the active authenticator's.
            // Zero or negative values become 20 minutes.
            if (this.GetCurrentAuthenticationType() == EAuthenticationType.Multiple)
            {
                var domainAndUsername = this.GetCurrentDomainAndUsername(HttpContext.Current);
                if (!string.IsNullOrEmpty(domainAndUsername))
                {
                    var domain = this.ExtractDomain(domainAndUsername);
                    IAuthenticator authenticator;
                    if (this.TryGetAuthenticatorFromMultiple(domain, out authenticator))
                    {
                        return authenticator.SessionTimeoutInMinutes <= 0 ? DefaultSessionTimeOut : authenticator.SessionTimeoutInMinutes;
                    }
                }
            }
            return this.GetCurrentAuthenticator().SessionTimeoutInMinutes <= 0 ? DefaultSessionTimeOut : this.GetCurrentAuthenticator().SessionTimeoutInMinutes;

        }

        /// <summary>
        /// Gets the data required to start the OAuth2 authorization flow
        /// </summary>
        /// <param name="domain"> Domain </param>
        public OAuth2RedirectAuthorizationData GetOAuth2RedirectAuthorizationData(string domain, HttpContext httpContext)
        {
            // Building the client configuration also ensures the internal SSO application exists
            // for the domain.
            OAuth2ClientConfiguration configuration = this.GetOAuth2ClientConfig(domain, httpContext);
            return this._oauth2AuthorizationServer.GetOAuth2RedirectAuthorizationData(domain, configuration);
        }

        /// <summary>
        /// Gets the data required to start the OAuth2 authorization flow
        /// </summary>
        /// <param name="domain"> Domain </param>
        public OAuth2RedirectAuthorizationData GetOAuth2RedirectAuthorizationDataAsServer(string domain, string state, HttpContext httpContext)
        {
            // Same as the previous method but forwards the caller-supplied state to the
            // authorization data.
            OAuth2ClientConfiguration configuration = this.GetOAuth2ClientConfig(domain, httpContext);
            return this._oauth2AuthorizationServer.GetOAuth2RedirectAuthorizationData(domain, state, configuration);
        }

        public OAuth2ClientConfiguration GetOAuth2ClientConfig(string domain, HttpContext httpContext)
        {
            // Available for the OAuth2 and Multiple types. Multiple with a domain reads that
            // domain's OAuth2 options; Multiple without a domain, or plain OAuth2, reads the
            // global OAuth2 options. Other types get status ERROR with code 404. IsAuthenticate
            // always comes from ValidateSession, which clears the principal when the session is
            // invalid.
            var authenticator = this.GetCurrentAuthenticationType();

            OAuth2ClientConfiguration clientConfiguration = new OAuth2ClientConfiguration();


            if (authenticator == EAuthenticationType.OAuth2 || authenticator == EAuthenticationType.Multiple)
            {
                OAuth2GrantOptions options = null;
                if (authenticator == EAuthenticationType.Multiple && !string.IsNullOrEmpty(domain))
                {
                    PrireNor.Defs.Authentication.Multiple.AuthenticatorImported typeSubTypeAuthenticationToDomain = this._optionsManager.GetOptions<MultipleOptions>().GetAuthenticatorByDomain(domain);
                    if (!object.Equals(typeSubTypeAuthenticationToDomain, null))
                    {
                        options = typeSubTypeAuthenticationToDomain.OAuth2Options as OAuth2GrantOptions;
                    }
                }
                else
                {
                    options = this._optionsManager.GetOAuth2Options<OAuth2GrantOptions>();
                }

                IOAuth2Properties activeFlowProperties = options.ActiveFlow.Properties;
                // Creates or updates the per-domain internal SSO application from the active flow,
                // rotating its keys if they changed; its allowed scope becomes the configuration's
                // scope.
                OAuth2ServerApp oAuth2ServerApp = this.UpdateOrCreateIfNotExistOAuth2Application(domain, activeFlowProperties);

                clientConfiguration.Status = "SUCCESS";
                clientConfiguration.HttpStatusCode = 200;
                clientConfiguration.HomeUrl = activeFlowProperties.PrirenorServerUrl;
                clientConfiguration.ResponseType = activeFlowProperties.ResponseType;
                clientConfiguration.Scope = this._oauth2Tools.ParseScopes(oAuth2ServerApp.AllowedScope);
                clientConfiguration.OAuth2Properties = activeFlowProperties;
            }
            else
            {
                clientConfiguration.Status = "ERROR";
                clientConfiguration.HttpStatusCode = 404;
                clientConfiguration.HomeUrl = this.GetApplicationUrl(httpContext);
                clientConfiguration.Error = "Authentication Type: " + EAuthenticationTypeParser.ToName(authenticator) + ", no support OAuth2 Client Configurations";
            }

            clientConfiguration.IsAuthenticate = this.ValidateSession(httpContext);

            return clientConfiguration;
        }

        public ArrayList GetAvailableDomains()
        {
            // Domains are returned as an untyped ArrayList of strings from the user manager.
            return this.UserManager.getAvailableDomains();
        }

        public ArrayList GetAllAvailableDomains()
        {
            return this.UserManager.getAllAvailableDomains();
        }

        public SecretQuestionResponse SecretQuestion(string domain, string userName)
        {
            var response = new SecretQuestionResponse();
            if (this.GetCurrentAuthenticationType() == EAuthenticationType.PrireNor || this.GetCurrentAuthenticationType() == EAuthenticationType.Mixed || this.GetCurrentAuthenticationType() == EAuthenticationType.Multiple)
            {
                var user = this._util.GetUserForAuthentication(domain, userName);
                response.HasSecretQuestion = false;

                if (user == null)
                {
                    response.Message = ((int)BaseApplicationException.ENumberError.ERROR_USER_NOT_FOUND).ToString();
                    return response;
                }

                response.Enabled = user.Enabled;
                var authInfo = this.LoadAuthenticationInfo(user.Id);
                response.Question = authInfo.SecretQuestion;
                // An empty question means none is set; LoadAuthenticationInfo uses the domain's
                // authenticator in Multiple mode.
                if (response.Question != string.Empty)
                {
                    response.HasSecretQuestion = true;
                    response.Message = "SUCCESS";
                    return response;
                }
                else
                {
                    response.Message = "NOSECRETQUESTION";
                }
            }

            return response;
        }

        public ChangePasswordResponse ChangePassword(HttpContext httpContext, string domain, string username, string oldPassword, string newPassword, string secretQuestion, string secretAnswer)
        {
            // Status values: SUCESS on success, the numeric code from an authentication exception,
            // the policy name with an optional parameter for policy failures, or formatted
            // exception text for anything else. Errors never propagate.
            var response = new ChangePasswordResponse();
            try
            {
                var errorMessage = string.Empty;
                string hostIp = "";
                if (httpContext != null && httpContext.Request != null)
                {
                    hostIp = httpContext.Request.UserHostAddress;
                }

                //Get the authenticator object to use
                IAuthenticator currentAuth = null;
                bool bUseSecretQuestion = false;

                // Selects the authenticator that changes the password and whether a secret
                // question must be verified: the domain's local authenticator in Multiple mode,
                // the local authenticator itself, or the Mixed authenticator with the flag of its
                // domain's local authenticator. Other types cannot change passwords.
                if (this.GetCurrentAuthenticationType() == EAuthenticationType.Multiple)
                {
                    PrireNorAuthenticator authenticator;
                    if (this.TryGetAuthenticatorFromMultiple(domain, out authenticator))
                    {
                        currentAuth = authenticator;
                        bUseSecretQuestion = authenticator.PrirenorSettings.UseSecretQuestion;
                    }
                    else
                    {
                        throw new UserChangePasswordException(domain, username, EInvalidPolicy.Other, ref errorMessage);
                    }
                }
                else if (this.GetCurrentAuthenticationType() == EAuthenticationType.PrireNor)
                {
                    currentAuth = this.GetCurrentAuthenticator() as PrireNorAuthenticator;
                    bUseSecretQuestion = (this.GetCurrentAuthenticator() as PrireNorAuthenticator).PrirenorSettings.UseSecretQuestion;
                }
                else if (this.GetCurrentAuthenticationType() == EAuthenticationType.Mixed)
                {
                    currentAuth = this.GetCurrentAuthenticator() as MixedAuthenticator;
                    IAuthenticator prirenorAuthenticator = (this.GetCurrentAuthenticator() as MixedAuthenticator).GetAuthenticatorByDomain(domain);
                    if (prirenorAuthenticator is PrireNorAuthenticator)
                    {
                        bUseSecretQuestion = (prirenorAuthenticator as PrireNorAuthenticator).PrirenorSettings.UseSecretQuestion;
                    }
                }
                else
                {
                    throw new UserChangePasswordException(domain, username, EInvalidPolicy.Other, ref errorMessage);
                }

                //Check user can exists and can be enabled
                this.CheckUser(currentAuth, domain, username, hostIp, Prirenor.Interfaces.AuthLog.AuthenticationLogEventType.OnLogin);

                //Changing password
                var passwordMatch = bUseSecretQuestion ? currentAuth.changePassword(domain, username, hostIp, oldPassword, newPassword, secretQuestion, secretAnswer, ref errorMessage) : currentAuth.changePassword(domain, username, hostIp, oldPassword, newPassword, ref errorMessage);

                // A false result from the authenticator is reported as a generic Other policy
                // failure.
                if (!passwordMatch)
                {
                    throw new UserChangePasswordException(domain, username, EInvalidPolicy.Other, ref errorMessage);
                }
            }
            //Hiding messagess for errors
            catch (UserAuthenticationException uaex)
            {
                // Masked codes collapse to the Other policy; otherwise the policy exceptions
                // return their policy name and a parameter.
                var status = uaex.codError.ToString();
                if (this.HideDetailedAuthenticationMessage(uaex.codError, domain))
                {
                    status = ((int)EInvalidPolicy.Other).ToString();
                }
                else
                {
                    // Invalid Password fail
                    if (uaex is UserChangePasswordException)
                    {
                        var itemEx = uaex as UserChangePasswordException;
                        var param = this.InvalidPolicyMessage(itemEx, domain).ToString();
                        status = itemEx.InvalidPolicy.ToString();
                        response.PasswordChanged = false;
                        response.Status = status;
                        // Example: MinimumPasswordLength with PasswordMinLength 8 returns Param
                        // '8'; a policy without a numeric value gives 0, which is sent as null.
                        response.Param = param.Equals("0") ? null : param;
                        return response;
                    }
                    // Invalid Policy fail
                    else if (uaex is InvalidPasswordPoliciesException)
                    {
                        var itemEx = uaex as InvalidPasswordPoliciesException;
                        var param = this.InvalidPolicyMessage(itemEx, domain);
                        status = itemEx.InvalidPolicy.ToString();
                        response.PasswordChanged = false;
                        response.Status = status;
                        response.Param = param;
                        return response;
                    }
                }

                response.PasswordChanged = false;
                response.Status = status;
                return response;
            }
            catch (Exception ex)
            {
                // Unexpected failures return the message and stack trace as the status text.
                var errorMeeage = string.Format(AuthenticationExceptionFormat, ex.Message, ex.StackTrace);
                response.PasswordChanged = false;
                response.Status = errorMeeage;
                return response;
            }

            response.PasswordChanged = true;
            response.Status = "SUCESS";
            return response;
        }

        public UnlockAccountResponse UnlockAccount(string domain, string username, string password, string observation)
        {
            //check data in memory and then send email to admonitrator
            var bApprovedAdmincount = true;
            // Example: domain 'corp' and user 'ann' give 'corp\ann'; an empty domain gives 'ann'.
            // The domain must not be null, since its Length is read before the try.
            var usernameAndDomain = domain.Length > 0 ? domain + "\\" + username : username;
            var response = new UnlockAccountResponse(false, "");

            try
            {
                PrirenorOptions authenticationOptions = null;

                // Multiple mode needs a local-type authenticator for the domain; otherwise
                // MULTIPLE_AUTH_ERROR is returned without recording a request.
                if (this.GetCurrentAuthenticationType() == EAuthenticationType.Multiple)
                {
                    PrireNorAuthenticator authenticator;
                    if (this.TryGetAuthenticatorFromMultiple(domain, out authenticator))
                    {
                        authenticationOptions = authenticator.PrirenorSettings;
                    }
                    else
                    {
                        response.Unlocked = false;
                        response.Status = "MULTIPLE_AUTH_ERROR";
                        return response;
                    }
                }
                else
                {
                    authenticationOptions = this.GetAuthenticationOptions<PrirenorOptions>();
                }

                // The request is recorded first; the administrator mail is optional and its
                // failure only changes the status to SUCCESSBUTMAILERROR.
                this.SendUnlockAccountRequest(domain, username, password, observation);
                if (authenticationOptions.SendMailOnUserRequest)
                    bApprovedAdmincount = this.SendMailToAdmon(usernameAndDomain, observation, authenticationOptions);

                response.Unlocked = true;
                response.Status = "SUCCESS";
                if (!bApprovedAdmincount)
                {
                    response.Status = "SUCCESSBUTMAILERROR";
                }
            }
            catch (UserAuthenticationException ex)
            {
                response.Unlocked = false;
                response.Status = ex.codError.ToString();

                // Masked error codes are replaced with ERROR_NOT_AUTHENTICATED.
                if (this.HideDetailedAuthenticationMessage(ex.codError, domain))
                {
                    response.Status = (Convert.ToInt32(BaseApplicationException.ENumberError.ERROR_NOT_AUTHENTICATED)).ToString();
                }
            }

            return response;
        }

        /// <summary>
        /// Method that returns the number of total active users
        /// </summary>
        /// <returns></returns>
        public ArrayList GetEnabledUsers(string domain = null)
        {
            var oUsers = this.UserManager.GetActiveUsers(domain);
            var slist = new ArrayList();

            // Example: 1500 active users give entries 0 through 1000, 1001 in all.
            for (var iCount = 0; iCount < oUsers.Count && iCount < 1001; iCount++)
            {
                var oUser = (CUser)oUsers[iCount];
                if (string.IsNullOrEmpty(domain))
                {
                    slist.Add(oUser.Domain + "\\" + oUser.UserName);
                }
                else
                {
                    slist.Add(oUser.UserName);
                }
            }

            return slist;
        }

        public ForgottenPasswordResponse ForgottenPassword(string username, string domain, string secretAnswer, HttpContext httpContext)
        {
            var response = new ForgottenPasswordResponse(false, "");

            try
            {
                // The secret-question flag comes from the same configuration map the client
                // receives, so it follows the per-domain settings in Multiple mode.
                var prirenorConfig = this.GetPrirenorConfig(httpContext, domain);
                if ((bool)prirenorConfig["isSecretQuestionEnabled"])
                {
                    var result = this.VerifySecretAnswer(domain, username, secretAnswer);
                    if (!result)
                    {
                        response.Status = "WRONGSECRETQUESTION";
                        return response;
                    }
                }

                //Check in the database if there is a user
                var user = this.UserManager.getUser(domain, username);

                if (user == null)
                {
                    response.Status = BaseApplicationException.ENumberError.ERROR_USER_NOT_FOUND.ToString();
                    return response; ;
                }

                var authenticationInfo = this.LoadAuthenticationInfo(user.Id);
                // A generated random password replaces the stored one, and the failed-attempt
                // counter is reset.
                authenticationInfo.Password = Encryption.GenerateRandomPassword(8, 12);
                authenticationInfo.FailedLoginAttempts = 0;

                PrirenorOptions authenticationOptions;
                if (this.GetCurrentAuthenticationType() == EAuthenticationType.Multiple)
                {
                    PrireNorAuthenticator authenticator;
                    if (this.TryGetAuthenticatorFromMultiple(domain, out authenticator))
                    {
                        authenticationOptions = authenticator.PrirenorSettings;
                    }
                    else
                    {
                        authenticationOptions = this.GetAuthenticationOptions<PrirenorOptions>();
                    }
                }
                else
                {
                    authenticationOptions = this.GetAuthenticationOptions<PrirenorOptions>();
                }

                // Subject and body tokens are filled in, including the new password through the
                // <password> token.
                var subject = this.ReplaceTokens(authenticationOptions.PasswordReminderNotificationSubject, user, authenticationInfo);
                var body = this.ReplaceTokens(authenticationOptions.PasswordReminderNotificationBody, user, authenticationInfo);

                var passwordResetMailer = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.Mail.IMailService>.Service;
                // The mail is sent before the new password is persisted, so a mail failure leaves
                // the stored password unchanged.
                passwordResetMailer.SendEmailBasic(user.UserPreferences.ContactEmail, subject, body);

                this.PersistAuthenticationInfo(authenticationInfo);

                response.Status = "SUCCESS";
                response.PasswordRequested = true;
                return response;
            }
            catch (UserAuthenticationException ex)
            {
                // Authentication errors return their numeric code; other application errors also
                // return their code in the status.
                return new ForgottenPasswordResponse(false, ex.codError.ToString());
            }
            catch (BaseApplicationException ex)
            {
                return new ForgottenPasswordResponse(true, ex.codError.ToString());
            }
        }

        public CultureInfo GetCurrentUICulture(ICredential credential, HttpContext httpContext)
        {
            // Resolution order: the culture cached for the user GUID; the user's language; the
            // GlobalCulture setting; the browser's first language; and finally 'en'. The result is
            // then adjusted by the GlobalCulture pattern settings and cached for the user.
            var defaultCutureName = "en";

            CultureInfo ci = null;
            if (credential != null)
            {
                var guidUser = credential.GuidUser.ToString();
                ci = this._cacheControl.GetCurrentUICultureByGuidUser(guidUser);
            }

            if (ci == null)
            {
                string strCulture;
                try
                {
                    // UserId above 0 marks a stored user; without a language id the same setting
                    // and browser fallbacks apply.
                    if (credential != null && credential.UserId > 0)
                    {
                        if (credential.LanguageId != null)
                        {
                            strCulture = new CLanguageManager().GetLanguage(credential.LanguageId.Value).CultureName;
                        }
                        else
                        {
                            strCulture = this.ReadAppSettings("GlobalCulture").Trim();
                            if (strCulture.Length == 0)
                            {
                                if (httpContext.Request.UserLanguages != null && httpContext.Request.UserLanguages.Length != 0)
                                    strCulture = httpContext.Request.UserLanguages[0];
                                else
                                    strCulture = defaultCutureName;
                            }
                        }
                    }
                    else
                    {
                        strCulture = this.ReadAppSettings("GlobalCulture").Trim();
                        if (strCulture.Length == 0)
                        {
                            if (httpContext.Request.UserLanguages != null && httpContext.Request.UserLanguages.Length != 0)
                            {
                                strCulture = httpContext.Request.UserLanguages[0];
                            }
                            else
                            {
                                strCulture = defaultCutureName;
                            }
                        }
                    }
                }
                catch (AuthenticationException authEx)
                {
                    // to check if is a federation authentication, 
                    if (authEx.IsFederationAuthentication)
                    {
                        // Federated authentication errors propagate; any other failure falls back
                        // to 'en'.
                        throw;
                    }

                    strCulture = defaultCutureName;
                }
                catch
                {
                    strCulture = defaultCutureName;
                }

                try
                {
                    // An unknown culture name, such as an unrecognized browser language, falls
                    // back to 'en'.
                    ci = CultureInfo.CreateSpecificCulture(strCulture);
                }
                catch
                {
                    ci = CultureInfo.CreateSpecificCulture(defaultCutureName);
                }

                string shortDatePattern = this.ReadAppSettings("GlobalCultureShortDatePattern", "");
                if (shortDatePattern != "")
                {
                    ci.DateTimeFormat.ShortDatePattern = shortDatePattern;
                }

                string shortTimePattern = this.ReadAppSettings("GlobalCultureShortTimePattern", "");
                if (shortTimePattern != "")
                {
                    ci.DateTimeFormat.ShortTimePattern = shortTimePattern;
                }

                string longDatePattern = this.ReadAppSettings("GlobalCultureLongDatePattern", "");
                if (longDatePattern != "")
                {
                    ci.DateTimeFormat.LongDatePattern = longDatePattern;
                }

                string twoDigitYearMax = this.ReadAppSettings("GlobalCulture_TwoDigitYearMax", "");
                if (twoDigitYearMax != "")
                {
                    // Must be an integer; with 2049, two-digit year 49 maps to 2049 and 50 to
                    // 1950.
                    ci.Calendar.TwoDigitYearMax = Convert.ToInt32(twoDigitYearMax);
                }
                if (credential != null)
                {
                    var guidUser = credential.GuidUser.ToString();
                    // Only users are cached; anonymous requests recompute the culture every time.
                    this._cacheControl.StoreCurrentUICultureByGuidUser(guidUser, ci);
                }
            }

            return ci;
        }

        public CultureInfo GetCurrencyCulture(ICredential credential, HttpContext httpContext)
        {
            // Starts from the UI culture and overrides number and currency formats from the
            // CurrencyCulture settings; each setting that is empty falls back to the GlobalCulture
            // culture when GlobalCulture is set. The result is cached per user GUID apart from the
            // UI culture.
            CultureInfo ci = null;
            if (credential != null)
            {
                var guidUser = credential.GuidUser.ToString();
                ci = this._cacheControl.GetCurrencyCultureByGuidUser(guidUser);
            }

            if (ci == null)
            {
                ci = this.GetCurrentUICulture(credential, httpContext);
                string globalCulture = this.ReadAppSettings("GlobalCulture");
                CultureInfo cultureDefault = null;
                if (globalCulture.Length != 0)
                {
                    try
                    {
                        // An invalid GlobalCulture name falls back to en-US for these defaults.
                        cultureDefault = CultureInfo.CreateSpecificCulture(globalCulture);
                    }
                    catch
                    {
                        cultureDefault = CultureInfo.CreateSpecificCulture("en-US");
                    }
                }

                // The default '2' is passed for this setting, so the GlobalCulture fallback
                // applies only when the setting reads empty.
                string currencyDecimalDigits = this.ReadAppSettings("CurrencyCultureCurrencyDecimalDigits", "2");
                if (currencyDecimalDigits != "")
                {
                    ci.NumberFormat.CurrencyDecimalDigits = Convert.ToInt32(currencyDecimalDigits);
                    ci.NumberFormat.NumberDecimalDigits = Convert.ToInt32(currencyDecimalDigits);
                }
                else if (globalCulture.Length != 0)
                {
                    ci.NumberFormat.CurrencyDecimalDigits = cultureDefault.NumberFormat.CurrencyDecimalDigits;
                    ci.NumberFormat.NumberDecimalDigits = cultureDefault.NumberFormat.CurrencyDecimalDigits;
                }

                string currencyCurrencyDecimalSeparator = this.ReadAppSettings("CurrencyCultureCurrencyDecimalSeparator", "");
                if (currencyCurrencyDecimalSeparator != "")
                {
                    ci.NumberFormat.CurrencyDecimalSeparator = currencyCurrencyDecimalSeparator;
                    ci.NumberFormat.NumberDecimalSeparator = currencyCurrencyDecimalSeparator;
                }
                else if (globalCulture.Length != 0)
                {
                    ci.NumberFormat.CurrencyDecimalSeparator = cultureDefault.NumberFormat.CurrencyDecimalSeparator;
                    ci.NumberFormat.NumberDecimalSeparator = cultureDefault.NumberFormat.CurrencyDecimalSeparator;
                }


                string currencyCurrencyGroupSeparator = this.ReadAppSettings("CurrencyCultureCurrencyGroupSeparator", "");
                if (currencyCurrencyGroupSeparator != "")
                {
                    ci.NumberFormat.CurrencyGroupSeparator = currencyCurrencyGroupSeparator;
                    ci.NumberFormat.NumberGroupSeparator = currencyCurrencyGroupSeparator;
                }
                else if (globalCulture.Length != 0)
                {
                    ci.NumberFormat.CurrencyGroupSeparator = cultureDefault.NumberFormat.CurrencyGroupSeparator;
                    ci.NumberFormat.NumberGroupSeparator = cultureDefault.NumberFormat.CurrencyGroupSeparator;
                }

                // Equal group and decimal separators are rejected, except when the request is for
                // Error.aspx.
                if (ci.NumberFormat.CurrencyGroupSeparator == ci.NumberFormat.CurrencyDecimalSeparator &&
                    !httpContext.Request.Url.ToString().EndsWith("/Error.aspx", StringComparison.OrdinalIgnoreCase))
                {
                    throw new Exception(string.Format("'Currency Group Separator' must be different from 'Currency Decimal Separator' ('{0}')", ci.NumberFormat.CurrencyGroupSeparator));
                }

                // Only the first group size is changed. Example: size 4 with a comma separator
                // formats 12345678 as 1234,5678.
                string currencyCurrencyGroupSize = this.ReadAppSettings("CurrencyCulture_CurrencyGroupSize", "3");
                if (currencyCurrencyGroupSize != "")
                {
                    int[] currencyGroupSizes = ci.NumberFormat.CurrencyGroupSizes;
                    currencyGroupSizes[0] = Convert.ToInt32(currencyCurrencyGroupSize);
                    ci.NumberFormat.CurrencyGroupSizes = currencyGroupSizes;
                    int[] numberGroupSizes = ci.NumberFormat.NumberGroupSizes;
                    numberGroupSizes[0] = Convert.ToInt32(currencyCurrencyGroupSize);
                    ci.NumberFormat.NumberGroupSizes = numberGroupSizes;
                }
                else if (globalCulture.Length != 0)
                {
                    ci.NumberFormat.CurrencyGroupSizes[0] = cultureDefault.NumberFormat.CurrencyGroupSizes[0];
                    ci.NumberFormat.NumberGroupSizes[0] = cultureDefault.NumberFormat.CurrencyGroupSizes[0];
                }

                string currencyCurrencySymbol = this.ReadAppSettings("CurrencyCultureCurrencySymbol", "");
                if (currencyCurrencySymbol != "")
                {
                    ci.NumberFormat.CurrencySymbol = currencyCurrencySymbol;
                }
                else if (globalCulture.Length != 0)
                {
                    ci.NumberFormat.CurrencySymbol = cultureDefault.NumberFormat.CurrencySymbol;
                }

                // The negative format follows the positive one with a leading minus sign: positive
                // 0 ($n) gives -$n, 1 (n$) gives -n$, 2 ($ n) gives -$ n, 3 (n $) gives -n $.
                switch (ci.NumberFormat.CurrencyPositivePattern)
                {
                    case 0:
                        ci.NumberFormat.CurrencyNegativePattern = 1;
                        break;
                    case 1:
                        ci.NumberFormat.CurrencyNegativePattern = 5;
                        break;
                    case 2:
                        ci.NumberFormat.CurrencyNegativePattern = 9;
                        break;
                    case 3:
                        ci.NumberFormat.CurrencyNegativePattern = 8;
                        break;
                    default:
                        ci.NumberFormat.CurrencyNegativePattern = 1;
                        break;
                }

                if (credential != null)
                {
                    var guidUser = credential.GuidUser.ToString();
                    this._cacheControl.StoreCurrencyCultureByGuidUser(guidUser, ci);
                }
            }

            return ci;
        }

        public T GetAuthenticationOptions<T>() where T : class, IAuthenticationOptions
        {
            // Reads options of type T from the options manager whatever type is active.
            return this._optionsManager.GetOptions<T>();
        }

        /// <summary>
        /// Tries to get the options of a multiple authenticator by option type and domain
        /// </summary>
        /// <typeparam name="T">Type of the option expected</typeparam>
        /// <param name="domain">Domain whose options are required</param>
        /// <returns>true if the options are found, false otherwise</returns>
        public bool TryGetAuthenticationOptionsForMultipleAuthentication<T>(string domain, out T options)
            where T : class, IAuthenticationOptions
        {
            // Only in Multiple mode; false when the domain has no authenticator options or they
            // are not of type T.
            IAuthenticationOptions multipleOptions;
            if (this.GetCurrentAuthenticationType() == EAuthenticationType.Multiple &&
                ((MultipleAuthenticator)this.GetCurrentAuthenticator()).TryGetAuthenticationOptionsByDomain(domain, out multipleOptions))
            {
                try
                {
                    options = (T)multipleOptions;
                }
                catch { options = null; }
                return !LanguageExt.Prelude.isDefault(options);
            }

            options = null;
            return false;
        }

        /// <summary>
        /// Gets the current configured options
        /// </summary>
        public IAuthenticationOptions GetCurrentAuthenticationOptions()
        {
            // Options for the type and subtype first, then for the type alone.
            var options = this._optionsManager.GetOptions(this.GetCurrentAuthenticationType(), this.GetCurrentAuthenticationSubType());
            if (options == null)
            {
                options = this._optionsManager.GetOptions(this.GetCurrentAuthenticationType());
            }

            return options;
        }

        public bool IsPrirenorAuthentication()
        {
            // Reads the configured type directly, so single-user mode does not change these type
            // checks, unlike GetCurrentAuthenticationType.
            EAuthenticationType type = this.GetOptions().Active;

            return type == EAuthenticationType.PrireNor || type == EAuthenticationType.Mixed;
        }

        public bool IsLdapAuthentication()
        {
            return this.GetOptions().Active == EAuthenticationType.LDAPAuthentication;
        }

        public bool IsOAuth2Authentication()
        {
            return this.GetOptions().Active == EAuthenticationType.OAuth2;
        }

        public bool IsWSFederatedAuthentication()
        {
            // Subtype checks go through GetCurrentAuthenticationSubType, so single-user mode makes
            // them false.
            return this.GetCurrentAuthenticationSubType() == EAuthenticationSubType.WSFederation;
        }

        public bool IsSAMLAuthentication()
        {
            return this.GetCurrentAuthenticationSubType() == EAuthenticationSubType.Saml2;
        }

        public bool IsWindowsAuthentication()
        {
            return this.GetOptions().Active == EAuthenticationType.Windows;
        }

        public bool IsCustomAuthentication()
        {
            return this.GetOptions().Active == EAuthenticationType.Custom;
        }

        public bool IsFederateAuthentication()
        {
            return this.GetOptions().Active == EAuthenticationType.FederateAuthentication;
        }

        public bool IsMixedAuthentication()
        {
            return this.GetOptions().Active == EAuthenticationType.Mixed;
        }

        public bool IsMultipleAuthentication()
        {
            return this.GetOptions().Active == EAuthenticationType.Multiple;
        }

        public string ExtractDomain(string domainAndUsername)
        {
            return this._util.ExtractDomain(domainAndUsername);
        }

        public string ExtractUsername(string domainAndUsername)
        {
            return this._util.ExtractUsername(domainAndUsername);
        }

        // Check if the Exception messages should show, to avoid DDBB Attacks
        public bool HideDetailedAuthenticationMessage(string domain)
        {
            // In Multiple mode details are hidden when no authenticator is in use for the domain
            // or that authenticator hides them.
            if (this.GetCurrentAuthenticationType() == EAuthenticationType.Multiple)
            {
                var multipleAuth = this.GetCurrentAuthenticator() as MultipleAuthenticator;
                var authenticator = multipleAuth.GetCurrentUsedAuthenticator(domain, HttpContext.Current);
                return authenticator == null || !authenticator.ShowDetailedAuthenticationErrorMessages;
            }
            else
            {
                return !(this.GetCurrentAuthenticator().ShowDetailedAuthenticationErrorMessages);
            }
        }

        public List<string> GetAllPrirenorCookieNames()
        {
            return PrirenorCookies.GetAllCookieNames();
        }

        public OAuth2UserProfile GetOAuth2UserProfile(string accessToken)
        {
            // Fills the profile from the token record and the local user; an unknown token or user
            // leaves the matching fields empty.
            OAuth2UserProfile oauth2UserProfile = new OAuth2UserProfile();

            OAuth2ServerToken oAuth2ServerToken = this._oauth2AuthorizationServer.GetOAuth2ServerToken(accessToken);
            if (oAuth2ServerToken.Id.HasValue)
            {
                oauth2UserProfile.Scope = this._oauth2Tools.ParseScopes(oAuth2ServerToken.Scope);
                oauth2UserProfile.AssertionId = oAuth2ServerToken.AssertionId;

                CUser user = this._util.GetUserForAuthentication(oAuth2ServerToken.UserDomain, oAuth2ServerToken.UserName);
                if (user != null)
                {
                    oauth2UserProfile.Domain = user.Domain;
                    oauth2UserProfile.UserName = user.UserName;
                    oauth2UserProfile.Email = user.Email;
                    oauth2UserProfile.Positions = user.Positions;
                    oauth2UserProfile.Roles = user.Roles;
                    // IsAdministrator checks the user's positions against a fixed position
                    // identifier.
                    oauth2UserProfile.IsAdministrator = this.IsAdministrator(user);
                    oauth2UserProfile.IsEnabled = this.IsEnabled(user);
                    oauth2UserProfile.UserGuid = user.UserGuid.ToString();
                }
            }
            return oauth2UserProfile;
        }

        public string GetHostIpFromRequest(HttpRequest request)
        {
            return this._util.GetHostIpFromRequest(request);
        }

        public void AddToAuthenticationLog(int userId, string domain, string username, string hostIp, Prirenor.Interfaces.AuthLog.AuthenticationLogEventType authEventLogtype, Prirenor.Interfaces.AuthLog.AuthenticationLogEventSubType authEventLogSubtype, bool forceLog = false)
        {
            // Logs through the active authenticator, even in Multiple mode.
            this.GetCurrentAuthenticator().AddToAuthenticationLog(userId, domain, username, hostIp, authEventLogtype, authEventLogSubtype, forceLog);
        }

        public string GetAzureNotificationHubConnection()
        {
            // Serializes the connectionString and hubName keys from the PushN settings; missing
            // settings become empty strings.
            var response = new JObject();
            {
                var connectionString = this._prirenorSettings.GetSetting("PushN-NHConnectionString");
                var hub = this._prirenorSettings.GetSetting("PushN-NHName");
                response.Add("connectionString", connectionString ?? string.Empty);
                response.Add("hubName", hub ?? string.Empty);
            }
            return JsonConvert.SerializeObject(response);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// User-not-found, not-found-locally and duplicate-email codes are always hidden; any other
        /// code follows the domain's authenticator setting.
        /// </summary>
        public bool HideDetailedAuthenticationMessage(int errorCode, string domain)
        {
            switch (errorCode)
            {
                case (int)BaseApplicationException.ENumberError.ERROR_USER_NOT_FOUND:
                case (int)BaseApplicationException.ENumberError.ERROR_AUTHENTICATION_USER_NOT_FOUND_IN_PRIRENOR:
                case (int)BaseApplicationException.ENumberError.ERROR_AUTHENTICATION_MULTIPLE_USERS_WITH_THE_SAME_EMAIL:
                    return true;
                default:
                    return this.HideDetailedAuthenticationMessage(domain);
            }
        }

        public string GetFederateLoginUrl(string domain, string state, HttpContext httpContext)
        {
            // A missing state gets a new GUID. Only the federated and Multiple types produce a
            // login URL; otherwise, or when the authenticator returns null, the result is empty.
            if (string.IsNullOrEmpty(state))
            {
                state = Guid.NewGuid().ToString();
            }

            string loginServiceUrl = null;
            if (this.GetCurrentAuthenticationType() == EAuthenticationType.FederateAuthentication)
            {
                loginServiceUrl = this.GetFederateAuthenticator().GetLogInUrl(domain, state, httpContext);
            }

            if (this.GetCurrentAuthenticationType() == EAuthenticationType.Multiple)
            {
                loginServiceUrl = this.GetMultipleAuthenticator().GetLogInUrl(domain, state, httpContext);
            }

            if (loginServiceUrl != null)
            {
                return loginServiceUrl;
            }

            return string.Empty;
        }

        public string GetFederateLogoffUrl(string domain, string state, string assertionId, string domainAndUsername, string userIdentity,
            string invalidateAccessToken, HttpContext httpContext)
        {
            // Default URL used when the active type is neither federated nor Multiple.
            string url = "rest/Authentication/logout";

            // The domain is taken from the full name when it was not supplied.
            if (string.IsNullOrEmpty(domain) && !string.IsNullOrEmpty(domainAndUsername))
            {
                domain = this._util.ExtractDomain(domainAndUsername);
            }

            var authenticatorType = this.GetCurrentAuthenticationType();

            if (authenticatorType == EAuthenticationType.FederateAuthentication)
            {
                if (string.IsNullOrEmpty(domainAndUsername))
                {
                    domainAndUsername = this.GetFederateAuthenticator().CurrentDomainAndUsername(httpContext);
                }

                if (string.IsNullOrEmpty(assertionId))
                {
                    assertionId = userIdentity;
                }

                // With an assertion id (the user identity is used when none was passed) or no
                // known user, logoff goes by assertion; only a known user without any assertion
                // gets the logoff-by-username URL.
                if (string.IsNullOrEmpty(domainAndUsername) || !string.IsNullOrEmpty(assertionId))
                {
                    url = this.GetFederateAuthenticator().GetLogOffURL(domain, state, assertionId, invalidateAccessToken, httpContext);
                }
                else
                {
                    url = this.GetFederateAuthenticator().GetLogOffURLByUsername(state, domainAndUsername, httpContext);
                }
            }
            else if (authenticatorType == EAuthenticationType.Multiple)
            {
                if (string.IsNullOrEmpty(domainAndUsername))
                {
                    domainAndUsername = this.GetMultipleAuthenticator().CurrentDomainAndUsername(httpContext);
                }

                if (string.IsNullOrEmpty(assertionId))
                {
                    assertionId = userIdentity;
                }

                if (string.IsNullOrEmpty(domainAndUsername) || !string.IsNullOrEmpty(assertionId))
                {
                    // Multiple mode never passes the access-token invalidation value.
                    url = this.GetMultipleAuthenticator().GetLogOffURL(domain, state, assertionId, "", httpContext);
                }
                else
                {
                    url = this.GetMultipleAuthenticator().GetLogOffURLByUsername(state, domainAndUsername, httpContext);
                }
            }

            return url;
        }

        public Dictionary<string, object> GetUserCache()
        {
            // Returns the cache contents under both keys for the current user, or null when there
            // is no credential.
            var credential = this.LoadCredential();
            if (credential == null)
            {
                return null;
            }

            var guidUser = credential.GuidUser.ToString();
            return new Dictionary<string, object>() {
                {
                    credential.Domain + "\\" + credential.UserName,
                    this._cacheControl.GetUserCacheByDomainAndUsername(credential.Domain, credential.UserName)
                },
                {
                    credential.GuidUser.ToString(),
                    this._cacheControl.GetUserCacheByGuidUser(guidUser)
                }
            };
        }

        public Dictionary<string, object> GetCacheKey(string key)
        {
            return this._cacheControl.GetCacheKey(key);
        }

        public bool IsHttpBasicRequest(HttpContext httpContext)
        {
            var autorizationStatus = false;
            // True only for an Authorization header with scheme Basic, in any case, and a
            // parameter. AuthenticationHeaderValue.Parse throws on a malformed header.
            var request = httpContext.Request;
            var authHeader = request.Headers["Authorization"];
            if (authHeader != null)
            {
                var headerValue = AuthenticationHeaderValue.Parse(authHeader);
                if (headerValue.Scheme.Equals("Basic", StringComparison.OrdinalIgnoreCase) && (headerValue.Parameter != null))
                {
                    autorizationStatus = true;
                }
            }

            return autorizationStatus;
        }

        public string GetApplicationUrl(HttpContext httpContext)
        {
            // The PrirenorUrl setting wins. Otherwise the request's application URL is used,
            // replaced for OAuth2 by the active flow's server URL, for WS-Federation by the realm,
            // and for SAML2 by the service provider URL. A trailing slash is always added.
            var applicationUrl = this.ReadAppSettings("PrirenorUrl");

            if (string.IsNullOrEmpty(applicationUrl))
            {
                applicationUrl = AuthenticationTools.GetFullApplicationUrl(httpContext);
                if (this.GetCurrentAuthenticationType() == EAuthenticationType.OAuth2)
                {
                    applicationUrl = this._optionsManager.GetOAuth2Options<OAuth2GrantOptions>().ActiveFlow.Properties.PrirenorServerUrl;
                }
                else if (this.GetCurrentAuthenticationType() == EAuthenticationType.FederateAuthentication && this.GetCurrentAuthenticationSubType() == EAuthenticationSubType.WSFederation)
                {
                    var options = this._optionsManager.GetOptions<WSFederateOptions>();
                    applicationUrl = options.Realm;

                }
                else if (this.GetCurrentAuthenticationType() == EAuthenticationType.FederateAuthentication && this.GetCurrentAuthenticationSubType() == EAuthenticationSubType.Saml2)
                {
                    var options = this._optionsManager.GetOptions<SamlFederateOptions>();
                    applicationUrl = options.ServiceProviderURL;
                }
            }

            if (!applicationUrl.EndsWith("/"))
            {
                applicationUrl = applicationUrl + "/";
            }

            return applicationUrl;
        }

        public bool IsFederateRedirectRequest(HttpContext httpContext)
        {
            // Recognizes a WS-Federation sign-in response: a POST with both wa and wresult form
            // fields, and only while WS-Federation is the active subtype.
            string[] requiredParams = new string[] { "wa", "wresult" };

            if (!this.IsWSFederatedAuthentication())
            {
                return false;
            }

            var request = httpContext.Request;

            try
            {
                if (!string.Equals(request.HttpMethod, "post", StringComparison.OrdinalIgnoreCase) || request.Form == null)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Reading the form can throw HttpRequestValidationException when request
                // validation rejects the posted token; that case is checked for the required keys
                // and then reaches the common check below.
                if (ex is HttpRequestValidationException && request.Form != null)
                {
                    foreach (var requiredParam in requiredParams)
                    {
                        if (!request.Form.AllKeys.Contains(requiredParam))
                        {
                            return false;
                        }
                    }
                }
            }

            foreach (var requiredParam in requiredParams)
            {
                if (!request.Form.AllKeys.Contains(requiredParam))
                {
                    return false;
                }
            }

            return true;
        }

        public bool ShowDetailedAuthenticationErrorMessages(string domain)
        {
            // Multiple mode needs an authenticator for the domain that shows details; unknown
            // domains give false.
            if (this.GetCurrentAuthenticator().AuthenticationType == EAuthenticationType.Multiple)
            {
                IAuthenticator authenticator;
                return this.TryGetAuthenticatorFromMultiple(domain, out authenticator) && authenticator.ShowDetailedAuthenticationErrorMessages;
            }
            else
            {
                return this.GetCurrentAuthenticator().ShowDetailedAuthenticationErrorMessages;
            }
        }

        public string GetXSRFToken(HttpContext httpContext)
        {
            // if the authentication is multiple, the data must be get from the current user domain configured in multiple authentication
            if (this.GetCurrentAuthenticator().AuthenticationType == EAuthenticationType.Multiple)
            {
                // In Multiple mode the token comes from the authenticator the request currently
                // uses; none gives an empty string.
                var authenticator = this.GetCurrentAuthenticator() as MultipleAuthenticator;
                var currentAuthenticator = authenticator.GetCurrenteUsedAuthenticator(httpContext);
                if (currentAuthenticator != null)
                {
                    return currentAuthenticator.SessionValidationMethod.GetXSRFToken(httpContext, currentAuthenticator.FormsAuthenticationCookieName);
                }

                return "";
            }
            else
            {
                return this.GetCurrentAuthenticator().SessionValidationMethod.GetXSRFToken(httpContext, this.GetCurrentAuthenticator().FormsAuthenticationCookieName);
            }
        }

        public bool IsFormsAuthenticationEnabled()
        {
            IAuthenticator authenticator = this.GetCurrentAuthenticator();
            return authenticator.IsFormsAuthenticationEnabled;
        }

        public bool IsValidAuthenticationMethod()
        {
            // Invalid only in a FedRAMP environment where neither the active subtype nor any
            // Multiple method is SAML2; outside FedRAMP every configuration is valid.
            bool validFedRamp = this.HasFedRAMPExecutionEnvironment() && !(this.HasFederateSAMLAuthenticationActive() || this.HasAtLeastOneFederateSAMLAuthenticatorInMultipleAuthenticationActive());

            return !validFedRamp;
        }

        public MultipleAuthenticatorConfiguration GetAuthenticationConfigForMultipleAuthenticatorByDomain(string domain, HttpContext httpContext)
        {
            // Always uses the Multiple authenticator from the factory, even when another type is
            // active.
            MultipleAuthenticator auth = this._authenticatorFactory.GetInstance(EAuthenticationType.Multiple) as MultipleAuthenticator;
            return auth.GetAuthenticationConfigForMultipleAuthenticatorByDomain(domain, httpContext);
        }

        public ICredential GetDomainAndUsernameByUserIdentity(string userIdentity)
        {
            // In Multiple mode each authenticator's session method is asked in dictionary order
            // and the first principal found wins; its name is then loaded as a credential, null
            // when none is found.
            IPrincipal principal = null;

            if (this.GetCurrentAuthenticationType() == EAuthenticationType.Multiple)
            {
                foreach (IAuthenticator authenticator in (((MultipleAuthenticator)this.GetCurrentAuthenticator()).Authenticators.Values.ToList()))
                {
                    principal = authenticator.SessionValidationMethod.GetPrincipalByUserIdentity(userIdentity, authenticator.FormsAuthenticationCookieName);
                    if (principal != null)
                    {
                        break;
                    }
                }
            }
            else
            {
                principal = this.GetCurrentAuthenticator().SessionValidationMethod.GetPrincipalByUserIdentity(userIdentity, this.GetCurrentAuthenticator().FormsAuthenticationCookieName);
            }

            var domainAndUserName = AuthenticationTools.GetDomainAndUsernameFromPrincipal(principal);
            return this.LoadCredential(domainAndUserName);
        }

        public bool IsForcePasswordChangeEnabled(string domain)
        {
            // False for types without local password handling.
            bool isForcePasswordChange = false;
            if (this.GetCurrentAuthenticationType() == EAuthenticationType.Multiple)
            {
                PrireNorAuthenticator authenticator;
                if (this.TryGetAuthenticatorFromMultiple(domain, out authenticator))
                {
                    isForcePasswordChange = authenticator.PrirenorSettings.ForcePasswordChange;
                }
            }
            else if (this.GetCurrentAuthenticationType() == EAuthenticationType.PrireNor || this.GetCurrentAuthenticationType() == EAuthenticationType.Mixed)
            {
                isForcePasswordChange = this.GetAuthenticationOptions<PrirenorOptions>().ForcePasswordChange;
            }

            return isForcePasswordChange;
        }

        public int GetCurrentSessionTimeoutInMinutes()
        {
            // Raw value with no default, unlike GetSessionTimeOut, which turns non-positive values
            // into 20.
            return this.GetCurrentAuthenticator().SessionTimeoutInMinutes;
        }

        #endregion Private Methods

        #region Helpers

        private IAuthenticator GetCurrentAuthenticator()
        {
            // Resolved on every call from the current type, so it follows single-user mode and the
            // configured type at that moment.
            var navigationType = this.GetCurrentAuthenticationType();
            return this._authenticatorFactory.GetInstance(navigationType);
        }

        private void PopulateAuthInfoFromError(CredentialsFromUser credentialsFromUser, AuthenticationResponse authInfo, HttpContext httpContext, string errorMessage)
        {
            authInfo.IsAuthenticate = false;
            authInfo.ErrorRedirectUrl = AuthenticationTools.GetFullApplicationUrl(httpContext);
            if (!string.IsNullOrEmpty(credentialsFromUser.Domain) && !string.IsNullOrEmpty(credentialsFromUser.UserName))
            {
                authInfo.DomainAndUsername = credentialsFromUser.Domain + "\\" + credentialsFromUser.UserName;
            }
            else if (!string.IsNullOrEmpty(credentialsFromUser.UserName))
            {
                authInfo.DomainAndUsername = credentialsFromUser.UserName;
            }

            authInfo.Error = errorMessage;
        }

        private void PopulateAuthInfoFromException(CredentialsFromUser credentialsFromUser, HttpContext httpContext, AuthenticationResponse authInfo, Exception ex)
        {
            // Set default authInfo value
            authInfo.IsAuthenticate = false;
            // Defaults to unauthenticated with the application root as the error redirect.
            authInfo.ErrorRedirectUrl = AuthenticationTools.GetFullApplicationUrl(httpContext);

            if (!string.IsNullOrEmpty(credentialsFromUser.Domain) && !string.IsNullOrEmpty(credentialsFromUser.UserName))
            {
                authInfo.DomainAndUsername = credentialsFromUser.Domain + @"\" + this._util.ExtractUsername(credentialsFromUser.UserName);
            }
            else if (!string.IsNullOrEmpty(credentialsFromUser.UserName))
            {
                authInfo.DomainAndUsername = credentialsFromUser.UserName;
            }

            // Application exceptions keep their code and message, header-sent federated errors get
            // a dedicated code, other federated errors use their error response, and anything else
            // becomes ERROR_NOT_AUTHENTICATED with 'Authentication Failed'.
            var errorCode = (int)BaseApplicationException.ENumberError.ERROR_NOT_AUTHENTICATED;
            if (ex is BaseApplicationException)
            {
                errorCode = this.PopultaeAuthInfoFromBaseApplicationException(authInfo, ex as BaseApplicationException);
            }
            else if (ex is FederateHTTPHeadersHaveBeenSentException)
            {
                errorCode = this.PopultaeAuthInfoFromFederateHTTPHeaderException(authInfo, ex as FederateHTTPHeadersHaveBeenSentException);
            }
            else if (ex is FederateException)
            {
                errorCode = this.PopultaeAuthInfoFromFederateException(authInfo, ex as FederateException);
            }
            else
            {
                errorCode = Convert.ToInt32(BaseApplicationException.ENumberError.ERROR_NOT_AUTHENTICATED);
                authInfo.Message = "Authentication Failed";
                authInfo.OriginalStatus = errorCode.ToString();
            }

            // Masking replaces the code, parameter and message but keeps OriginalStatus, so the
            // real code is still in the response.
            if (this.HideDetailedAuthenticationMessage(errorCode, this.ExtractDomain(authInfo.DomainAndUsername)))
            {
                errorCode = Convert.ToInt32(BaseApplicationException.ENumberError.ERROR_NOT_AUTHENTICATED);
                authInfo.ParamError = "";
                authInfo.Message = "Authentication Failed";
            }

            authInfo.Status = errorCode.ToString();
        }

        private int PopultaeAuthInfoFromFederateException(AuthenticationResponse authInfo, FederateException ex)
        {
            // Status, name, description, state and parameter are copied from the federated error
            // response.
            var authError = ex.GetAuthErrorResponse();
            authInfo.ParamError = authError.ParamError;
            var errorCode = authError.Status;

            authInfo.Error = authError.Name;
            authInfo.Message = authError.ErrorDescription;
            authInfo.ErrorState = authError.State;
            authInfo.OriginalStatus = errorCode.ToString();

            // These SAML2 account-state errors set Saml2TokenSuccess and copy the assertion id and
            // the affected user's name into the response.
            if (ex is Saml2UserNotFoundException || ex is Saml2EmailDuplicateException || ex is Saml2UserNotEnabledException || ex is Saml2UserLockedAccountException)
            {
                authInfo.Saml2TokenSuccess = true;
                authInfo.AssertionId = (ex as Saml2Exception).AssertionId;
                if (ex is Saml2UserNotFoundException)
                {
                    authInfo.DomainAndUsername = (ex as Saml2UserNotFoundException).Domain + @"\" + this._util.ExtractUsername((ex as Saml2UserNotFoundException).Username);
                }
                else if (ex is Saml2EmailDuplicateException)
                {
                    authInfo.DomainAndUsername = (ex as Saml2EmailDuplicateException).Domain + @"\" + this._util.ExtractUsername((ex as Saml2EmailDuplicateException).Username);
                }
                else if (ex is Saml2UserNotEnabledException)
                {
                    authInfo.DomainAndUsername = (ex as Saml2UserNotEnabledException).Domain + @"\" + this._util.ExtractUsername((ex as Saml2UserNotEnabledException).Username);
                }
                else if (ex is Saml2UserLockedAccountException)
                {
                    authInfo.DomainAndUsername = (ex as Saml2UserLockedAccountException).Domain + @"\" + this._util.ExtractUsername((ex as Saml2UserLockedAccountException).Username);
                }
            }

            return errorCode;
        }

        private int PopultaeAuthInfoFromFederateHTTPHeaderException(AuthenticationResponse authInfo, FederateHTTPHeadersHaveBeenSentException ex)
        {
            authInfo.IsAuthenticate = false;

            // Only the code and OriginalStatus are set; message and parameter stay as they were.
            var errorCode = Convert.ToInt32(BaseApplicationException.ENumberError.ERROR_AUTHENTICATION_FEDERATE_HTTP_HEADERS_HAVE_BEEN_SENT);
            authInfo.OriginalStatus = AuthenticationErrors.AuthenticationFederateHTTPHeadersHaveBeenSent;

            return errorCode;
        }

        private int PopultaeAuthInfoFromBaseApplicationException(AuthenticationResponse authInfo, BaseApplicationException ex)
        {
            // populate param error
            authInfo.ParamError = ex.ParamError;

            // Account-state exceptions replace the reported name with the one they carry.
            var errorCode = ex.codError;
            authInfo.Message = ex.Message;
            authInfo.OriginalStatus = errorCode.ToString();

            if (ex is UserNotFoundException || ex is EmailDuplicateException || ex is UserNotEnabledException || ex is UserLockedAccountException)
            {
                if (ex is UserNotFoundException)
                {
                    authInfo.DomainAndUsername = (ex as UserNotFoundException).Domain + @"\" + this._util.ExtractUsername((ex as UserNotFoundException).User);
                }
                else if (ex is EmailDuplicateException)
                {
                    authInfo.DomainAndUsername = (ex as EmailDuplicateException).Domain + @"\" + this._util.ExtractUsername((ex as EmailDuplicateException).User);
                }
                else if (ex is UserNotEnabledException)
                {
                    authInfo.DomainAndUsername = (ex as UserNotEnabledException).Domain + @"\" + this._util.ExtractUsername((ex as UserNotEnabledException).User);
                }
                else if (ex is UserLockedAccountException)
                {
                    authInfo.DomainAndUsername = (ex as UserLockedAccountException).Domain + @"\" + this._util.ExtractUsername((ex as UserLockedAccountException).User);
                }
            }

            return errorCode;
        }

        private bool GetGroupCaseByNumber()
        {
            // Reads the flag from the business parameters on each call.
            var prirenorParams = this._configurationManager.GetBusinessParams();
            return prirenorParams.GroupByCaseNumber;
        }

        private AuthenticationResponse CreateAuthenticationResponse(CCredential credential, CredentialsFromUser credentialsFromUser,
            AuthenticatorResponse authResponse, HttpContext httpContext)
        {
            // Full success response: the flags come from the authenticator, and the format fields
            // come from the user's UI and currency cultures, which these calls cache per user
            // GUID.
            var authInfo = new AuthenticationResponse();

            var currentUICulture = this.GetCurrentUICulture(credential, httpContext);
            var currencyCulture = this.GetCurrencyCulture(credential, httpContext);

            authInfo.IsAuthenticate = authResponse.Authenticate;
            authInfo.CredentialSuccess = authResponse.CredentialsSuccess;
            authInfo.IsMultiFactorAuthenticationEnabled = authResponse.IsMultiFactorAuthenticationEnabled;
            authInfo.Status = "SUCCESS";
            authInfo.Language = currentUICulture.Name;
            authInfo.Symbol = currentUICulture.NumberFormat.CurrencySymbol;
            authInfo.DecimalSeparator = currentUICulture.NumberFormat.NumberDecimalSeparator;
            authInfo.GroupSeparator = currentUICulture.NumberFormat.NumberGroupSeparator;
            authInfo.DecimalDigits = currentUICulture.NumberFormat.CurrencyDecimalDigits.ToString();
            authInfo.ShortDateFormat = currentUICulture.DateTimeFormat.ShortDatePattern;
            authInfo.TimeFormat = currentUICulture.DateTimeFormat.ShortTimePattern;
            authInfo.LongDateFormat = currentUICulture.DateTimeFormat.LongDatePattern;
            authInfo.UploadMaxFileSize = this.ReadAppSettings("UploadMaxFileSize", "1048576");
            authInfo.AllowSaveCredentials = System.Convert.ToBoolean(this.ReadAppSettings("AllowSaveCredentials", "true"));
            authInfo.TwoDigitYearMax = currencyCulture.Calendar.TwoDigitYearMax;
            // The number of years between now and the currency culture's TwoDigitYearMax; 25 when
            // that maximum lies 25 years ahead.
            authInfo.TwoDigitYearMaxDelta = currencyCulture.Calendar.TwoDigitYearMax - DateTime.Now.Year;
            authInfo.Message = String.Empty;
            authInfo.OfflineForms = false;
            authInfo.DomainAndUsername = credentialsFromUser.Domain + "\\" + credentialsFromUser.UserName;
            authInfo.AssertionId = authResponse.AssertionId;

            // Check if there is offline forms enabled
            if (Prirenor.Settings.CSettingsFactory.Settings["ASYNCH_CASES_OFFLINE"] == "1")
            {
                // Offline forms are reported only when ASYNCH_CASES_OFFLINE is exactly '1'.
                authInfo.OfflineForms = credential.OfflineForms;
            }

            return authInfo;
        }

        private AuthenticationResponse CreateAuthenticationResponse(CredentialsFromUser credentialsFromUser, AuthenticatorResponse authResponse, HttpContext httpContext)
        {
            // Partial response used while a second factor is pending: no culture data, and
            // OfflineForms is always false.
            var authInfo = new AuthenticationResponse();

            authInfo.IsAuthenticate = authResponse.Authenticate;
            authInfo.CredentialSuccess = authResponse.CredentialsSuccess;
            authInfo.IsMultiFactorAuthenticationEnabled = authResponse.IsMultiFactorAuthenticationEnabled;
            authInfo.Status = "SUCCESS";
            authInfo.UploadMaxFileSize = this.ReadAppSettings("UploadMaxFileSize", "1048576");
            authInfo.AllowSaveCredentials = System.Convert.ToBoolean(this.ReadAppSettings("AllowSaveCredentials", "true"));
            authInfo.Message = String.Empty;
            authInfo.OfflineForms = false;
            authInfo.DomainAndUsername = credentialsFromUser.Domain + "\\" + credentialsFromUser.UserName;
            authInfo.AssertionId = authResponse.AssertionId;

            _ = Prirenor.Settings.CSettingsFactory.Settings["ASYNCH_CASES_OFFLINE"] == "1";

            return authInfo;
        }

        private AuthenticatorResponse AuthenticatorCall(CredentialsFromUser credentialsFromUser, HttpContext httpContext, ref string errorMessage)
        {
            try
            {
                // The host IP is set here, replacing any caller value, so the bypass and the
                // authenticators log the same address.
                credentialsFromUser.HostIp = this.GetHostIpFromRequest(httpContext.Request);

                // The domain\admon block in production runs before any bypass, so no shortcut can
                // sign that account in there; single-user mode turns the block off.
                if (this.IsAdmonUserAndIsProductionEnvironment(credentialsFromUser))
                {
                    // Domain and user come from the user name when it carries a prefix, otherwise
                    // from the separate fields.
                    var domain = string.IsNullOrEmpty(this._util.ExtractDomain(credentialsFromUser.UserName)) ? credentialsFromUser.Domain : this._util.ExtractDomain(credentialsFromUser.UserName);
                    var user = string.IsNullOrEmpty(this._util.ExtractUsername(credentialsFromUser.UserName)) ? credentialsFromUser.UserName : this._util.ExtractUsername(credentialsFromUser.UserName);
                    this._authenticationLogger.TraceWarning("IsAdmonUserAndIsProductionEnvironment:  Deny authentication for admon user because not have allowed login in the production environment, " + domain + @"\" + user + ", IP:" + credentialsFromUser.HostIp);
                    throw new UserNotEnabledException(domain, user, ref errorMessage);
                }
                else if (this.ShouldByPassAuthenticationProcess(credentialsFromUser))
                {
                    return this.BypassAuthenticationProcess(credentialsFromUser, httpContext);
                }
                else
                {
                    return this.GetCurrentAuthenticator().authenticate(credentialsFromUser, httpContext, ref errorMessage);
                }
            }
            catch (UserInvalidCredentialException)
            {
                throw;
            }
            catch (UserAuthenticationException)
            {
                throw;
            }
            catch (Saml2Exception)
            {
                throw;
            }
            catch (WsfedException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Known authentication, SAML2 and WS-Fed exceptions pass through unchanged;
                // anything else is rewrapped with message and stack trace and reported as a
                // generic failure.
                throw new Exception(string.Format(AuthenticationExceptionFormat, ex.Message, ex.StackTrace));
            }
        }

        private bool ShouldByPassAuthenticationProcess(CredentialsFromUser credentialsFromUser)
        {
            // Bypass in three cases: quick login allowed with the AutoTestingMode option, a
            // configured remote user the caller did not ask to ignore, or single-user mode.
            return (this.IsQuickLoginAllowed() && this.IsAutoTesting(credentialsFromUser)) ||
                (this.IsRemoteUserConfigured() && !credentialsFromUser.IgnoreRemoteUser) || this.ThereIsOnlyOneUserInDatabase();
        }
        /// <summary>
        /// validates whether the login option is Automatic testing mode,
        /// </summary>
        /// <returns></returns>
        private bool IsAutoTesting(CredentialsFromUser credentialsFromUser)
        {
            return credentialsFromUser.LoginOption == Model.LoginOptions.AutoTestingMode;
        }

        private CCredential CreateCredential(CUser user, string hostIp)
        {
            // The credential is built from the user and cached under the user GUID before it is
            // returned.
            var credential = new CCredential(user, hostIp);

            //Set current credential in system cache
            this._cacheControl.StoreCredentialByGuidUser(user.UserGuid.ToString(), credential);

            return credential;
        }

        private AuthenticatorResponse BypassAuthenticationProcess(CredentialsFromUser credentialsFromUser, HttpContext httpContext)
        {
            // With OAuth2 active there is no bypass and the response stays unauthenticated.
            // Otherwise the identity becomes REMOTE_USER, then domain\admon in single-user mode
            // (the later assignment wins), and a session is issued through the active
            // authenticator's session method with the local options' timeout and cookie type. No
            // password is checked.
            var responseObj = new AuthenticatorResponse();

            if (this.GetCurrentAuthenticationType() != EAuthenticationType.OAuth2)
            {
                if (this.IsRemoteUserConfigured())
                {
                    credentialsFromUser.Domain = this.ExtractDomain(this.ReadAppSettings("REMOTE_USER"));
                    credentialsFromUser.UserName = this.ExtractUsername(this.ReadAppSettings("REMOTE_USER"));
                }

                if (this.ThereIsOnlyOneUserInDatabase())
                {
                    credentialsFromUser.Domain = "domain";
                    credentialsFromUser.UserName = "admon";
                }

                var sessionValidationMethod = this.GetCurrentAuthenticator().SessionValidationMethod;
                var prirenorOptions = this.GetAuthenticationOptions(EAuthenticationType.PrireNor) as PrirenorOptions;
                sessionValidationMethod.AuthenticateRequest(credentialsFromUser, prirenorOptions.SessionTimeoutInMinutes, prirenorOptions.CookieType, httpContext, this.GetCurrentAuthenticator().FormsAuthenticationCookieName);
                responseObj.Authenticate = true;
            }

            return responseObj;
        }

        private LogOutResponse AuthenticatorLogOutCall(CredentialsFromUser parameters, string sourceLogout, HttpContext httpContext)
        {
            IAuthenticator authenticator;

            // Same priority as ValidateSession without the OAuth2 case: Basic requests use
            // HttpBasic, single-user mode the local authenticator, otherwise the active one.
            if (this.IsHttpBasicRequest(httpContext))
            {
                authenticator = this._authenticatorFactory.GetInstance(EAuthenticationType.HttpBasic);
            }
            else if (this.ThereIsOnlyOneUserInDatabase())
            {
                authenticator = this._authenticatorFactory.GetInstance(EAuthenticationType.PrireNor);
            }
            else
            {
                authenticator = this.GetCurrentAuthenticator();
            }

            try
            {
                parameters.HostIp = this.GetHostIpFromRequest(httpContext.Request);

                var result = authenticator.logOff(parameters, sourceLogout, httpContext);
                // The per-user caches are cleared only after a successful logoff.
                this.LogoutCleanCache(parameters);
                return result;
            }
            catch (UserExpiredAccountException)
            {
                throw;
            }
            catch (Saml2Exception)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Only expired-account and SAML2 exceptions pass through unchanged; LogOut turns
                // any failure into an error URL.
                throw new Exception(string.Format(AuthenticationExceptionFormat, ex.Message, ex.StackTrace));
            }
        }

        private void LogoutCleanCache(CredentialsFromUser parameters)
        {
            // Removes the credential, currency culture, UI culture and configuration map for the
            // user GUID; failures are ignored so the logout result still stands.
            try
            {
                var user = this._util.GetUserForAuthentication(parameters.Domain, parameters.UserName);
                if (user != null)
                {
                    string guidUser = user.UserGuid.ToString();
                    this._cacheControl.RemoveCredentialByGuidUser(guidUser);
                    this._cacheControl.RemoveCurrencyCultureByGuidUser(guidUser);
                    this._cacheControl.RemoveCurrentUICultureByGuidUser(guidUser);
                    this._cacheControl.RemovePrirenorConfigByGuidUser(guidUser);
                }
            }
            catch { }
        }

        private bool IsAdminLoginRequired(bool enableQuicklogin)
        {
            // True when quick login is off under local, Mixed or Multiple authentication.
            return !enableQuicklogin && (this.IsPrirenorAuthentication() || this.IsMultipleAuthentication());
        }

        private string DefaultDomain()
        {
            // Empty when several domains exist, the only domain when there is one, and 'domain'
            // when none are listed.
            if (this.IsDomainRequiered())
            {
                return "";
            }

            var availableDomains = this.GetAvailableDomains();
            if (availableDomains.Count > 0)
            {
                return availableDomains[0].ToString();
            }

            return "domain";
        }

        private bool IsDomainRequiered()
        {
            // More than one available domain makes the domain field required.
            var availableDomains = this.GetAvailableDomains();
            if (availableDomains.Count > 1)
            {
                return true;
            }

            return false;
        }

        private string ReadAppSettings(string key)
        {
            return this.ApplicationSettings.GetAppSetting(key);
        }

        private string ReadAppSettings(string key, string defaultValue)
        {
            return this.ApplicationSettings.GetAppSetting(key, defaultValue);
        }

        private bool IsProductionEnvironment()
        {
            // True when the business environment type is PRODUCTION.
            bool isProduction = (this._businessEnvironmentService.GetCurrentEnvironment().EnvType == EnvironmentType.PRODUCTION
                || this._businessEnvironmentService.GetCurrentEnvironment().EnvType == EnvironmentType.PRODUCTION);

            return isProduction;
        }

        private bool IsDevelopmentEnvironment()
        {
            return this._businessEnvironmentService.GetCurrentEnvironment().EnvType == EnvironmentType.DEVELOPMENT;
        }

        private AuthenticationOptions GetOptions()
        {
            return this._optionsManager.Options;
        }

        private CUser CheckUser(IAuthenticator authenticator, string domain, string username, string hostIp, Prirenor.Interfaces.AuthLog.AuthenticationLogEventType eAuthenticationLogtype)
        {
            // Writes an authentication log entry before throwing: UserNotFound with user id 0 for
            // a missing user, LockedAccount for a disabled one. An enabled user is returned.
            string errorMessage = "";
            CUser user = this._util.GetUserForAuthentication(domain, username);

            if (user == null)
            {
                authenticator.AddToAuthenticationLog(0, domain, username, hostIp, eAuthenticationLogtype, Prirenor.Interfaces.AuthLog.AuthenticationLogEventSubType.UserNotFound);
                throw new UserNotFoundException(domain, username, ref errorMessage);
            }
            else if (!user.Enabled)
            {
                authenticator.AddToAuthenticationLog(user.Id, domain, username, hostIp, eAuthenticationLogtype, Prirenor.Interfaces.AuthLog.AuthenticationLogEventSubType.LockedAccount);
                throw new UserNotEnabledException(domain, username, ref errorMessage);
            }

            return user;
        }

        private PrireNorAuthenticator GetPrirenorAuthenticator()
        {
            // The as-casts in these getters return null when the factory yields another type.
            return this._authenticatorFactory.GetInstance(EAuthenticationType.PrireNor) as PrireNorAuthenticator;
        }

        private FederateAuthenticator GetFederateAuthenticator()
        {
            return this._authenticatorFactory.GetInstance(EAuthenticationType.FederateAuthentication) as FederateAuthenticator;
        }

        private MultipleAuthenticator GetMultipleAuthenticator()
        {
            return this._authenticatorFactory.GetInstance(EAuthenticationType.Multiple) as MultipleAuthenticator;
        }

        private int InvalidPolicyMessage(UserChangePasswordException ex, string domain)
        {
            // Returns the configured minimum or maximum length for the length policies, and 0 for
            // every other policy or when no local options apply.
            PrirenorOptions authenticationOptions = null;
            int? result = null;

            if (this.GetCurrentAuthenticationType() == EAuthenticationType.Multiple)
            {
                PrireNorAuthenticator authenticator;
                if (this.TryGetAuthenticatorFromMultiple(domain, out authenticator))
                {
                    authenticationOptions = authenticator.PrirenorSettings;
                }
                else
                {
                    return 0;
                }
            }
            else if (this.GetCurrentAuthenticationType() == EAuthenticationType.PrireNor)
            {
                authenticationOptions = (this.GetCurrentAuthenticator() as PrireNorAuthenticator).PrirenorSettings;
            }
            else if (this.GetCurrentAuthenticationType() == EAuthenticationType.Mixed)
            {
                IAuthenticator prirenorAuthenticator = (this.GetCurrentAuthenticator() as MixedAuthenticator).GetAuthenticatorByDomain(domain);
                if (prirenorAuthenticator is PrireNorAuthenticator)
                {
                    authenticationOptions = (prirenorAuthenticator as PrireNorAuthenticator).PrirenorSettings;
                }
            }
            else
            {
                return 0;
            }

            if (authenticationOptions != null)
            {
                if (ex.InvalidPolicy.Equals(EInvalidPolicy.MinimumPasswordLength))
                {
                    result = authenticationOptions.PasswordMinLength;
                }

                if (ex.InvalidPolicy.Equals(EInvalidPolicy.MaximumPasswordLength))
                {
                    result = authenticationOptions.PasswordMaxLength;
                }
            }

            return result.GetValueOrDefault();
        }

        private string InvalidPolicyMessage(InvalidPasswordPoliciesException ex, string domain)
        {
            // Returns the option value that goes with the violated policy, the exception's
            // parameter for unlisted policies, or empty when no local options apply.
            string message;
            PrirenorOptions authenticationOptions;

            if (this.GetCurrentAuthenticationType() == EAuthenticationType.Multiple)
            {
                PrireNorAuthenticator authenticator;
                if (this.TryGetAuthenticatorFromMultiple(domain, out authenticator))
                {
                    authenticationOptions = authenticator.PrirenorSettings;
                }
                else
                {
                    return string.Empty;
                }
            }
            else if (this.GetCurrentAuthenticationType() == EAuthenticationType.PrireNor)
            {
                authenticationOptions = (this.GetCurrentAuthenticator() as PrireNorAuthenticator).PrirenorSettings;
            }
            else if (this.GetCurrentAuthenticationType() == EAuthenticationType.Mixed)
            {
                IAuthenticator prirenorAuthenticator = (this.GetCurrentAuthenticator() as MixedAuthenticator).GetAuthenticatorByDomain(domain);
                if (prirenorAuthenticator is PrireNorAuthenticator)
                {
                    authenticationOptions = (prirenorAuthenticator as PrireNorAuthenticator).PrirenorSettings;
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                return string.Empty;
            }

            switch (ex.InvalidPolicy)
            {
                case EInvalidPolicy.Other:
                    message = authenticationOptions.MinimumPasswordAge.ToString();
                    break;
                case EInvalidPolicy.MustHaveLowercaseLetters:
                    message = authenticationOptions.ForceIncludeLowerCaseLetters.ToString();
                    break;
                case EInvalidPolicy.MustHaveUppercaseLetters:
                    message = authenticationOptions.ForceIncludeUpperCaseLetters.ToString();
                    break;
                case EInvalidPolicy.MustHaveNumbers:
                    message = authenticationOptions.ForceSpecialCharacters.ToString();
                    break;
                case EInvalidPolicy.MinimumPasswordLength:
                    message = authenticationOptions.PasswordMinLength.ToString();
                    break;
                case EInvalidPolicy.MaximumPasswordLength:
                    message = authenticationOptions.PasswordMaxLength.ToString();
                    break;
                default:
                    message = ex.ParamError == null ? string.Empty : ex.ParamError;
                    break;
            }

            return message;
        }

        private bool SendMailToAdmon(string sUserNameAndDomain, string sObservation, PrirenorOptions authenticationOptions)
        {
            // Recipient, subject and body all go through token replacement; an application-type
            // mail failure yields false instead of throwing.
            var user = this._util.GetUserForAuthentication(this._util.ExtractDomain(sUserNameAndDomain), this._util.ExtractUsername(sUserNameAndDomain));
            string sSubject, sBody, sTo;

            sSubject = this.ReplaceTokens(authenticationOptions.UnlockRequestNotificationSubject, user, sObservation);
            sBody = this.ReplaceTokens(authenticationOptions.UnlockRequestNotificationBody, user, sObservation);
            sTo = this.ReplaceTokens(authenticationOptions.UserAdminMail, user, sObservation);
            var sendingStatus = true;
            try
            {
                var unlockAccountMailer = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.Mail.IMailService>.Service;
                unlockAccountMailer.SendEmailBasic(sTo, sSubject, sBody);
            }
            catch (BaseApplicationException)
            {
                sendingStatus = false;
            }

            return sendingStatus;
        }

        /// <summary>
        /// Replaces tokens in string with user/authentication data
        /// <usernameAndDomain>,<username>,<domain>,<fullname>
        /// </summary>
        private string ReplaceTokens(string sString, CUser oUser, string sObservation)
        {
            // Replacement order does not matter: matching is case-sensitive and no token occurs
            // inside another. Date and time use the server culture's short formats.
            var replaceString = new StringBuilder(sString);
            replaceString.Replace("<usernameAndDomain>", oUser.Domain.Length > 0 ? oUser.Domain + "\\" + oUser.UserName : oUser.UserName);
            replaceString.Replace("<username>", oUser.UserName);
            replaceString.Replace("<domain>", oUser.Domain);
            replaceString.Replace("<fullname>", oUser.FullName);
            replaceString.Replace("<observation>", sObservation);
            replaceString.Replace("<date>", DateTime.Now.ToShortDateString());
            replaceString.Replace("<time>", DateTime.Now.ToShortTimeString());
            return replaceString.ToString();
        }

        private string ReplaceTokens(string sString, CUser oUser, CAuthenticationInfo oAuthInfo)
        {
            // Used for the password reminder; <password> inserts the new password in plain text.
            var replaceString = new StringBuilder(sString);
            replaceString.Replace("<username>", oUser.UserName);
            replaceString.Replace("<domain>", oUser.Domain);
            replaceString.Replace("<usernameAndDomain>", oUser.Domain.Length > 0 ? oUser.Domain + "\\" + oUser.UserName : oUser.UserName);
            replaceString.Replace("<fullname>", oUser.FullName);
            replaceString.Replace("<password>", oAuthInfo.Password);
            replaceString.Replace("<date>", DateTime.Now.ToShortDateString());
            replaceString.Replace("<time>", DateTime.Now.ToShortTimeString());

            return replaceString.ToString();
        }

        private IAuthenticationOptions GetAuthenticationOptions(EAuthenticationType authenticationType)
        {
            return this.GetOptions(authenticationType);
        }

        private string FederateAuthenticatorGetLoginBindingProtocol(string domain, HttpContext httpContext)
        {
            // Login binding protocol from the federated or Multiple authenticator; empty for other
            // types.
            if (this.GetCurrentAuthenticationType() == EAuthenticationType.FederateAuthentication)
            {
                var authenticator = this.GetFederateAuthenticator() as FederateAuthenticator;
                return authenticator.GetFederationLoginBindingProtocol(domain, httpContext);
            }
            else if (this.GetCurrentAuthenticationType() == EAuthenticationType.Multiple)
            {
                var authenticator = this.GetMultipleAuthenticator() as MultipleAuthenticator;
                return authenticator.GetFederationLoginBindingProtocol(domain, httpContext);
            }
            else
            {
                return "";
            }
        }

        private string FederateAuthenticatorGetLogoutBindingProtocol(string domain, HttpContext httpContext)
        {
            // Logout binding protocol, chosen the same way as the login one.
            if (this.GetCurrentAuthenticationType() == EAuthenticationType.FederateAuthentication)
            {
                var authenticator = this.GetFederateAuthenticator() as FederateAuthenticator;
                return authenticator.GetFederationLogoutBindingProtocol(domain, httpContext);
            }
            else if (this.GetCurrentAuthenticationType() == EAuthenticationType.Multiple)
            {
                var authenticator = this.GetMultipleAuthenticator() as MultipleAuthenticator;
                return authenticator.GetFederationLogoutBindingProtocol(domain, httpContext);
            }
            else
            {
                return "";
            }
        }

        private UIAuthenticationException CreateAuthenticationErrorException(string domain, HttpContext httpContext)
        {
            // The default redirect marker is AUTHENTICATION_ERROR; under federated authentication
            // an event log entry is written and the redirect becomes the federated logoff URL for
            // the current SAML2 session.
            var redirectUrl = "AUTHENTICATION_ERROR";
            if (this.GetCurrentAuthenticationType() == EAuthenticationType.FederateAuthentication)
            {
                this._eventLogService.WriteErrorInEventLog("User does not exist or has been disabled.", EventLogEntryType.Error);

                // if error, the logout url is send to logout the user
                redirectUrl = this.GetFederateLogoffUrl(domain, Guid.NewGuid().ToString(), this._util.GetSaml2HttpSessionId(httpContext), "", "", "", httpContext);
            }

            return new UIAuthenticationException(redirectUrl)
            {
                IsFederationAuthentication = this.GetCurrentAuthenticationType() == EAuthenticationType.FederateAuthentication
            };
        }

        private IAuthenticationOptions GetOptions(EAuthenticationType authenticationType)
        {
            return this._optionsManager.GetOptions(authenticationType);
        }

        private bool IsRemoteUserConfigured()
        {
            // Both cases need single-user mode. In production it is true when domain\admon exists;
            // elsewhere when REMOTE_USER is set and names an existing user.
            var remoteUser = this.ReadAppSettings("REMOTE_USER");
            if ((this._businessEnvironmentService.GetCurrentEnvironment().EnvType == EnvironmentType.PRODUCTION)
                && (this.ThereIsOnlyOneUserInDatabase())
                && (this._util.UserExist("domain", "admon")))
            {
                return true;
            }
            else if (
                    (this._businessEnvironmentService.GetCurrentEnvironment().EnvType != EnvironmentType.PRODUCTION)
                && (this.ThereIsOnlyOneUserInDatabase()) && (!string.IsNullOrEmpty(remoteUser))
                && (this._util.UserExist(this._util.ExtractDomain(remoteUser), this._util.ExtractUsername(remoteUser))))
            {
                return true;
            }

            return false;
        }

        private bool ThereIsOnlyOneUserInDatabase()
        {
            // True when ONE_USER_IN_DATABASE is 'true' and either EngineRunningInCloud is not
            // 'true' or IsTrialEnvironment is 'true'. Example: true, true, false for those three
            // settings gives false.
            var onlyOneUserInDatabase = ("true".Equals(this.ReadAppSettings("ONE_USER_IN_DATABASE"), StringComparison.InvariantCultureIgnoreCase));
            var isCloud = !("true".Equals(this.ReadAppSettings("EngineRunningInCloud"), StringComparison.InvariantCultureIgnoreCase));
            var isTrialEnvironment = ("true".Equals(this.ReadAppSettings("IsTrialEnvironment"), StringComparison.InvariantCultureIgnoreCase));

            if ((isCloud || isTrialEnvironment) && onlyOneUserInDatabase)
            {
                return true;
            }

            return false;
        }

        private bool IsByPassLoginConfigured()
        {
            // True only for a ByPassLogin setting equal to 'true' in any case.
            var byPassLogin = this.ReadAppSettings("ByPassLogin");
            if ((byPassLogin != null) && byPassLogin.ToUpper().Equals("TRUE"))
            {
                return true;
            }

            return false;
        }

        private string CalculateCurrentDomainAndUsername(HttpContext httpContext)
        {
            // Fallback identity: the REMOTE_USER setting when a remote user is configured and
            // OAuth2 is not active, kept only if UserAuthenticate succeeds for it; or the SP-USER
            // header for the Windows, federated, IntegratedWindowsAuthentication and
            // IntegratedOraclePortal types when that user exists. Both paths run UserAuthenticate
            // to create the session.
            var calculatedDomainAndUsername = string.Empty;

            var authenticationType = this.GetCurrentAuthenticationType();
            if (this.IsRemoteUserConfigured() && (this.GetCurrentAuthenticationType() != EAuthenticationType.OAuth2))
            {
                calculatedDomainAndUsername = this.ReadAppSettings("REMOTE_USER");
                var credentialsFromUser = new CredentialsFromUser();
                credentialsFromUser.Domain = this.ExtractDomain(calculatedDomainAndUsername);
                credentialsFromUser.UserName = this.ExtractUsername(calculatedDomainAndUsername);
                credentialsFromUser.Password = string.Empty;
                credentialsFromUser.LoginOption = LoginOptions.AlwaysAsk;

                var authenticationInfo = this.UserAuthenticate(credentialsFromUser, httpContext);
                if ((authenticationInfo == null) || (!authenticationInfo.IsAuthenticate))
                {
                    calculatedDomainAndUsername = string.Empty;
                }
            }
            else if (!string.IsNullOrEmpty(httpContext.Request.Headers["SP-USER"]))
            {
                if ((authenticationType == EAuthenticationType.Windows) ||
                    (authenticationType == EAuthenticationType.FederateAuthentication) ||
                    (authenticationType == EAuthenticationType.IntegratedWindowsAuthentication) ||
                    (authenticationType == EAuthenticationType.IntegratedOraclePortal))
                {
                    var calculatedDomain = this._util.ExtractDomain(httpContext.Request.Headers["SP-USER"]);
                    var calculatedUserName = this._util.ExtractUsername(httpContext.Request.Headers["SP-USER"]);
                    bool existUserInPrirenor = this._util.UserExist(calculatedDomain, calculatedUserName);
                    if (existUserInPrirenor)
                    {
                        calculatedDomainAndUsername = httpContext.Request.Headers["SP-USER"];
                        var credentialsFromUser = new CredentialsFromUser();
                        credentialsFromUser.Domain = this.ExtractDomain(calculatedDomainAndUsername);
                        credentialsFromUser.UserName = this.ExtractUsername(calculatedDomainAndUsername);
                        credentialsFromUser.Password = string.Empty;
                        credentialsFromUser.LoginOption = LoginOptions.AlwaysAsk;
                        this.UserAuthenticate(credentialsFromUser, httpContext);
                    }
                }
            }

            return calculatedDomainAndUsername;
        }

        private OAuth2ServerApp UpdateOrCreateIfNotExistOAuth2Application(string domain, IOAuth2Properties properties)
        {
            // One internal SSO application per domain, found by its derived name. An existing one
            // is refreshed from the flow properties, rotating keys and removing tokens when the
            // stored id or secret differ from the decrypted configured values; a missing one is
            // created with the decrypted credentials and then read back by name.
            OAuth2ServerApp application = this._oauth2AuthorizationServer.GetApplicationByName(OAuth2Constants.SSO_AUTHENTICATION_APPLICATION_NAME(domain));
            if (application.Id.HasValue)
            {
                if (application.ClientSecret == null)
                {
                    application.ClientSecret = properties.ClientSecret;
                }

                if (this.requireApplicationUpdateKeys(application, properties))
                {
                    application = this._oauth2AuthorizationServer.RefreshClientSecretKeysAndRemoveTokens(application.Id.Value, application.ClientId, application.ClientSecret, this._utilOAuth2Builder.DecryptValue(properties.ClientId), this._utilOAuth2Builder.DecryptValue(properties.ClientSecret));
                }

                application.Name              = OAuth2Constants.SSO_AUTHENTICATION_APPLICATION_NAME(domain);
                application.Description       = "Internal SSO OAuth2 Client Application";
                application.RedirectUri       = properties.RedirectUri;
                application.RedirectUriStrategy = CallbackUriStrategy.WebApplication.Key;
                application.DefaultUserDomain = "";
                application.DefaultUserName   = "";
                application.UsernameCreator   = "domain\\admon";
                application.AllowedScope = this._oauth2Tools.ParseScopes(this.GetScope(properties));
                application.AccessTokenLifetimeInMinutes = 0;
                application.AuthorizationGrantType = AuthorizationGrantType.AUTHORIZATION_CODE_GRANT;
                application.Website = "www.vendor.example";
                application = this._oauth2AuthorizationServer.UpdateApplication(application).Application;
            }
            else
            {
                // Prepare application request
                ApplicationParameters oAuth2ServerApp = new ApplicationParameters();
                oAuth2ServerApp.Name = OAuth2Constants.SSO_AUTHENTICATION_APPLICATION_NAME(domain);
                oAuth2ServerApp.Description = "Internal SSO OAuth2 Client Application";
                oAuth2ServerApp.ClientId = this._utilOAuth2Builder.DecryptValue(properties.ClientId);
                oAuth2ServerApp.ClientSecret = this._utilOAuth2Builder.DecryptValue(properties.ClientSecret);
                oAuth2ServerApp.Redirect_Uri = properties.RedirectUri;
                oAuth2ServerApp.Redirect_Uri_Strategy = CallbackUriStrategy.WebApplication.Key;
                oAuth2ServerApp.Default_UserDomain = "";
                oAuth2ServerApp.Default_UserName = "";
                oAuth2ServerApp.Username_Creator = "domain\\admon";
                oAuth2ServerApp.Allowed_Scope = this.GetScope(properties);
                oAuth2ServerApp.AccessTokenLifetimeInMinutes = 0;
                oAuth2ServerApp.Authorization_Grant_Type = AuthorizationGrantType.AUTHORIZATION_CODE_GRANT;
                oAuth2ServerApp.Website = "www.vendor.example";

                // create application
                this._oauth2AuthorizationServer.CreateApplication(oAuth2ServerApp, HttpContext.Current);
                application = this._oauth2AuthorizationServer.GetApplicationByName(OAuth2Constants.SSO_AUTHENTICATION_APPLICATION_NAME(domain));
            }

            return application;
        }

        private bool requireApplicationUpdateKeys(OAuth2ServerApp application, IOAuth2Properties properties)
        {
            bool require = false;
            // True when either stored value is null or differs from the decrypted configured
            // value.
            if (application.ClientId == null || application.ClientSecret == null ||
                                !application.ClientId.Equals(this._utilOAuth2Builder.DecryptValue(properties.ClientId)) ||
                                !application.ClientSecret.Equals(this._utilOAuth2Builder.DecryptValue(properties.ClientSecret)))
            {
                require = true;
            }

            return require;
        }

        private string GetScope(IOAuth2Properties properties)
        {
            // Always the login scope; Azure AD and local OAuth2 with OpenID Connect add openid,
            // while ADFS4 uses openid alone.
            string scope = OAuth2ScopeParser.Names.LOGIN;
            if (properties.getAuthenticatorSubType == EAuthenticationSubType.ADAzureOAuth2)
            {
                scope = scope + " " + OAuth2ScopeParser.Names.OPENID;
            }
            else if (properties.getAuthenticatorSubType == EAuthenticationSubType.PrirenorOAuth2 && ((PrirenorOAuth2Properties)properties).UseOpenIdConnect)
            {
                scope = scope + " " + OAuth2ScopeParser.Names.OPENID;
            }
            else if (properties.getAuthenticatorSubType == EAuthenticationSubType.ADFS4)
            {
                scope = OAuth2ScopeParser.Names.OPENID;
            }
            return scope;
        }

        private string GetUrlBaseForAccessTokenCallback(string rawState, HttpContext httpContext)
        {
            // The base already ends in '&' after a query, so the caller appends 'syncToken=...'.
            // Bridge requests go to loginexternal.html with the original state; others go to the
            // application root with type oauth2AsClient.
            if (this._oauth2Tools.IsAnBridgeRequest(rawState))
            {
                string originalState = this._oauth2Tools.ExtractOriginalState(rawState);
                return AuthenticationTools.GetFullApplicationUrl(httpContext) + "/loginexternal.html?type=oauth2AsBridge&oAuth2InternalState=" + originalState + "&";
            }

            return AuthenticationTools.GetFullApplicationUrl(httpContext) + "/?type=oauth2AsClient&";
        }

        private bool IsAdministrator(CUser user)
        {
            // True when any of the user's positions has the fixed identifier, compared ignoring
            // case.
            return this.UserManager.getPositions(user.Id).Cast<PrireNor.Organization.CPosition>().Any(position => position.SGuid.Equals("8BE62AC1-32F1-4E9A-94A7-9541B742DB98", StringComparison.InvariantCultureIgnoreCase));
        }

        private bool IsEnabled(PrireNor.Organization.CUser user)
        {
            return user.Enabled;
        }

        private void PopulateLogoutResponseFromException(HttpContext httpContext, LogOutResponse response, Exception ex, string domain)
        {
            // SAML2 errors supply the error response and use the application URL, and a numeric
            // error name becomes the code. Other errors become logout_error with status 500 and
            // redirect to the referrer's application when there is a referrer.
            var formattedErrorResponse = new AuthErrorResponse();
            var authErrorUrl = string.Empty;

            var errorCode = (int)BaseApplicationException.ENumberError.ERROR_NOT_AUTHENTICATED;
            if (ex is Saml2Exception)
            {
                formattedErrorResponse = (ex as Saml2Exception).GetAuthErrorResponse();
                authErrorUrl = AuthenticationTools.GetFullApplicationUrl(httpContext);
                // A non-numeric name leaves errorCode at 0 after TryParse, which falls to the
                // domain rule in HideDetailedAuthenticationMessage.
                int.TryParse(formattedErrorResponse.Name, out errorCode);
            }
            else
            {
                formattedErrorResponse.Name = "logout_error";
                formattedErrorResponse.ErrorDescription = ex.Message;
                formattedErrorResponse.HttpStatusCode = HttpStatusCode.InternalServerError;
                formattedErrorResponse.State = "logout";

                if (httpContext.Request.UrlReferrer != null)
                {
                    authErrorUrl = AuthenticationTools.GetFullApplicationUrl(httpContext.Request.UrlReferrer);
                }
                else
                {
                    authErrorUrl = AuthenticationTools.GetFullApplicationUrl(httpContext);
                }
            }

            if (this.HideDetailedAuthenticationMessage(errorCode, domain))
            {
                formattedErrorResponse.ErrorDescription = "Authentication Failed";
            }

            response.Logout = false;
            // Logout is reported as failed and the client is sent to the generated error URL.
            response.ErrorUrl = AuthenticationTools.GenerateAuthenticationUriError(formattedErrorResponse, httpContext, authErrorUrl);
        }

        private void ValidateUniqueUser(CUser user)
        {
            // Recomputes this user's single-user flag when it is absent or still true, and drops
            // the cached UAUTH UserCount; once false, the flag stays cached and is not recomputed
            // here.
            var cacheResult = PrireNor.Cache.CCacheManager.GlobalCache.GetData("ONLY_ONE_USER", user.UserGuid.ToString());
            if (cacheResult == null || (bool)cacheResult)
            {
                PrireNor.Cache.CCacheManager.GlobalCache.Remove("ONLY_ONE_USER", user.UserGuid.ToString());
                PrireNor.Cache.CCacheManager.GlobalCache.Remove("UAUTH", "UserCount");
                var onlyOneUserInDb = this.UserManager.ExistsOnlyOneUser();
                PrireNor.Cache.CCacheManager.GlobalCache.Add("ONLY_ONE_USER", user.UserGuid.ToString(), onlyOneUserInDb);
            }
        }

        private bool IsAdmonUserAndIsProductionEnvironment(CredentialsFromUser parameters)
        {
            // Only in production outside single-user mode. Example: domain 'DOMAIN' with user
            // 'Admon' matches, since both comparisons ignore case.
            if (this._businessEnvironmentService.GetCurrentEnvironment().EnvType == EnvironmentType.PRODUCTION
                    && !this.ThereIsOnlyOneUserInDatabase())
            {
                var domain = string.IsNullOrEmpty(this._util.ExtractDomain(parameters.UserName)) ? parameters.Domain : this._util.ExtractDomain(parameters.UserName);
                var user = string.IsNullOrEmpty(this._util.ExtractUsername(parameters.UserName)) ? parameters.UserName : this._util.ExtractUsername(parameters.UserName);
                return ("domain".Equals(domain, StringComparison.OrdinalIgnoreCase) && "admon".Equals(user, StringComparison.OrdinalIgnoreCase));
            }

            return false;
        }

        private bool GetConcurrentSession(PrirenorOptions prirenorOptions)
        {
            // False unless the active type is the local one.
            if (this.GetCurrentAuthenticationType() != EAuthenticationType.PrireNor)
            {
                return false;
            }

            return (prirenorOptions.ConcurrentSession);
        }

        private bool ValidXSRFToken(HttpContext httpContext, IAuthenticator authenticator)
        {
            // Skipped entirely when the defense is off. Some paths are exempt; otherwise the token
            // from the X-BZXSRF-TOKEN header or the xsrf parameter must equal the session method's
            // token. Without a token, an authenticated Windows identity using Negotiate or NTLM is
            // accepted.
            if (this.IsEnableXSRFDefense())
            {
                // Both paths get a trailing slash so the prefix tests line up. Example:
                // ApplicationPath '/app' becomes '/app/', and path '/app/App/x.aspx/' starts with
                // '/app/App/', ignoring case, so it is exempt.
                var applicationPath = httpContext.Request.ApplicationPath;
                if (!applicationPath.EndsWith("/"))
                {
                    applicationPath = applicationPath + "/";
                }

                var path = httpContext.Request.Path;
                if (!path.EndsWith("/"))
                {
                    path = path + "/";
                }

                // The last alternative is a single && chain: the application root itself is exempt
                // only under WS-Federation.
                if (this._oauth2Tools.IsOAuth2Request(httpContext) ||
                    path.StartsWith(applicationPath + "App/", StringComparison.InvariantCultureIgnoreCase) ||
                    path.StartsWith(applicationPath + "BusinessPoliciesLoader.aspx", StringComparison.InvariantCultureIgnoreCase) ||
                    path.StartsWith(applicationPath + "api/authentication/bizagiconfig", StringComparison.InvariantCultureIgnoreCase) ||
                    path.StartsWith(applicationPath + "rest/users/currentuserguid", StringComparison.InvariantCultureIgnoreCase) ||
                    path.StartsWith(applicationPath + "index.html", StringComparison.InvariantCultureIgnoreCase) ||
                    path.StartsWith(applicationPath + "jquery/", StringComparison.InvariantCultureIgnoreCase) ||
                    path.StartsWith(applicationPath + "workportal/", StringComparison.InvariantCultureIgnoreCase) ||
                    path.StartsWith(applicationPath + "bg-images/", StringComparison.InvariantCultureIgnoreCase) ||
                    path.StartsWith(applicationPath + "oauth2/", StringComparison.InvariantCultureIgnoreCase) ||
                    path.StartsWith(applicationPath + "saml2/", StringComparison.InvariantCultureIgnoreCase) ||
                    path.StartsWith(applicationPath + "api/authentication/IsAuthenticatedWithPrincipalInjection", StringComparison.InvariantCultureIgnoreCase) ||
                    // WS-Federation redirects to the application root without an XSRF token
                    path.Equals(applicationPath, StringComparison.InvariantCultureIgnoreCase) && this.GetCurrentAuthenticationType() == EAuthenticationType.FederateAuthentication && this.GetCurrentAuthenticationSubType() == EAuthenticationSubType.WSFederation
                )
                {
                    return true;
                }

                // The header takes precedence over the xsrf request parameter.
                var xsrfTokenValue = httpContext.Request.Headers["X-BZXSRF-TOKEN"] ?? httpContext.Request.Params["xsrf"];
                if (!string.IsNullOrEmpty(xsrfTokenValue))
                {
                    // In Multiple mode the token must match the authenticator the request
                    // currently uses; when there is none the check fails.
                    if (this.GetCurrentAuthenticator().AuthenticationType == EAuthenticationType.Multiple)
                    {
                        var multipleAuthenticator = this.GetCurrentAuthenticator() as MultipleAuthenticator;
                        var currentAuthenticator = multipleAuthenticator.GetCurrenteUsedAuthenticator(httpContext);
                        return currentAuthenticator != null && xsrfTokenValue != null && xsrfTokenValue.Equals(currentAuthenticator.SessionValidationMethod.GetXSRFToken(httpContext, currentAuthenticator.FormsAuthenticationCookieName));
                    }
                    else
                    {
                        return xsrfTokenValue != null && xsrfTokenValue.Equals(authenticator.SessionValidationMethod.GetXSRFToken(httpContext, authenticator.FormsAuthenticationCookieName));
                    }
                }

                // The Windows identity fallback applies only when a Windows authenticator is
                // active, directly or inside Multiple.
                if (this.IsWindowsAuthContext(authenticator) && httpContext.User != null && httpContext.User.Identity.IsAuthenticated && this.IsValidWindowsAuthType(httpContext.User.Identity.AuthenticationType))
                {
                    return true;
                }

                return false;
            }

            return true;
        }

        private bool IsEnableXSRFDefense()
        {
            // Enabled unless DisableXSRFDefense is 'true' in any case; a missing setting keeps it
            // enabled.
            return !"true".Equals(this.ReadAppSettings("DisableXSRFDefense"), StringComparison.InvariantCultureIgnoreCase);
        }

        private bool IsValidWindowsAuthType(string authType)
        {
            // Negotiate and NTLM are accepted, ignoring case.
            return authType.Equals("Negotiate", StringComparison.InvariantCultureIgnoreCase) || authType.Equals("NTLM", StringComparison.InvariantCultureIgnoreCase);
        }

        private bool IsWindowsAuthContext(IAuthenticator authenticator)
        {
            // Multiple counts as a Windows context when any of its authenticators is of the
            // Windows type.
            if (authenticator.AuthenticationType == EAuthenticationType.Windows)
            {
                return true;
            }
            else if (authenticator.AuthenticationType == EAuthenticationType.Multiple)
            {
                return ((MultipleAuthenticator)authenticator).Authenticators.Any(auth => auth.Value.AuthenticationType == EAuthenticationType.Windows);
            }

            return false;
        }

        private bool TryGetAuthenticatorFromMultiple<T>(string domain, out T auth) where T : IAuthenticator
        {
            // Keys are lower-case domains and a null domain becomes an empty key; 'Corp' looks up
            // 'corp'. A found authenticator of a type other than T fails the cast and returns
            // false, which is how callers asking for the local authenticator skip federated or
            // LDAP domains.
            if (this.GetCurrentAuthenticationType() == EAuthenticationType.Multiple)
            {
                IAuthenticator authenticator;
                if ((this.GetCurrentAuthenticator() as MultipleAuthenticator).Authenticators.TryGetValue(domain?.ToLower() ?? "", out authenticator))
                {
                    try
                    {
                        auth = (T)authenticator;
                    }
                    catch { auth = default(T); }
                    return !LanguageExt.Prelude.isDefault(auth);
                }
            }

            auth = default(T);
            return false;
        }

        /// <summary>
        /// Method that validates whether sync process is enable
        /// </summary>
        private bool IsLdapSyncEnabled()
        {
            // False when no LDAP configuration exists.
            LdapEnvironment ldapConfiguration = this._optionsManager.LdapConfiguration;
            if (ldapConfiguration == null)
            {
                return false;
            }

            return ldapConfiguration.Enabled;
        }

        /// <summary>
        /// Generate OAuth2 Code in response when exist a SSO cookie when read user cookies
        /// </summary>
        private bool GenerateOAuth2CodeFromReadUserCookies(string internalState, Dictionary<string, string> dic, string domainAndUserNameSSO, HttpContext httpContext)
        {
            // Generate OAuth2 Authorization Code
            var domain = this._util.ExtractDomain(domainAndUserNameSSO);
            // Issues an authorization code for the SSO user under the given internal state. On
            // success the SSO cookie is created if absent, and the map receives status, the
            // authenticated flag, the cookie SSO option, code, callback URI and strategy, state
            // and internal state, overwriting earlier values. On error nothing changes and false
            // is returned.
            var userName = this._util.ExtractUsername(domainAndUserNameSSO);
            var response = this._oauth2AuthorizationServer.GenerateAuthorizationCode(internalState, domain, userName, null);

            if (!response.HasError)
            {
                // create the SSO cookie if this doesn't exist
                if (!this._cookieSSOService.SSOCookieExist(httpContext))
                    this._cookieSSOService.CreateSSOCookie(domain, userName, httpContext);

                // include the code in the response, to use this in the callback method
                if (dic.ContainsKey("status"))
                {
                    dic["status"] = "SUCCESS";
                }
                else
                {
                    dic.Add("status", "SUCCESS");
                }

                if (dic.ContainsKey("isAuthenticaded"))
                {
                    dic["isAuthenticaded"] = "true";
                }
                else
                {
                    dic.Add("isAuthenticaded", "true");
                }

                if (dic.ContainsKey("loginOption"))
                {
                    dic["loginOption"] = LoginOptions.CookieSSOAuthentication;
                }
                else
                {
                    dic.Add("loginOption", LoginOptions.CookieSSOAuthentication);
                }

                if (dic.ContainsKey("code"))
                {
                    dic["code"] = response.Code;
                }
                else
                {
                    dic.Add("code", response.Code);
                }

                if (dic.ContainsKey("callbackUri"))
                {
                    dic["callbackUri"] = response.RedirectUri;
                }
                else
                {
                    dic.Add("callbackUri", response.RedirectUri);
                }

                if (dic.ContainsKey("callbackUriStrategy"))
                {
                    dic["callbackUriStrategy"] = response.CallbackUriStrategy;
                }
                else
                {
                    dic.Add("callbackUriStrategy", response.CallbackUriStrategy);
                }

                if (dic.ContainsKey("state"))
                {
                    dic["state"] = response.State;
                }
                else
                {
                    dic.Add("state", response.State);
                }


                if (dic.ContainsKey("internalState"))
                {
                    dic["internalState"] = internalState;
                }
                else
                {
                    dic.Add("internalState", internalState);
                }

                return true;
            }
            return false;
        }

        private bool HasFedRAMPExecutionEnvironment()
        {
            // Compares ExecutionEnvironmentType, ignoring case, with the description of the
            // CloudFedramp value; a missing setting gives an empty string and no match.
            return this._SettingsValueService.GetValidValue<string>("ExecutionEnvironmentType", string.Empty).Equals(EExecutionEnvironmentSetting.CloudFedramp.GetDescription(), StringComparison.OrdinalIgnoreCase);
        }

        private bool HasFederateSAMLAuthenticationActive()
        {
            // Reads the configured subtype directly, without the single-user override.
            return this.GetOptions().ActiveSubtype == EAuthenticationSubType.Saml2;
        }

        private bool HasAtLeastOneFederateSAMLAuthenticatorInMultipleAuthenticationActive()
        {
            if (this.GetOptions().Active == EAuthenticationType.Multiple)
            {
                // Enum.Parse ignores case here; a subtype text that names no value makes it throw.
                return this.GetOptions().MultipleMethods.Exists(x => (EAuthenticationSubType)Enum.Parse(typeof(EAuthenticationSubType), x.Subtype, true) == EAuthenticationSubType.Saml2);
            }

            return false;
        }
        #endregion Helpers
    }
}
