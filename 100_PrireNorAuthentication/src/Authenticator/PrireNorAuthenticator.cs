/*
 * Authenticates users against credentials kept in the relational metadata store, and also handles
 * logoff, password change, secret-answer checks, account-unlock requests and the second step of
 * multi-factor login. authenticate resolves the user and tries the quick-login and development
 * admin shortcuts first. It then compares the password and runs the lock, expiry, login-history
 * and concurrent-session checks, each of which throws a typed exception carrying errorMessage. On
 * success it either opens a session at once or sets an MFA cookie, and AuthenticateWithMFA reads
 * that cookie to finish the login. Stored credential state is always read through
 * LoadAuthenticationInfo and written through PersistAuthenticationInfo, which encrypts it. Session
 * counts are kept in the cache control under the user GUID, raised on each login and cleared on
 * logoff.
 */
using PrireNor.Authentication;
using PrireNor.Authentication.Authenticator;
using PrireNor.Authentication.Authenticator.MFA.Utils;
using PrireNor.Authentication.Cache;
using PrireNor.Authentication.Extensions;
using PrireNor.Authentication.Model;
using PrireNor.Authentication.Options;
using PrireNor.Authentication.PasswordPolicy;
using PrireNor.Authentication.Service;
using PrireNor.Authentication.SessionValidationMethod;
using PrireNor.Authentication.Util;
using PrireNor.Commons;
using PrireNor.Defs;
using PrireNor.Defs.Authentication;
using PrireNor.Defs.BAEnvironment;
using PrireNor.Log;
using PrireNor.Organization;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.AuthLog;
using Prirenor.MD.Services.Forms;
using Prirenor.Settings;
using Prirenor.Trace.Audit.Logs.Model.Enums;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Web;
using Prirenor.MD.Services.Metadata;
using Prirenor.MD.Services.Authentication;
using EventSubType = Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType;

namespace PrireNor.Authentication.Authenticator
{
    /// <summary>
    /// Registered as a singleton, so every request shares this one instance; per-request data must
    /// travel through method parameters and the HttpContext, never through fields.
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.Singleton)]
    public class PrireNorAuthenticator : BaseAuthenticator<PrirenorOptions>, IAuthenticator
    {
		#region Private Constants
		/// <summary>
		/// Column names of the DataRow returned by GetAuthenticationInfo; LoadAuthenticationInfo
		/// indexes the row by these exact strings, so they must match the store's columns.
		/// </summary>
		private const string ColumnName = "password";
        private const string SecretAnswer = "secretAnswer";
        private const string SecretQuestion = "secretQuestion";
        private const string Locked = "locked";
        private const string Expired = "expired";
        private const string LastLogonDate = "lastLogonDate";
        private const string LastChangePasswordDate = "lastChangePasswordDate";
        private const string FailedLoginAttempts = "failedLoginAttempts";
        #endregion

        #region Fields
        private readonly IMetadataRelationalFacade _relationalMetadata;
        private readonly IPasswordPolicyService _passwordPolicyService;
        private readonly IAuthenticatorSessionValidationMethodResolver _sessionValidationMethodFactory;
        private readonly ICacheAuthenticationControl _cacheControl;
        private readonly IAuthenticationUtilities _util;
        private readonly AuthLogService _loggerService;
        private readonly IAuthenticationLogger _authenticationLogger;
        private readonly IOptionsManager _optionsManager;
        private readonly IAuthenticationService _authService;
        private readonly IBusinessEnvironmentService _businessEnvironmentService;
        private readonly IMFAUtilities _mfaUtilities;
        /// <summary>
        /// Read through ActiveDomain and passed to the multiple-authenticator-domain check in
        /// authenticate; no code in this class assigns it.
        /// </summary>
        protected string _activeDomain;
        #endregion
		
		#region property

        /// <summary>
        /// This value is also the key handed to the resolver behind SessionValidationMethod, which
        /// picks the session handling used by login, logoff and request validation.
        /// </summary>
        public EAuthenticationType AuthenticationType => EAuthenticationType.PrireNor;
        public EAuthenticationSubType AuthenticationSubType => EAuthenticationSubType.Unknown;

        /// <summary>
        /// Resolved from container using transient scope
        /// Allows to manipulate the session according to the type of authenticator
        /// </summary>
        public ISessionValidationMethod SessionValidationMethod => _sessionValidationMethodFactory.GetInstance(AuthenticationType);

        /// <summary>
        /// Virtual, so a derived authenticator can return different options; every settings-based
        /// property and check in this class reads through it rather than through BaseSettings.
        /// </summary>
        public virtual PrirenorOptions PrirenorSettings => BaseSettings;

        public bool ShowDetailedAuthenticationErrorMessages => PrirenorSettings.ShowDetailedAuthenticationErrorMessages;

        public int SessionTimeoutInMinutes => PrirenorSettings.SessionTimeoutInMinutes;

        public bool IsFormsAuthenticationEnabled => PrirenorSettings.FormsAuthenticationEnabled;

        /// <summary>
        /// Yields null when forms authentication is disabled, and that null is what every session
        /// call in this class then receives as the cookie name.
        /// </summary>
        public string FormsAuthenticationCookieName => PrirenorSettings.FormsAuthenticationEnabled ? PrirenorSettings.FormsAuthenticationCookieName : null;

        public string FormsAuthenticationCookieDomain => (PrirenorSettings.FormsAuthenticationEnabled) ? PrirenorSettings.FormsAuthenticationCookieDomain : null;

        public string FormsAuthenticationRedirectLoginPage => (PrirenorSettings.FormsAuthenticationEnabled) ? PrirenorSettings.FormsAuthenticationRedirectLoginPage : null;

        public string ActiveDomain => _activeDomain;

        public CookieType CookieType => PrirenorSettings.CookieType;

        #endregion

        #region Constructor
        /// <summary>
        /// Besides storing the injected services, the constructor gives the base authenticator the
        /// options manager and a metadata object whose OptionsCachePrefix tags the cached options.
        /// </summary>
        public PrireNorAuthenticator(
                IOptionsManager optionsManager,
                IMetadataRelationalFacade relationalMetadata,
                IPasswordPolicyService passwordPolicyService,
                IAuthenticatorSessionValidationMethodResolver sessionValidationMethodFactory,
                ICacheAuthenticationControl cacheControl,
                IAuthenticationUtilities util,
                AuthLogService loggerService,
                IAuthenticationService authService,
                IBusinessEnvironmentService businessEnvironmentService,
                IMFAUtilities mfaUtilities
            ) : base(
                 optionsManager,
                 new BaseAuthenticatorMetadata { OptionsCachePrefix = "BIZAUTHOPT" }
            )

        {
            _optionsManager = optionsManager;
            _relationalMetadata = relationalMetadata;
            _passwordPolicyService = passwordPolicyService;
            _sessionValidationMethodFactory = sessionValidationMethodFactory;
            _cacheControl = cacheControl;
            _util = util;
            _loggerService = loggerService;
            // The trace logger is built here from the options manager rather than injected, and it
            // is bound to the Authentication trace category.
            _authenticationLogger = new AuthenticationLogger(optionsManager, Prirenor.Trace.PrireNorTraces.Authentication);
            _authService = authService;
            _businessEnvironmentService = businessEnvironmentService;
            _mfaUtilities = mfaUtilities;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Returns a response for a wrong password, for an MFA challenge or for a success, and
        /// signals every other refusal (user not found, disabled, locked, expired, concurrent
        /// session, wrong domain) by throwing. errorMessage is passed by ref into each exception.
        /// The password is compared only after the quick-login and admin shortcuts have declined.
        /// The lock and expiry checks run before that comparison, so a locked account is refused
        /// even when the right password is given.
        /// </summary>
        public AuthenticatorResponse authenticate(CredentialsFromUser parameters, HttpContext httpContext, ref string errorMessage)
        {
            _authenticationLogger.TraceInfo($"BEGIN: PrireNorAuthenticator->authenticate: {parameters.Domain}\\{parameters.UserName}, IP:{parameters.HostIp}");
            var response = new AuthenticatorResponse();
            Exception exception = null;
            CUser user = null;
            // A lookup failure is caught and held rather than thrown at once, so that the failed
            // attempt can still be written to the audit log below before the exception escapes.
            try
            {
                user = _util.GetUserForAuthentication(parameters.Domain, parameters.UserName);
            }
            catch (Exception e)
            {
                exception = e;
            }

            // The domain check comes before the null check and gets the user exactly as the lookup
            // returned it; when it fires, nothing is written to the audit log.
            if (_util.TheUserNotBelongToMultipleAuthenticatorDomain(user, ActiveDomain))
            {
                throw new TheUserNotBelongToMultipleAuthenticatorDomain(ActiveDomain, user.Domain, user.UserName, ref errorMessage);
            }

            // When no user was found, a UserNotFound failure is logged against the typed domain
            // and name. The exception caught during lookup is rethrown if there was one; otherwise
            // a UserNotFoundException is raised with the extracted user name.
            if (user == null)
            {
                this.AddToAuthenticationLog(new AuditLogInfo(parameters.Domain, parameters.UserName, parameters.HostIp, EventSubType.Authentication.OnFailedLoginFailedAttempt),
                    AuthenticationLogEventType.OnFailedLogin, AuthenticationLogEventSubType.UserNotFound);
                _authenticationLogger.TraceError($"PrireNorAuthenticator->UserNotFoundException: {parameters.Domain}\\{parameters.UserName}, IP:{parameters.HostIp}");
                
                // Rethrowing the captured exception keeps the caller seeing the lookup's own error
                // type rather than UserNotFoundException.
                if (exception != null)throw exception;
                throw new UserNotFoundException(parameters.Domain, _util.ExtractUsername(parameters.UserName), ref errorMessage);
            }
            
            // For an email login the domain is replaced by the stored one but the user name stays
            // the typed address. For any other login both are replaced by the stored values, so
            // later logs and the session use the canonical names.
            if (_util.IsEmailValidFormat(parameters.UserName)){
                parameters.Domain = user.Domain;
                response.Domain = user.Domain;
                response.UserName = parameters.UserName;
            }
            else
            {
                parameters.Domain = user.Domain;
                parameters.UserName = user.UserName;
                response.Domain = user.Domain;
                response.UserName = user.UserName;
            }
            
            // The enabled check runs before both shortcuts, so neither quick login nor the admin
            // path is reached for a disabled account.
            if (!user.Enabled)
            {
                this.AddToAuthenticationLog(new AuditLogInfo(user.Id, user.Domain, user.UserName, parameters.HostIp, EventSubType.Authentication.OnFailedLoginUserNotEnabled),
                    AuthenticationLogEventType.OnFailedLogin, AuthenticationLogEventSubType.UserNotEnabled);
                _authenticationLogger.TraceError($"PrireNorAuthenticator->UserNotEnabledException: {parameters.Domain}\\{_util.ExtractUsername(parameters.UserName)}, IP:{parameters.HostIp}");
                throw new UserNotEnabledException(parameters.Domain, _util.ExtractUsername(parameters.UserName), ref errorMessage);
            }
            
            // Quick login never checks the password and returns before authInfo is loaded, so lock
            // and expiry rules are not applied on this path.
            if (DoQuickLoginAuthentication(parameters, user, httpContext, ref errorMessage))
            {
                _authenticationLogger.TraceInfo($"PrireNorAuthenticator->QuickLoginAuthentication: {parameters.Domain}\\{_util.ExtractUsername(parameters.UserName)}, IP:{parameters.HostIp}");
                this.AddToAuthenticationLog(new AuditLogInfo(user.Id, user.Domain, user.UserName, parameters.HostIp, EventSubType.Authentication.Login),
                    AuthenticationLogEventType.OnLogin, AuthenticationLogEventSubType.None);
                response.Authenticate = true;
                _authenticationLogger.TraceInfo($"END: PrireNorAuthenticator->authenticate: {parameters.Domain}\\{_util.ExtractUsername(parameters.UserName)}, IP:{parameters.HostIp}");
                return response;
            }

            // Passing false skips the pending-request query, which the login checks do not need.
            CAuthenticationInfo authInfo = LoadAuthenticationInfo(user.Id, false);
            
            // This path is taken only for the development admin account that has no stored
            // password. It always returns, with either an MFA challenge or a completed login.
            if (IsAdmonUserAndNotPassword(parameters, user, httpContext, authInfo, ref errorMessage))
            {
                this.AddToAuthenticationLog(new AuditLogInfo(user.Id, user.Domain, user.UserName, parameters.HostIp, EventSubType.Authentication.Login),
                    AuthenticationLogEventType.OnLogin, AuthenticationLogEventSubType.None);
                if (PrirenorSettings.EnableMultiFactorAuthentication)
                {
                    _authenticationLogger.TraceInfo($"PrireNorAuthenticator->IsAdmonUserAndNotPassword with MFA enabled: {parameters.Domain}\\{parameters.UserName}, IP:{parameters.HostIp}");
                    // The session opened inside IsAdmonUserAndNotPassword is invalidated right
                    // after the login-option cookies are written, so under MFA the user holds no
                    // session until AuthenticateWithMFA succeeds.
                    _util.SetLoginOptionsCookies(parameters.Domain, parameters.UserName, parameters.Password, parameters.LoginOption,  httpContext);
                    SessionValidationMethod.InvalidateSession(SourceLogout.InternalLogic, httpContext, FormsAuthenticationCookieName);
                    CreateResponseWithMFA(parameters, httpContext, response, user);
                }
                else
                {
                    _authenticationLogger.TraceInfo($"PrireNorAuthenticator->IsAdmonUserAndNotPassword: {parameters.Domain}\\{parameters.UserName}, IP:{parameters.HostIp}");
                    CreareResponseWithoutMFA(parameters, response);
                }
                return response;
            }

            // If the stored password carries the CRYPT_2_PRIRENOR prefix, the typed password is
            // encoded the same way before comparing; otherwise the plain text is compared. For
            // example, a stored value with that prefix is compared with EncryptString(typed,
            // CRYPT_2_PRIRENOR), while a value without it is compared with the typed text itself.
            var oPasswordEncrypt = Encryption.GetEncryptionPrefix(authInfo.Password) == ECryptType.CRYPT_2_PRIRENOR
                ? Encryption.EncryptString(parameters.Password, ECryptType.CRYPT_2_PRIRENOR)
                : parameters.Password;
            
            // ValidateUserLocked may lift an expired lockout or reset the failure counter on
            // authInfo, and ValidateLoginAttempts below relies on that updated count.
            ValidateUserLocked(parameters.HostIp, user, authInfo, ref errorMessage);
            ValidateUserExpired(parameters.HostIp, user, authInfo, ref errorMessage);

            // A null or empty encoded value never matches, even when the stored password is empty
            // too.
            if (string.IsNullOrEmpty(oPasswordEncrypt) || authInfo.Password != oPasswordEncrypt)
            {
                // The store's counter is raised here, while authInfo.FailedLoginAttempts still
                // holds the value loaded earlier; that is why ValidateLoginAttempts adds one when
                // comparing.
                _relationalMetadata.AuthenticationServices.IncrementFailedLogin(user.Id);
                // This InvalidPassword entry is written with forceLog: true, unlike the
                // FailedAttempt entry below.
                this.AddToAuthenticationLog(new AuditLogInfo(user.Id, user.Domain, _util.ExtractUsername(user.UserName), parameters.HostIp, EventSubType.Authentication.OnFailedLoginFailedAttempt),
                    AuthenticationLogEventType.OnFailedLogin, AuthenticationLogEventSubType.InvalidPassword, forceLog: true);
                // This throws UserLockedAccountException once the limit is reached; in that case
                // the FailedAttempt entry below is not written.
                ValidateLoginAttempts(parameters.HostIp, user, authInfo, ref errorMessage);
                this.AddToAuthenticationLog(new AuditLogInfo(user.Id, user.Domain, _util.ExtractUsername(user.UserName), parameters.HostIp, EventSubType.Authentication.OnFailedLoginFailedAttempt),
                AuthenticationLogEventType.OnFailedLogin, AuthenticationLogEventSubType.FailedAttempt);
                // A wrong password is not an exception: the method returns normally with
                // Authenticate false and leaves the message to the caller.
                response.Authenticate = false;
                _authenticationLogger.TraceInfo($"PrireNorAuthenticator->Invalid password: {parameters.Domain}\\{_util.ExtractUsername(parameters.UserName)}, IP:{parameters.HostIp}");
            }
            else
            {
                // This check works on the authInfo loaded before the successful login is
                // registered, so it sees the previous LastLogonDate. It throws if the account has
                // been idle longer than the block time.
                ValidateLoginHistory(parameters.HostIp, user, authInfo, ref errorMessage);
                //Get the user status to maintain or reset the amount of login attempts user
                _relationalMetadata.AuthenticationServices.RegisterSuccessfulLogin(user.Id);
                // The expiry check runs after the login has been registered. An expired password
                // throws here after being marked expired, so the user must change it before
                // logging in.
                ValidateExpiration(parameters.HostIp, user, authInfo, ref errorMessage);
                ValidateConcurrentSession(user.Domain, user.UserName, ref errorMessage);
                this.AddToAuthenticationLog(new AuditLogInfo(user.Id, user.Domain, user.UserName, parameters.HostIp, EventSubType.Authentication.Login),
                    AuthenticationLogEventType.OnLogin, AuthenticationLogEventSubType.None);

                // With MFA the password step only sets the login-option cookies and the MFA
                // cookie. No session is created and the session counter is not raised until
                // AuthenticateWithMFA succeeds.
                if (PrirenorSettings.EnableMultiFactorAuthentication)
                {
                    _util.SetLoginOptionsCookies(parameters.Domain, parameters.UserName, parameters.Password, parameters.LoginOption, httpContext);
                    CreateResponseWithMFA(parameters, httpContext, response, user);
                }
                else
                {
                    // The session is opened first and then the per-user counter is raised by one,
                    // with the session timeout used as the cache expiry in minutes.
                    SessionValidationMethod.AuthenticateRequest(parameters, PrirenorSettings.SessionTimeoutInMinutes, PrirenorSettings.CookieType, httpContext, FormsAuthenticationCookieName);
                    IncrementCurrentSessionsCounterForUser(user.UserGuid, 1, PrirenorSettings.SessionTimeoutInMinutes);
                    CreareResponseWithoutMFA(parameters, response);
                }
            }
            
            _authenticationLogger.TraceInfo($"END: PrireNorAuthenticator->authenticate: {parameters.Domain}\\{_util.ExtractUsername(parameters.UserName)}, IP:{parameters.HostIp}");
            return response;
        }

        /// <summary>
        /// Second step of an MFA login. It validates the MFA cookie and reads the domain and user
        /// name from it, then checks the submitted code. On a correct code it repeats the
        /// post-password checks of authenticate and opens the session. A wrong code is counted like
        /// a wrong password, while cookie or code-service errors only set an error response,
        /// detailed or generic according to settings.
        /// </summary>
        public AuthenticatorResponse AuthenticateWithMFA(string code, string hostIp, HttpContext httpContext, ref string errorMessage)
        {
            var response = new AuthenticatorResponse();
            var mfaVerification = new MFA.Model.MFAVerification() { Code = code };
            _authenticationLogger.TraceInfo($"BEGIN: PrireNorAuthenticator->MFA validation: IP:{hostIp}");
            // Holds the culture returned by GetCurrentUICulture, and its Name is what both MFA
            // checks receive.
            CultureInfo englishCulture = _authService.GetCurrentUICulture(null, httpContext);
            // mfaVerification is passed by ref and comes back filled with the Username and Domain
            // stored in the cookie; every later step takes the user's identity from it.
            var validateCookie = _mfaUtilities.ValidateMFACookie(httpContext, ref mfaVerification, englishCulture.Name);
          
            if (validateCookie.Success)
            {
                var credential = new CredentialsFromUser()
                {
                    UserName = mfaVerification.Username,
                    Domain = mfaVerification.Domain,
                    HostIp = hostIp
                };
                // Restores the login option that the password step stored with
                // SetLoginOptionsCookies, so the session is opened with the same choice.
                credential.LoginOption = _util.GetLoginOptionCookieValue(httpContext);
                

                CUser user = _util.GetUserForAuthentication(mfaVerification.Domain, mfaVerification.Username);
                if (user == null)
                {
                    _authenticationLogger.TraceError($"PrireNorAuthenticator->UserNotFoundException: {credential.Domain}\\{credential.UserName}, IP:{hostIp}");
                    throw new UserNotFoundException(credential.Domain, credential.UserName, ref errorMessage);
                }
                
                // authInfo is loaded before the code is checked so that the wrong-code branch can
                // apply the login-attempt limit.
                CAuthenticationInfo authInfo = LoadAuthenticationInfo(user.Id, false);
                
                var validateCodeResponse = _mfaUtilities.ValidateCodeForMFA(mfaVerification, englishCulture.Name);

                if (validateCodeResponse.Success)
                {
                    _authenticationLogger.TraceInfo($"END: PrireNorAuthenticator->MFA validation: {credential.Domain}\\{credential.UserName}, IP:{credential.HostIp}");
                    // The verification state is reset only after a correct code; errors and wrong
                    // codes leave it in place.
                    _mfaUtilities.ResetVerifications(mfaVerification, httpContext);
                    _authenticationLogger.TraceInfo($"BEGIN: PrireNorAuthenticator->authenticate: {credential.Domain}\\{credential.UserName}, IP:{credential.HostIp}");

                    response.Domain = user.Domain;
                    response.UserName = user.UserName;

                    // The enabled flag is checked again because the account may have been disabled
                    // between the two steps.
                    if (!user.Enabled)
                    {
                        _authenticationLogger.TraceError($"PrireNorAuthenticator->UserNotEnabledException: {credential.Domain}\\{credential.UserName}, IP:{credential.HostIp}");
                        throw new UserNotEnabledException(credential.Domain, credential.UserName, ref errorMessage);
                    }

                    // These are the same checks, in the same order, as the successful-password
                    // branch of authenticate, and they can throw the same exceptions.
                    ValidateUserLocked(credential.HostIp, user, authInfo, ref errorMessage);
                    ValidateUserExpired(credential.HostIp, user, authInfo, ref errorMessage);
                    ValidateLoginHistory(credential.HostIp, user, authInfo, ref errorMessage);
                    _relationalMetadata.AuthenticationServices.RegisterSuccessfulLogin(user.Id);
                    ValidateExpiration(credential.HostIp, user, authInfo, ref errorMessage);
                    ValidateConcurrentSession(user.Domain, user.UserName, ref errorMessage);
                    // Uses this class's own log overload, so this entry is written only when
                    // LogAuthenticationEvents is on.
                    AddToAuthenticationLog(user.Id, user.Domain, user.UserName, credential.HostIp, AuthenticationLogEventType.OnLogin, AuthenticationLogEventSubType.None, forceLog: false);
                    SessionValidationMethod.AuthenticateRequest(credential, PrirenorSettings.SessionTimeoutInMinutes, PrirenorSettings.CookieType, httpContext, FormsAuthenticationCookieName);
                    IncrementCurrentSessionsCounterForUser(user.UserGuid, 1, PrirenorSettings.SessionTimeoutInMinutes);
                    response.Authenticate = true;
                    response.CredentialsSuccess = true;
                    // Clearing IsMultiFactorAuthenticationEnabled tells the caller that no further
                    // step is pending.
                    response.IsMultiFactorAuthenticationEnabled = false;

                    _authenticationLogger.TraceInfo($"END: PrireNorAuthenticator->authenticate: {credential.Domain}\\{credential.UserName}, IP:{credential.HostIp}");
                }
                else if (validateCodeResponse.HasError)
                {
                    SetErrorResponseMFA(response, validateCodeResponse.ErrorMessage, "Error validating if the code can be sent");
                }
                else
                {
                    // A wrong code counts exactly as a wrong password: the counter rises and the
                    // account may be locked by ValidateLoginAttempts.
                    _relationalMetadata.AuthenticationServices.IncrementFailedLogin(user.Id);
                    AddToAuthenticationLog(user.Id, user.Domain, user.UserName, credential.HostIp, AuthenticationLogEventType.OnFailedLogin, AuthenticationLogEventSubType.InvalidPassword, true);
                    ValidateLoginAttempts(credential.HostIp, user, authInfo, ref errorMessage);
                    AddToAuthenticationLog(user.Id, user.Domain, user.UserName, credential.HostIp, AuthenticationLogEventType.OnFailedLogin, AuthenticationLogEventSubType.FailedAttempt, forceLog: false);
                    response.Authenticate = false;
                    _authenticationLogger.TraceInfo($"PrireNorAuthenticator->Invalid Verification Code: {credential.Domain}\\{credential.UserName}, IP:{credential.HostIp}");
                }
            }
            else
            {
                // An invalid cookie ends the call before any user lookup, so nothing is logged or
                // counted against an account.
                SetErrorResponseMFA(response, validateCookie.Error, "Error validating the cookie");
            }
            return response;
        }

        /// <summary>
        /// Resolves the user from the given domain and name, or failing that from the principal
        /// behind the session identity. For a known user it drops the cached user, clears the
        /// session counter and writes a logoff entry. The session is invalidated in every case, and
        /// Logout is always true.
        /// </summary>
        public LogOutResponse logOff(CredentialsFromUser parameters, string sourceLogout, HttpContext httpContext)
        {
            _authenticationLogger.TraceInfo("BEGIN: PrireNorAuthenticator->logOff: " + parameters.Domain + @"\" + parameters.UserName + ", IP:" + parameters.HostIp);

            CUser user;
            // The Try form reports a missing user through a null out value instead of throwing, so
            // logoff goes on even for unknown names.
            _util.TryGetUserForAuthentication(parameters.Domain, parameters.UserName, out user);

            if (user == null)
            {
                // Fallback for when the parameters do not name a known user: the domain and name
                // are taken from the principal tied to the session identity.
                var principal = this.SessionValidationMethod.GetPrincipalByUserIdentity(parameters.UserIdentity, this.FormsAuthenticationCookieName);
                string domainUsername = AuthenticationTools.GetDomainAndUsernameFromPrincipal(principal);
                _util.TryGetUserForAuthentication(_util.ExtractDomain(domainUsername), _util.ExtractUsername(domainUsername), out user);
            }

            if (user != null)
            {
                // Normalises the parameters to the stored names, so the closing trace shows
                // canonical values.
                parameters.Domain = user.Domain;
                parameters.UserName = user.UserName;
                // Removing the cached user by its Id string makes the next lookup reload it from
                // the store.
                _cacheControl.RemoveCUserByUserId(Convert.ToString(user.Id));
                // The counter entry is removed outright, not lowered by one, so every counted
                // session of this user is dropped together.
                this.ClearCurrentSessionsCounterForUser(user.UserGuid);
                this.AddToAuthenticationLog(new AuditLogInfo(user.Id, user.Domain, user.UserName, parameters.HostIp, EventSubType.Authentication.Logoff),
                    AuthenticationLogEventType.OnLogOff, AuthenticationLogEventSubType.None);
            }

            // Destroy user session
            this.SessionValidationMethod.InvalidateSession(sourceLogout, httpContext, this.FormsAuthenticationCookieName);
            
            var logOutResponse = new LogOutResponse
            {
                Logout = true
            };
            _authenticationLogger.TraceInfo("END: PrireNorAuthenticator->logOff: " + parameters.Domain + @"\" + parameters.UserName + ", IP:" + parameters.HostIp);
            return logOutResponse;
        }

        /// <summary>
        /// Passing null for the question and answer keeps the stored values, because the full
        /// overload only overwrites them when they are non-null.
        /// </summary>
        public bool changePassword(string domain, string username, string hostIp, string sOldPassword, string sNewPassword, ref string errorMessage)
        {
            return changePassword(domain, username, hostIp, sOldPassword, sNewPassword, null, null, ref errorMessage);
        }

        /// <summary>
        /// Checks run in this order: user exists, old password correct, policy rules, minimum age,
        /// history. Each failure logs and throws, and the first failure stops the change. Only
        /// after all pass is the new password persisted, added to history and audited, and the
        /// method then returns true.
        /// </summary>
        public bool changePassword(string domain, string username, string hostIp, string oldPassword, string newPassword, string secretQuestion, string secretAnswer, ref string errorMessage)
        {
            _authenticationLogger.TraceInfo($"BEGIN: PrireNorAuthenticator->change password: {domain}\\{username}, IP: {hostIp}");

            CUser user;

            _util.TryGetUserForAuthentication(domain, username, out user);

            if (user == null)
            {
                // A local string is handed to the exception, so the caller's errorMessage is not
                // set when the user is unknown.
                string sCondition = "";
                _authenticationLogger.TraceError(
                    $"PrireNorAuthenticator->UserNotFoundException: The user {domain}\\{username} does not exists in Prirenor, IP: {hostIp}");
                this.AddToAuthenticationLog(new AuditLogInfo(domain, username, hostIp, EventSubType.Authentication.PasswordReminder), AuthenticationLogEventType.OnPasswordReminder, AuthenticationLogEventSubType.UserNotFound);
                throw new UserNotFoundException(domain, username, ref sCondition);
            }

            domain = user.Domain;
            username = user.UserName;

            // Starts as Other; each failing policy check overwrites it so the exception and trace
            // name the rule that failed.
            var invalidPolicy = EInvalidPolicy.Other;
            // This public overload also loads any pending unlock request, so the object later
            // passed to PersistAuthenticationInfo includes it.
            CAuthenticationInfo authInfo = LoadAuthenticationInfo(user.Id);

            // IsPasswordCorrect looks the user up and loads the stored credentials again instead
            // of reusing authInfo.
            if (!IsPasswordCorrect(domain, username, oldPassword))
            {
                _authenticationLogger.TraceError(
                    $"PrireNorAuthenticator->UserInvalidCredentialException: Authentication Failed, {user.Domain}\\{user.UserName}, IP: {hostIp}");
                this.AddToAuthenticationLog(new AuditLogInfo(user.Id, user.Domain, user.UserName, hostIp,
                    EventSubType.Authentication.OnChangePasswordOldPasswordInvalid), AuthenticationLogEventType.OnFailedLogin, AuthenticationLogEventSubType.FailedAttempt);

                throw new UserInvalidCredentialException(user.Domain, user.UserName, ref errorMessage);
            }

            if (!IsPasswordValid(newPassword, ref invalidPolicy, user))
            {
                _authenticationLogger.TraceError(
                    $"PrireNorAuthenticator->InvalidPasswordPoliciesException: Invalid Password Policies: {InvalidPolicyMessage.Get(invalidPolicy)}, {user.Domain}\\{user.UserName}, IP: {hostIp}");
                this.AddToAuthenticationLog(new AuditLogInfo(user.Id, user.Domain, user.UserName, hostIp,
                    EventSubType.Authentication.OnChangePasswordInvalidPassword), AuthenticationLogEventType.OnFailedLogin, AuthenticationLogEventSubType.InvalidPolicy);

                throw new InvalidPasswordPoliciesException(user.Domain, user.UserName, invalidPolicy, ref errorMessage);
            }

            // The minimum-age rule applies only when MinimumPasswordAge is above zero and the
            // password is not already expired, so an expired password can always be changed at
            // once.
            if (PrirenorSettings.MinimumPasswordAge > 0 && !authInfo.Expired && !_passwordPolicyService.IsValidMinimumPasswordAge(authInfo, PrirenorSettings.MinimumPasswordAge, out invalidPolicy))
            {
                _authenticationLogger.TraceInfo(
                    $"PrireNorAuthenticator->InvalidPasswordPoliciesException: Invalid Password Policies: {InvalidPolicyMessage.Get(invalidPolicy)}, {user.Domain}\\{user.UserName}, IP: {hostIp}");
                this.AddToAuthenticationLog(new AuditLogInfo(user.Id, user.Domain, user.UserName, hostIp,
                    EventSubType.Authentication.OnChangePasswordInvalidPassword), AuthenticationLogEventType.OnFailedLogin, AuthenticationLogEventSubType.InvalidPolicy);

                throw new InvalidPasswordPoliciesException(user.Domain, user.UserName, invalidPolicy, ref errorMessage);
            }

            // A zero EnforcePasswordHistory turns the history check off entirely.
            if (PrirenorSettings.EnforcePasswordHistory != 0 && IsPasswordInHistory(newPassword, user, ref invalidPolicy))
            {
                _authenticationLogger.TraceError(
                    $"PrireNorAuthenticator->UserChangePasswordException: Invalid Password Policies: {InvalidPolicyMessage.Get(invalidPolicy)}, {user.Domain}\\{user.UserName}, IP: {hostIp}");
                this.AddToAuthenticationLog(new AuditLogInfo(user.Id, user.Domain, user.UserName, hostIp,
                    EventSubType.Authentication.OnChangePasswordInvalidPassword), AuthenticationLogEventType.OnFailedLogin, AuthenticationLogEventSubType.InvalidPolicy);
                throw new UserChangePasswordException(user.Domain, user.UserName, invalidPolicy, ref errorMessage);
            }

            // The plain new password goes onto authInfo, and PersistAuthenticationInfo encrypts
            // it. Clearing Expired matters because PersistAuthenticationInfo treats an
            // expired-to-valid change as a password change.
            authInfo.Password = newPassword;
            authInfo.Expired = false;
            authInfo.SecretQuestion = secretQuestion ?? authInfo.SecretQuestion;
            authInfo.SecretAnswer = secretAnswer ?? authInfo.SecretAnswer;

            PersistAuthenticationInfo(authInfo);
            // The plain new password and the EnforcePasswordHistory setting are passed to the
            // history store after the credentials are saved.
            _relationalMetadata.AuthenticationServices.AddPasswordToHistory(newPassword, username, user.Id, PrirenorSettings.EnforcePasswordHistory);
            this.AddToAuthenticationLog(new AuditLogInfo(user.Id, user.Domain, user.UserName, hostIp,
                EventSubType.Authentication.OnChangePassword), AuthenticationLogEventType.None, AuthenticationLogEventSubType.None);
            _authenticationLogger.TraceInfo($"END: PrireNorAuthenticator->change password: {domain}\\{username}, IP: {hostIp}");
            return true;
        }

        /// <summary>
        /// Pass-through to the injected log service with the same filter and paging objects.
        /// </summary>
        public List<AuthLogInfo> GetAuthLogQueryResult(AuthLogParameters authLogParameters, PaginationInfo paginationInfo)
        {
            return _loggerService.GetAuthLogQueryResult(authLogParameters, paginationInfo);
        }

        /// <summary>
        /// Writes one entry through the authentication logger from CLogManager when
        /// LogAuthenticationEvents is on or forceLog is set. The bitwise | on two bools gives the
        /// same result as ||, with both sides evaluated.
        /// </summary>
        public void AddToAuthenticationLog(int userId, string domain, string username, string hostIp, AuthenticationLogEventType authEventLogtype,
            AuthenticationLogEventSubType authEventLogSubtype, bool forceLog = false)
        {
            if (PrirenorSettings.LogAuthenticationEvents | forceLog)
            {
                var log = (CAuthenticationLog)CLogManager.getInstance().getLogger(LogType.AUTHENTICATION_LOG);
                log.IdUser = userId;
                log.Domain = domain;
                log.UserName = username;
                log.IpAddress = hostIp;
                log.IdAuthEventType = authEventLogtype;
                log.IdAuthEventSubType = authEventLogSubtype;
                // Nothing is stored until commit is called on the filled log object.
                log.commit();
            }
        }

        /// <summary>
        /// Delegates to the session method with the current timeout, cookie type, cookie name and
        /// forms-authentication flag.
        /// </summary>
        public SessionValidationMethodResponse ValidateRequest(HttpContext httpContext)
        {
            return SessionValidationMethod.ValidateRequest(PrirenorSettings.SessionTimeoutInMinutes, PrirenorSettings.CookieType, httpContext, FormsAuthenticationCookieName, IsFormsAuthenticationEnabled);
        }

        public string CurrentDomainAndUsername(HttpContext httpContext)
        {
            return SessionValidationMethod.CurrentDomainAndUsername(httpContext, FormsAuthenticationCookieName);
        }

        /// <summary>
        /// Convenience overload that records an empty host IP.
        /// </summary>
        public bool VerifySecretAnswer(string domain, string username, string sSecretAnswer)
        {
            return VerifySecretAnswer(domain, username, string.Empty, sSecretAnswer);
        }

        /// <summary>
        /// Applies the same prefix-based encoding rule as the password check, but to the secret
        /// answer. A success and a failure are logged as different reminder events, and an unknown
        /// user throws UserNotFoundException; only a matching answer returns true.
        /// </summary>
        public bool VerifySecretAnswer(string domain, string username, string hostIp, string secretAnswer)
        {
            bool bResult;
            _authenticationLogger.TraceInfo($"BEGIN: PrireNorAuthenticator->VerifySecretAnswer: {domain}\\{username}, IP: {hostIp}");
            CUser user;
            _util.TryGetUserForAuthentication(domain, username, out user);

            if (user == null)
            {
                string sCondition = "";
                _authenticationLogger.TraceError(
                    $"PrireNorAuthenticator->UserNotFoundException: Authentication Failed, {domain}\\{username}, IP: {hostIp}");
                this.AddToAuthenticationLog(new AuditLogInfo(domain, username, hostIp, EventSubType.Authentication.PasswordReminder),
                    AuthenticationLogEventType.OnPasswordReminder, AuthenticationLogEventSubType.UserNotFound);
                throw new UserNotFoundException(domain, username, ref sCondition);
            }

            var authInfo = LoadAuthenticationInfo(user.Id);
            // If the stored answer carries the CRYPT_2_PRIRENOR prefix, the given answer is
            // encoded the same way; otherwise the plain text is compared.
            var sEncryptAnswer = Encryption.GetEncryptionPrefix(authInfo.SecretAnswer) == ECryptType.CRYPT_2_PRIRENOR
                ? Encryption.EncryptString(secretAnswer, ECryptType.CRYPT_2_PRIRENOR)
                : secretAnswer;
            
            // Equals compares exactly, so case and surrounding spaces must match the stored
            // answer.
            if (authInfo.SecretAnswer.Equals(sEncryptAnswer))
            {
                this.AddToAuthenticationLog(new AuditLogInfo(user.Id, user.Domain, user.UserName, hostIp, EventSubType.Authentication.PasswordReminder),
                    AuthenticationLogEventType.OnPasswordReminder, AuthenticationLogEventSubType.None);

                bResult = true;

                _authenticationLogger.TraceInfo($"PrireNorAuthenticator->secretAnswerVerified: true, {domain}\\{username}, IP: {hostIp}");
            }
            else
            {
                this.AddToAuthenticationLog(new AuditLogInfo(user.Id, user.Domain, user.UserName, hostIp, EventSubType.Authentication.PasswordReminderFailed),
                    AuthenticationLogEventType.OnPasswordReminderFailed, AuthenticationLogEventSubType.None);
                _authenticationLogger.TraceInfo($"PrireNorAuthenticator->secretAnswerVerified: false, {domain}\\{username}, IP: {hostIp}");
                bResult = false;
            }
            _authenticationLogger.TraceInfo($"END: PrireNorAuthenticator->VerifySecretAnswer: {domain}\\{username}, IP: {hostIp}");
            return bResult;
        }
        /// <summary>
        /// Files an unlock request after checking the password first and then the enabled flag.
        /// UserNotFoundException is turned into UserInvalidCredentialException, so an unknown user
        /// and a wrong password look the same to the caller. The finally block clears the cached
        /// pending-request list whether or not a request was created.
        /// </summary>
        public void SendUnlockAccountRequest(string domain, string username, string password, string sObservation)
        {
            _authenticationLogger.TraceInfo($"BEGIN: PrireNorAuthenticator->SendUnlockAccountRequest: {domain}\\{username}");
            // Local only: it receives the text built by the exceptions thrown here and is never
            // returned.
            string errorMessage = "";
            try
            {
                CUser user = _util.GetUserForAuthentication(domain, username);
                if (!IsPasswordCorrect(domain, username, password))
                {
                    _authenticationLogger.TraceError($"PrireNorAuthenticator->UserInvalidCredentialException: Authentication Failed, {domain}\\{username}");
                    throw new UserInvalidCredentialException(user.Domain, user.UserName, ref errorMessage);
                }

                if (!user.Enabled)
                {
                    _authenticationLogger.TraceError($"UserNotEnabledException: The user {domain}\\{username} does not exist in Prirenor or is not enabled");
                    throw new UserNotEnabledException(domain, username, ref errorMessage);
                }

                // The request is stored only when the password was correct and the account is
                // enabled.
                _relationalMetadata.AuthenticationServices.CreateUserPendingRequest(user.Id, sObservation);
            }
            catch (UserNotFoundException)
            {
                _authenticationLogger.TraceError($"PrireNorAuthenticator->UserInvalidCredentialException: Authentication Failed, {domain}\\{username}");
                throw new UserInvalidCredentialException(domain, username, ref errorMessage);
            }
            finally
            {
                // Clearing the cache here makes the next GetUserPendingRequests call reload the
                // list from the store.
                _cacheControl.RemoveUserPendingRequests();
                _authenticationLogger.TraceInfo($"END: PrireNorAuthenticator->SendUnlockAccountRequest: {domain}\\{username}");
            }
        }

        /// <summary>
        /// The pending list is read from the cache first; on a miss it is loaded from the store and
        /// cached. A copy is returned so callers cannot change the cached table.
        /// </summary>
        public DataTable GetUserPendingRequests()
        {
            var userPendingRequests = _cacheControl.GetUserPendingRequests();
            if (userPendingRequests == null)
            {
                userPendingRequests = _relationalMetadata.AuthenticationServices.GetUserPendingRequests();
                _cacheControl.StoreUserPendingRequests(userPendingRequests);
            }
            return userPendingRequests.Copy();
        }

        /// <summary>
        /// Does nothing for a null info or one without a pending request. Otherwise it marks the
        /// user's request processed and clears the cached list so it is reloaded.
        /// </summary>
        public void ProcessUserPendingRequest(CAuthenticationInfo oAuthInfo)
        {
            if (oAuthInfo != null)
            {
                if (oAuthInfo.UserPendingRequest != null)
                {
                    _relationalMetadata.AuthenticationServices.ProcessUserPendingRequest(oAuthInfo.IdUser);
                    _cacheControl.RemoveUserPendingRequests();
                }
            }
        }

        /// <summary>
        /// The public form always loads the pending unlock request along with the credentials.
        /// </summary>
        public CAuthenticationInfo LoadAuthenticationInfo(int idUser)
        {
            return LoadAuthenticationInfo(idUser, true);
        }

        /// <summary>
        /// Builds the credential object from the store row, decrypting the password, answer and
        /// question. When no row exists, only IdUser is set and the other members keep their
        /// defaults. The pending request is copied into the nested type only when
        /// getPendingRequests is true.
        /// </summary>
        private CAuthenticationInfo LoadAuthenticationInfo(int idUser, bool getPendingRequests)
        {
            CAuthenticationInfo oInfo = new CAuthenticationInfo();
            DataRow drAuthenticationInfo = _relationalMetadata.AuthenticationServices.GetAuthenticationInfo(idUser);
            oInfo.IdUser = idUser;

            if (drAuthenticationInfo != null)
            {
                oInfo.Password = Encryption.DecryptString(drAuthenticationInfo[ColumnName].ToString());
                oInfo.SecretAnswer = Encryption.DecryptString(drAuthenticationInfo[SecretAnswer].ToString());
                oInfo.SecretQuestion = Encryption.DecryptString(drAuthenticationInfo[SecretQuestion].ToString());
                oInfo.Locked = Convert.ToBoolean(drAuthenticationInfo[Locked]);
                oInfo.Expired = Convert.ToBoolean(drAuthenticationInfo[Expired]);
                oInfo.LastLogonDate = Convert.ToDateTime(drAuthenticationInfo[LastLogonDate]);
                oInfo.LastChangePassword = Convert.ToDateTime(drAuthenticationInfo[LastChangePasswordDate]);
                oInfo.FailedLoginAttempts = Convert.ToInt32(drAuthenticationInfo[FailedLoginAttempts]);
                if (getPendingRequests)
                {
                    UserPendingRequest pendingRequest = _relationalMetadata.AuthenticationServices.GetUserPendingRequest(idUser);
                    if (pendingRequest != null)
                    {
                        oInfo.UserPendingRequest = new CAuthenticationInfo.CUserPendingRequest
                        {
                            IdUser = pendingRequest.IdUser,
                            RequestDate = pendingRequest.RequestDate,
                            Observation = pendingRequest.Observation
                        };
                    }
                }
            }
            return oInfo;
        }

        /// <summary>
        /// Reloads the current stored state and writes only if it differs from the given object, as
        /// judged by CAuthenticationInfo.Equals. The password and answer are written with
        /// CRYPT_2_PRIRENOR and the question with CRYPT_4_PRIRENOR. The last argument tells the
        /// store whether the password changed.
        /// </summary>
        public void PersistAuthenticationInfo(CAuthenticationInfo oAuthInfo)
        {
            CAuthenticationInfo oOldAuthInfo = LoadAuthenticationInfo(oAuthInfo.IdUser);
            bool noAreEqual = !oOldAuthInfo.Equals(oAuthInfo);
            bool notEqualsPassword = !oOldAuthInfo.Password.Equals(oAuthInfo.Password);
            
            if (noAreEqual)
            {
                // Moving from expired to not expired also counts as a password change. For
                // example, resetting Expired while keeping the same text still sends true.
                if (oOldAuthInfo.Expired && !oAuthInfo.Expired)
                {
                    notEqualsPassword = true;
                }

                _relationalMetadata.AuthenticationServices.UpdateAuthenticationInfo(oAuthInfo.IdUser,
                    Encryption.EncryptString(oAuthInfo.Password, ECryptType.CRYPT_2_PRIRENOR),
                    Encryption.EncryptString(oAuthInfo.SecretQuestion, ECryptType.CRYPT_4_PRIRENOR),
                    Encryption.EncryptString(oAuthInfo.SecretAnswer, ECryptType.CRYPT_2_PRIRENOR),
                    oAuthInfo.Locked,
                    oAuthInfo.Expired,
                    notEqualsPassword);
            }
        }

        #endregion

        /// <summary>
        /// Gives the same answer as the login comparison but without any side effects: false for an
        /// unknown user, and no logging, counting or locking.
        /// </summary>
        public bool CheckPassword(string domain, string username, string password)
        {
            bool bResult;
            CUser user = _util.GetUserForAuthentication(domain, username);

            if (user == null)
            {
                bResult = false;
            }
            else
            {
                CAuthenticationInfo authInfo = LoadAuthenticationInfo(user.Id);
                var passwordEncoded = Encryption.GetEncryptionPrefix(authInfo.Password) == ECryptType.CRYPT_2_PRIRENOR ? Encryption.EncryptString(password, ECryptType.CRYPT_2_PRIRENOR) : password;
                bResult = authInfo.Password == passwordEncoded;
            }
            return bResult;
        }

        #region private method

        /// <summary>
        /// Returns true and opens a session only when all of these hold: the environment is
        /// DEVELOPMENT; EngineRunningInCloud is not "true" or IsTrialEnvironment is "true"; the
        /// domain is "domain" and the user "admon", ignoring case; and the stored password is
        /// empty. In that case the concurrent-session check still applies and QuikLogin throws for
        /// a disabled user. Otherwise it returns false and does nothing.
        /// </summary>
        private bool IsAdmonUserAndNotPassword(CredentialsFromUser parameters, CUser user, HttpContext httpContext, CAuthenticationInfo authInfo, ref string errorMessage)
        {
            // True for any EngineRunningInCloud value other than "true", compared without regard
            // to case.
            var loadTrialMetadata = !"true".Equals(CSettingsFactory.Settings["EngineRunningInCloud"], StringComparison.InvariantCultureIgnoreCase);
            var isTrialEnvironment = "true".Equals(CSettingsFactory.Settings["IsTrialEnvironment"], StringComparison.InvariantCultureIgnoreCase);
            if (_businessEnvironmentService.GetCurrentEnvironment().EnvType == EnvironmentType.DEVELOPMENT 
                && (loadTrialMetadata || isTrialEnvironment)
                && "domain".Equals(parameters.Domain, StringComparison.OrdinalIgnoreCase) 
                && "admon".Equals(parameters.UserName, StringComparison.OrdinalIgnoreCase) 
                && string.IsNullOrEmpty(authInfo.Password))
            {
                ValidateConcurrentSession(parameters.Domain, parameters.UserName, ref errorMessage);

                SessionValidationMethod.AuthenticateRequest(parameters, PrirenorSettings.SessionTimeoutInMinutes, PrirenorSettings.CookieType, httpContext, FormsAuthenticationCookieName);
                IncrementCurrentSessionsCounterForUser(user.UserGuid, 1, PrirenorSettings.SessionTimeoutInMinutes);

                return QuikLogin(user);
            }
            return false;
        }
        
        /// <summary>
        /// Validates login history using the time application (used to get admon locked), it only affects
        ///    non default admin users
        /// </summary>
        private void ValidateLoginHistory(string hostIp, CUser user, CAuthenticationInfo authInfo, ref string errorMessage)
        {
            // The idle-lock rule applies only when account locking is on, PasswordBlockTime is
            // above zero and the user is not the default admin. For example, with
            // PasswordBlockTime 30 and a last logon 40 days ago, the account is locked, a
            // LockedAccount event is logged and the login throws.
            if (PrirenorSettings.EnableLockAccount && PrirenorSettings.PasswordBlockTime > 0 && !authInfo.IsDefaultAdminUser)
            {
                if (authInfo.LastLogonDate.AddDays(PrirenorSettings.PasswordBlockTime) < DateTime.Now)
                {
                    authInfo.Locked = true;
                    PersistAuthenticationInfo(authInfo);
                    _relationalMetadata.AuthenticationServices.RegisterSuccessfulLogin(user.Id);
                    _authenticationLogger.TraceError($"PrireNorAuthenticator->UserLockedAccountException: The user has the account locked, {user.Domain}\\{user.UserName}, IP: {hostIp}");
                    // The LockedAccount subtype logged here is what ValidateUserLocked reads on
                    // later attempts to refuse this account outright.
                    this.AddToAuthenticationLog(new AuditLogInfo(user.Id, user.Domain, user.UserName, hostIp, EventSubType.Authentication.LockAccount),
                        AuthenticationLogEventType.OnLockAccount, AuthenticationLogEventSubType.LockedAccount);
                    throw new UserLockedAccountException(user.Domain, user.UserName, ref errorMessage);
                }
            }
        }

        /// <summary>
        /// Validates the login attempts only non default admin login policy
        /// </summary>
        private void ValidateLoginAttempts(string hostIp, CUser user, CAuthenticationInfo authInfo, ref string errorMessage)
        {
            // Compares against the count loaded before this attempt plus one. For example, with
            // MaxLogonAttempts 3 and a loaded count of 2, the third failure locks the account; the
            // default admin user is never locked here.
            if (PrirenorSettings.EnableLockAccount && !authInfo.IsDefaultAdminUser && PrirenorSettings.MaxLogonAttempts <= (authInfo.FailedLoginAttempts + 1))
            {
                authInfo.Locked = true;
                PersistAuthenticationInfo(authInfo);
                _authenticationLogger.TraceError($"PrireNorAuthenticator->UserLockedAccountException: The user has the account locked, {user.Domain}\\{user.UserName}, IP: {hostIp}");
                // The MaxLoginAttempts subtype logged here is what lets ValidateUserLocked lift
                // the lock once AccountLockoutDuration has passed.
                this.AddToAuthenticationLog(new AuditLogInfo(user.Id, user.Domain, user.UserName, hostIp, EventSubType.Authentication.LockAccount),
                    AuthenticationLogEventType.OnLockAccount, AuthenticationLogEventSubType.MaxLoginAttempts, forceLog: true);
                throw new UserLockedAccountException(user.Domain, user.UserName, ref errorMessage);
            }
        }

        private void ValidateExpiration(string hostIp, CUser user, CAuthenticationInfo authInfo, ref string errorMessage)
        {
            // For example, with PasswordExpirationTime 90 and a last change 100 days ago, the
            // password is expired. There is no zero check, so with 0 any change date in the past
            // counts as expired. The default admin user is exempt.
            if (authInfo.LastChangePassword.AddDays(PrirenorSettings.PasswordExpirationTime) < DateTime.Now && !authInfo.IsDefaultAdminUser)
            {
                authInfo.Expired = true;
                PersistAuthenticationInfo(authInfo);
                _authenticationLogger.TraceError($"PrireNorAuthenticator->UserExpiredAccountException: The account is expired, {user.Domain}\\{user.UserName}, IP: {hostIp}");
                this.AddToAuthenticationLog(new AuditLogInfo(user.Id, user.Domain, user.UserName, hostIp, EventSubType.Authentication.ExpireAccount), 
                    AuthenticationLogEventType.OnExpireAccount, AuthenticationLogEventSubType.ExpiredAccount, true);
                throw new UserExpiredAccountException(user.Domain, user.UserName, ref errorMessage);
            }
        }

        /// <summary>
        /// Only when ConcurrentSession is set does this refuse a login for which the authentication
        /// service reports a current session count above zero.
        /// </summary>
        private void ValidateConcurrentSession(string domain, string username, ref string errorMessage)
        {
            if (PrirenorSettings.ConcurrentSession)
            {
                var credential = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.LoadCredential(domain, username) as CCredential;
                var amountUserCurrentSessions = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.GetAmountUserCurrentSessions(credential.GuidUser);
                if (credential != null && amountUserCurrentSessions > 0)
                {
                    _authenticationLogger.TraceError($"PrireNorAuthenticator->ConcurrentSessionException: There is already an open session, {domain}\\{username}");
                    throw new ConcurrentSessionException(domain, username, ref errorMessage);
                }
            }
        }

        /// <summary>
        /// Only reads the stored Expired flag and does not persist anything, unlike
        /// ValidateExpiration, which sets the flag from the change date.
        /// </summary>
        private void ValidateUserExpired(string hostIp, CUser user, CAuthenticationInfo authInfo, ref string errorMessage)
        {
            if (authInfo.Expired && !authInfo.IsDefaultAdminUser)
            {
                _authenticationLogger.TraceError($"PrireNorAuthenticator->UserExpiredAccountException: The account is expired, {user.Domain}\\{user.UserName}, IP: {hostIp}");
                this.AddToAuthenticationLog(new AuditLogInfo(user.Id, user.Domain, user.UserName, hostIp, EventSubType.Authentication.ExpireAccount),
                    AuthenticationLogEventType.OnExpireAccount, AuthenticationLogEventSubType.ExpiredAccount);
                throw new UserExpiredAccountException(user.Domain, user.UserName, ref errorMessage);
            }
        }

        /// <summary>
        /// Does nothing unless account locking is on. The subtype of the user's last lock event
        /// decides what a lock means: LockedAccount refuses the login at once, while
        /// MaxLoginAttempts lifts the lock once AccountLockoutDuration minutes have passed. For
        /// example, with a duration of 15 and a lock at 10:00, an attempt at 10:20 unlocks and
        /// persists the account and goes on.
        /// </summary>
        private void ValidateUserLocked(string hostIp, CUser user, CAuthenticationInfo authInfo, ref string errorMessage)
        {
            if (PrirenorSettings.EnableLockAccount)
            {
                AuthLogInfo lastLockedAccountEvent = _passwordPolicyService.GetLastLockedAccountEventByUser(authInfo.IdUser);

                //Is Locked because 'Password block time' has expired
                if (authInfo.Locked && lastLockedAccountEvent != null
                                    && lastLockedAccountEvent.AuthenticationLogEventSubType == AuthenticationLogEventSubType.LockedAccount)
                {
                    _authenticationLogger.TraceError($"PrireNorAuthenticator->UserLockedAccountException: The user has the account locked, {user.Domain}\\{user.UserName}, IP: {hostIp}");
                    throw new UserLockedAccountException(user.Domain, user.UserName, ref errorMessage);
                }
                // Check the reset of the Login attempts counter
                else if (_passwordPolicyService.CounterResetEnable(authInfo, PrirenorSettings.AccountLockoutDuration, PrirenorSettings.ResetAccountLockoutCounterAfter))
                {
                    // Because the reset is made on the same object, a failure later in this
                    // attempt counts from zero plus one.
                    authInfo.FailedLoginAttempts = 0;
                    PersistAuthenticationInfo(authInfo);
                }

                //Is Locked because the maximum login event has been reached 
                if (authInfo.Locked && lastLockedAccountEvent != null
                                    && lastLockedAccountEvent.AuthenticationLogEventSubType == AuthenticationLogEventSubType.MaxLoginAttempts
                                    && !authInfo.IsDefaultAdminUser)
                {
                    //Verify if the lockout time has elapsed
                    if (lastLockedAccountEvent.Date.AddMinutes(PrirenorSettings.AccountLockoutDuration) <= DateTime.Now)
                    {
                        authInfo.Locked = false;
                        PersistAuthenticationInfo(authInfo);
                    }
                    else
                    {
                        _authenticationLogger.TraceError($"PrireNorAuthenticator->UserLockedAccountException: The user has the account locked, {user.Domain}\\{user.UserName}, IP: {hostIp}");
                        this.AddToAuthenticationLog(new AuditLogInfo(user.Id, user.Domain, user.UserName, hostIp, EventSubType.Authentication.LockAccount),
                            AuthenticationLogEventType.OnLockAccount, AuthenticationLogEventSubType.MaxLoginAttempts);
                        throw new UserLockedAccountException(user.Domain, user.UserName, ref errorMessage);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same prefix-based comparison as CheckPassword and reloads the stored
        /// credentials on every call.
        /// </summary>
        private bool IsPasswordCorrect(string domain, string username, string password)
        {
            CUser user = _util.GetUserForAuthentication(domain, username);
            CAuthenticationInfo authInfo = LoadAuthenticationInfo(user.Id);
            var passwordEncoded = Encryption.GetEncryptionPrefix(authInfo.Password) == ECryptType.CRYPT_2_PRIRENOR
                ? Encryption.EncryptString(password, ECryptType.CRYPT_2_PRIRENOR)
                : password;
            return authInfo.Password == passwordEncoded;
        }

        /// <summary>
        /// The first group of checks stops at the first failure (lower case, upper case, special
        /// characters, then name), and that failure sets the policy. The minimum-length check
        /// always runs and can overwrite it. The later checks run only while the password is still
        /// valid. For example, "abc" with a minimum length of 8 and upper case forced reports
        /// MinimumPasswordLength.
        /// </summary>
        public bool IsPasswordValid(string password, ref EInvalidPolicy eInvalidPolicy, CUser user)
        {
            bool validated = true;
            bool hasLetters = false;
            bool hasNumbers = false;
            int passwordLen = password.Length;
            bool forceIncludeLowerCaseLetters = PrirenorSettings.ForceIncludeLowerCaseLetters;
            bool forceIncludeUpperCaseLetters = PrirenorSettings.ForceIncludeUpperCaseLetters;
            bool forceSpecialCharacters = PrirenorSettings.ForceSpecialCharacters;

            //Verify lower, upper case restriction
            if (!this.CheckLowerCaseLetters(password, ref eInvalidPolicy, PrirenorSettings.PasswordMustHaveLetters, forceIncludeLowerCaseLetters) ||
                !this.CheckUpperCaseLetters(password, ref eInvalidPolicy, PrirenorSettings.PasswordMustHaveLetters, forceIncludeUpperCaseLetters) ||
                !this.CheckEspecialCharacters(password, ref eInvalidPolicy, forceSpecialCharacters) ||
                !this.CheckUserNameOrNameInPassword(password, user, ref eInvalidPolicy))
                validated = false;

            if (passwordLen < PrirenorSettings.PasswordMinLength)
            {
                eInvalidPolicy = EInvalidPolicy.MinimumPasswordLength;
                validated = false;
            }

            if (validated && PrirenorSettings.PasswordMaxLength > 0 && passwordLen > PrirenorSettings.PasswordMaxLength)
            {
                eInvalidPolicy = EInvalidPolicy.MaximumPasswordLength;
                validated = false;
            }

            // One pass notes whether any letter and any numeric character appear; Char.IsNumber
            // also accepts Unicode numerals outside 0 to 9.
            char[] letters = password.ToCharArray();
            foreach (char item in letters)
            {
                if (Char.IsLetter(item))
                {
                    hasLetters = true;
                }

                if (Char.IsNumber(item))
                {
                    hasNumbers = true;
                }
            }

            if (validated && PrirenorSettings.PasswordMustHaveLetters && hasLetters == false)
            {
                eInvalidPolicy = EInvalidPolicy.MustHaveLetters;
                validated = false;
            }

            if (validated && PrirenorSettings.PasswordMustHaveNumbers && hasNumbers == false)
            {
                eInvalidPolicy = EInvalidPolicy.MustHaveNumbers;
                validated = false;
            }

            //Check sequences
            if (validated && PrirenorSettings.VerifyPasswordSecuences)
            {
                bool consecutive = true;
                char[] passwordChars = password.ToCharArray();
                for (int i = 0; i < passwordChars.Length; i++)
                {
                    if ((i < passwordChars.Length) && (i >= 2))
                    {
                        if (passwordChars[i] == passwordChars[i - 1] && passwordChars[i] == passwordChars[i - 2])
                        {
                            consecutive = false;
                            break;
                        }

                        // Char arithmetic is done on integer code points. For "cba" at index 2,
                        // 'a' equals 'b' - 1 and 'c' - 2, so the descending run is found.
                        if (passwordChars[i] == passwordChars[i - 1] - 1 && passwordChars[i] == passwordChars[i - 2] - 2)
                        {
                            consecutive = false;
                            break;
                        }

                        if (passwordChars[i] == passwordChars[i - 1] + 1 && passwordChars[i] == passwordChars[i - 2] + 2)
                        {
                            consecutive = false;
                            break;
                        }
                    }
                }

                if (!consecutive)
                {
                    eInvalidPolicy = EInvalidPolicy.VerifyPasswordSecuences;
                    validated = false;
                }
            }

            return validated;
        }
        
        /// <summary>
        /// Checks the first column of each history row. The candidate is encoded when that row
        /// carries the CRYPT_2_PRIRENOR prefix and is then compared with the decrypted row. Any
        /// exception makes the result false, so the password is treated as not in history.
        /// </summary>
        private bool IsPasswordInHistory(string password, CUser user, ref EInvalidPolicy eInvalidPolicy)
        {
            bool bResult = false;
            try
            {
                DataTable dtPasswordHistory = _relationalMetadata.AuthenticationServices.GetUserPasswordHistory(user.Id);
                for (int i = 0; i < dtPasswordHistory.Rows.Count; i++)
                {
                    var historyPassword = Encryption.GetEncryptionPrefix(dtPasswordHistory.Rows[i].ItemArray[0].ToString()) == ECryptType.CRYPT_2_PRIRENOR
                        ? Encryption.EncryptString(password, ECryptType.CRYPT_2_PRIRENOR)
                        : password;
                    if (Encryption.DecryptString(dtPasswordHistory.Rows[i].ItemArray[0].ToString()).Equals(historyPassword))
                    {
                        eInvalidPolicy = EInvalidPolicy.EnforcePasswordHistory;
                        bResult = true;
                    }
                }

            }
            catch (Exception)
            {
                bResult = false;
            }
            return bResult;
        }
        
        /// <summary>
        /// Lower-case letters are demanded only when both PasswordMustHaveLetters and
        /// ForceIncludeLowerCaseLetters are set.
        /// </summary>
        private bool CheckLowerCaseLetters(string password, ref EInvalidPolicy invalidPolicy, bool mustContainLetters, bool forceIncludeLowerCaseLetters)
        {
            var validated = true;

            if (mustContainLetters && forceIncludeLowerCaseLetters && !_passwordPolicyService.PasswordContainsLowercaseLetters(password))
            {
                invalidPolicy = EInvalidPolicy.MustHaveLowercaseLetters;
                validated = false;
            }

            return validated;
        }

        /// <summary>
        /// Upper-case letters are demanded only when both PasswordMustHaveLetters and
        /// ForceIncludeUpperCaseLetters are set.
        /// </summary>
        private bool CheckUpperCaseLetters(string password, ref EInvalidPolicy invalidPolicy, bool mustContainLetters, bool forceIncludeUpperCaseLetters)
        {
            var validated = true;

            if (mustContainLetters && forceIncludeUpperCaseLetters && !_passwordPolicyService.PasswordContainsUppercaseLetters(password))
            {
                invalidPolicy = EInvalidPolicy.MustHaveUppercaseLetters;
                validated = false;
            }

            return validated;
        }

        /// <summary>
        /// Whether part of the user's name counts as included is decided entirely by the policy
        /// service.
        /// </summary>
        private bool CheckUserNameOrNameInPassword(string password, CUser user, ref EInvalidPolicy invalidPolicy)
        {
            var validated = true;

            if (_passwordPolicyService.IsPartOfNameIncludedInPassword(user, password))
            {
                invalidPolicy = EInvalidPolicy.PasswordContainPartOfName;
                validated = false;
            }

            return validated;
        }

        /// <summary>
        /// Special characters are demanded only when ForceSpecialCharacters is set; what counts as
        /// special is decided by the policy service.
        /// </summary>
        private bool CheckEspecialCharacters(string password, ref EInvalidPolicy invalidPolicy, bool forceSpecialCharacters)
        {
            var validated = true;

            if (forceSpecialCharacters && !_passwordPolicyService.PasswordContainsEspecialCharacters(password))
            {
                invalidPolicy = EInvalidPolicy.MustHaveEspecialCharacters;
                validated = false;
            }

            return validated;
        }

        /// <summary>
        /// Returns true for an enabled user and throws UserNotEnabledException otherwise, so it
        /// never returns false.
        /// </summary>
        private bool QuikLogin(CUser user)
        {
            bool bResult;
            if (user.Enabled)
            {
                bResult = true;
            }
            else
            {
                string sCondition = "";
                _authenticationLogger.TraceError($"PrireNorAuthenticator->UserNotEnabledException: The user {user.Domain}\\{user.UserName} is not enabled in Prirenor");
                throw new UserNotEnabledException(user.Domain, user.UserName, ref sCondition);
            }
            return bResult;
        }
        /// <summary>
        /// Recognized the logged in user
        /// amount should be a number such as 1 (login) and -1 (logout)
        /// </summary>
        private void IncrementCurrentSessionsCounterForUser(Guid guidUser, int sessionCount, int expirationTimeInMinutes)
        {
            var guidUserCached = guidUser.ToString();
            // Reads the cached count and stores it plus sessionCount with the given expiry in
            // minutes; for example, a stored 1 plus 1 becomes 2.
            var amountCurrentSessions = _cacheControl.GetAmountCurrentSessionsByGuidUser(guidUserCached);
            _cacheControl.StoreAmountCurrentSessionsByGuidUser(guidUserCached, amountCurrentSessions + sessionCount, expirationTimeInMinutes);
        }

        private void ClearCurrentSessionsCounterForUser(Guid guidUser)
        {
            // Removes the whole cached count for the user instead of lowering it.
            _cacheControl.RemoveAmountCurrentSessionsByGuidUser(guidUser.ToString());
        }
        
        /// <summary>
        /// Returns false and does nothing unless EnableQuickLogin is set and the environment is not
        /// PRODUCTION. Otherwise it checks concurrent sessions, opens the session and raises the
        /// counter before QuikLogin checks the enabled flag.
        /// </summary>
        private bool DoQuickLoginAuthentication(CredentialsFromUser parameters, CUser user, HttpContext httpContext, ref string errorMessage)
        {
            var result = false;
            if (PrirenorSettings.EnableQuickLogin && _businessEnvironmentService.GetCurrentEnvironment().EnvType != EnvironmentType.PRODUCTION)
            {
                ValidateConcurrentSession(parameters.Domain, parameters.UserName, ref errorMessage);

                SessionValidationMethod.AuthenticateRequest(parameters, PrirenorSettings.SessionTimeoutInMinutes, PrirenorSettings.CookieType, httpContext, FormsAuthenticationCookieName);
                IncrementCurrentSessionsCounterForUser(user.UserGuid, 1, PrirenorSettings.SessionTimeoutInMinutes);

                return QuikLogin(user);
            }

            return result;
        }

        private string GetErrorMessage(string errorMessage, string genericError)
        {
            // With detailed messages off, callers see only the generic text given by the call
            // site.
            return ShowDetailedAuthenticationErrorMessages ? errorMessage : genericError;
        }

        /// <summary>
        /// Clears all three flags so the caller treats the attempt as a plain failure with no MFA
        /// step pending.
        /// </summary>
        private void SetErrorResponseMFA(AuthenticatorResponse response, string errorMessage, string genericError)
        {
            response.Authenticate = false;
            response.CredentialsSuccess = false;
            response.IsMultiFactorAuthenticationEnabled = false;
            response.ErrorMessage = GetErrorMessage(errorMessage, genericError);
        }

        /// <summary>
        /// Marks a finished login with no second step; the session itself must already have been
        /// opened by the caller.
        /// </summary>
        private void CreareResponseWithoutMFA(CredentialsFromUser parameters, AuthenticatorResponse response)
        {
            response.Authenticate = true;
            response.CredentialsSuccess = true;
            response.IsMultiFactorAuthenticationEnabled = false;
            _authenticationLogger.TraceInfo($"PrireNorAuthenticator->Authentication OK: {parameters.Domain}\\{parameters.UserName}, IP:{parameters.HostIp}");
        }

        /// <summary>
        /// Writes the MFA cookie that AuthenticateWithMFA later validates. CredentialsSuccess is
        /// true but Authenticate is false, so the caller asks for a code. It also returns the parts
        /// of the user's email and cell number produced by the MFA utilities.
        /// </summary>
        private void CreateResponseWithMFA(CredentialsFromUser parameters, HttpContext httpContext, AuthenticatorResponse response, CUser user)
        {
            _mfaUtilities.CreateAuthenticationCookie(parameters, httpContext);
            _authenticationLogger.TraceInfo($"PrireNorAuthenticator->Validate credentials for MFA: {parameters.Domain}\\{parameters.UserName}, IP:{parameters.HostIp}");
            response.Authenticate = false;
            response.CredentialsSuccess = true;
            response.IsMultiFactorAuthenticationEnabled = true;
            response.MFAParameters = new MFAParameters()
            {
                EmailKey = _mfaUtilities.GetPartOfEmail(user.Email),
                PhoneKey = _mfaUtilities.GetPartOfNumber(user.UserPreferences.ContactCell),
            };
        }
        #endregion

    }
}
