/*
 * Authenticates users by asking Windows to log them on with their password, or by accepting a
 * principal the request already carries, and then requires a matching user record before any
 * session is created. Without multi-factor authentication the session is issued at once through
 * the session validation method resolved for the Windows type. With it, authenticate only stores a
 * cookie and returns a partial response, and a later AuthenticateWithMFA call reads that cookie
 * back, checks the code and issues the session. Logoff, password change through the Windows API,
 * request validation and audit logging are also routed through the Windows settings from the base
 * class.
 */
using System;
using System.Security.Principal;
using System.Web;
using PrireNor.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.AuthLog;
using PrireNor.Log;
using Prirenor.MD.Services.Forms;
using PrireNor.Organization;
using Prirenor.Trace.Audit.Logs.Model.Enums;
using PrireNor.Authentication.Authenticator.Windows;
using PrireNor.Authentication.Authenticator.MFA.Model;
using PrireNor.Authentication.Authenticator.MFA.Utils;
using PrireNor.Authentication.Extensions;
using PrireNor.Authentication.Options;
using PrireNor.Authentication.SessionValidationMethod;
using PrireNor.Authentication.Service;
using PrireNor.Authentication.Util;
using System.Security.Cryptography;

namespace PrireNor.Authentication.Authenticator
{
    using System.DirectoryServices;
    using EventSubType = Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType;

    /// <summary>
    /// Class used for windows authentication.
    /// </summary>
    [DefaultLifetimeScope(Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    public class WindowsAuthenticator : WindowsApi, IAuthenticator
    {
        private readonly IOptionsManager _optionsManager;

        /// <summary>
        /// Resolves the session validation method on every access of SessionValidationMethod; the
        /// instance is not cached here.
        /// </summary>
        private readonly IAuthenticatorSessionValidationMethodResolver _sessionValidationMethodFactory;

        private readonly IAuthenticationUtilities _util;

        /// <summary>
        /// Built in the constructor rather than injected, and bound to the user-request trace.
        /// </summary>
        private readonly IAuthenticationLogger _authenticationLogger;

        private readonly IMFAUtilities _mfaUtilities;

        private readonly IAuthenticationService _authService;

        private readonly PrireNor.Defs.BAEnvironment.IBusinessEnvironmentService _businessEnvironmentService;

        /// <summary>
        /// Field for active domain
        /// </summary>
        protected string _activeDomain;

        #region Properties

        public EAuthenticationType AuthenticationType => EAuthenticationType.Windows;

        public EAuthenticationSubType AuthenticationSubType => EAuthenticationSubType.Unknown;

        /// <summary>
        /// Each call asks the resolver again with the Windows authentication type.
        /// </summary>
        public ISessionValidationMethod SessionValidationMethod =>
            _sessionValidationMethodFactory.GetInstance(AuthenticationType);

        /// <summary>
        /// Gets the windows authentication settings.
        /// </summary>
        public virtual PrireNor.Defs.Authentication.WindowsOptions WindowsSettings =>
            BaseSettings;

        /// <summary>
        /// Should more detailed authentication error message be shown to the end-user.
        /// </summary>
        public bool ShowDetailedAuthenticationErrorMessages
          => WindowsSettings.ShowDetailedAuthenticationErrorMessages;

        /// <summary>
        /// Used as the timeout argument both when a session is issued and when a request is
        /// validated.
        /// </summary>
        public int SessionTimeoutInMinutes =>
            WindowsSettings.SessionTimeoutInMinutes;

        /// <summary>
        /// Is the forms auth enabled.
        /// </summary>
        public bool IsFormsAuthenticationEnabled =>
            WindowsSettings.FormsAuthenticationEnabled;

        /// <summary>
        /// Null when forms authentication is disabled, so the session methods that take this name
        /// receive null in that case.
        /// </summary>
        public string FormsAuthenticationCookieName
        {
            get
            {
                if (!WindowsSettings.FormsAuthenticationEnabled)
                {
                    return null;
                }

                return WindowsSettings.FormsAuthenticationCookieName;
            }
        }

        /// <summary>
        /// Like the cookie name, it yields a value only while forms authentication is enabled.
        /// </summary>
        public string FormsAuthenticationCookieDomain
        {
            get
            {
                if (!WindowsSettings.FormsAuthenticationEnabled)
                {
                    return null;
                }

                return WindowsSettings.FormsAuthenticationCookieDomain;
            }
        }

        /// <summary>
        /// Also null whenever forms authentication is disabled.
        /// </summary>
        public string FormsAuthenticationRedirectLoginPage
        {
            get
            {
                if (!WindowsSettings.FormsAuthenticationEnabled)
                {
                    return null;
                }

                return WindowsSettings.FormsAuthenticationRedirectLoginPage;
            }
        }

        /// <summary>
        /// The active domain
        /// </summary>
        public string ActiveDomain => _activeDomain;

        /// <summary>
        /// Passed with the timeout to both AuthenticateRequest and ValidateRequest.
        /// </summary>
        public PrireNor.Defs.Authentication.CookieType CookieType =>
            WindowsSettings.CookieType;

        #endregion

        /// <summary>
        /// The options manager also goes to the base class, which supplies BaseSettings and so
        /// every WindowsSettings value read here.
        /// </summary>
        public WindowsAuthenticator(IOptionsManager optionsManager,
            IAuthenticatorSessionValidationMethodResolver sessionValidationMethodFactory,
            IAuthenticationUtilities util,
            IMFAUtilities mfaUtilities,
            IAuthenticationService authService) : base(optionsManager)
        {
            _optionsManager = optionsManager;
            _sessionValidationMethodFactory = sessionValidationMethodFactory;
            _util = util;
            _authenticationLogger = new AuthenticationLogger(optionsManager, Prirenor.Trace.PrireNorTraces.Authentication_UserRequest);
            _mfaUtilities = mfaUtilities;
            _authService = authService;
        }


        /// <summary>
        /// Authenticated user with windows authentication
        /// </summary>
        /// <param name="parameters">Credentials parameters</param>
        /// <param name="errorMessage">Error in Login</param>
        /// <param name="httpContext">Current http Context</param>
        /// <returns></returns>
        public PrireNor.Defs.Authentication.AuthenticatorResponse authenticate(PrireNor.Defs.Authentication.CredentialsFromUser parameters, HttpContext httpContext, ref string errorMessage)
        {
            // Dereferences parameters immediately, so a null argument fails here before any check.
            _authenticationLogger.TraceInfo("BEGIN: WindowsAuthenticator->authenticate: " + parameters.Domain + "\\" + parameters.UserName + ", IP:" + parameters.HostIp + ".");

            string domainAndUserName = string.Empty;

            PrireNor.Defs.Authentication.AuthenticatorResponse response = new PrireNor.Defs.Authentication.AuthenticatorResponse();

            // A request that already carries an authenticated identity skips the Windows logon, so
            // no password is checked on this path.
            if (IsAlreadyAuthenticated(httpContext))
            {
                domainAndUserName = PrireNor.Defs.Authentication.AuthenticationTools.GetDomainAndUsernameFromPrincipal(httpContext.User);
                _authenticationLogger.TraceInfo("WindowsAuthenticator->authenticate, IsAlreadyAuthenticated: "
                                + domainAndUserName + ", IP:" + parameters.HostIp + ".");
            }
            else if (AuthenticateWithWindowsApi(parameters, ref errorMessage))
            {
                domainAndUserName = parameters.Domain + "\\" + parameters.UserName;
                _authenticationLogger.TraceInfo("WindowsAuthenticator->authenticate, AuthenticateWithWindowsApi: "
                                + domainAndUserName + ", IP:" + parameters.HostIp + ".");

            }

            // An empty value means neither path succeeded, and the response is returned with its
            // default values.
            if (!string.IsNullOrEmpty(domainAndUserName))
            {
                // Splits the combined name again so the principal path and the logon path share
                // the same lookup.
                string domainName = _util.ExtractDomain(domainAndUserName);
                string username = _util.ExtractUsername(domainAndUserName);

                // This lookup may yield null; the null case is handled below after the domain
                // membership check.
                _util.TryGetUserForAuthentication(domainName, username, out CUser dbUser);

                if (_util.TheUserNotBelongToMultipleAuthenticatorDomain(dbUser, ActiveDomain))
                    throw new TheUserNotBelongToMultipleAuthenticatorDomain(this.ActiveDomain, dbUser.Domain, dbUser.UserName, ref errorMessage);

                if (dbUser != null)
                {
                    // MFA path: the credentials are accepted, but no session is issued until the
                    // code is verified in AuthenticateWithMFA.
                    if (WindowsSettings.EnableMultiFactorAuthentication)
                    {
                        // Uses the stored spelling so the cookies identify the same record that
                        // AuthenticateWithMFA will look up again.
                        parameters.UserName = dbUser.UserName;
                        parameters.Domain = dbUser.Domain;

                        // Stores the login option so AuthenticateWithMFA can restore it with
                        // GetLoginOptionCookieValue.
                        _util.SetLoginOptionsCookies(parameters.Domain, parameters.UserName, parameters.Password, parameters.LoginOption, httpContext);

                        // AuthenticateWithMFA reads this cookie back through ValidateMFACookie to
                        // recover the domain and user name.
                        _mfaUtilities.CreateAuthenticationCookie(parameters, httpContext);

                        _authenticationLogger.TraceInfo("WindowsAuthenticator->Validate credentials for MFA: " + parameters.Domain + "\\" + parameters.UserName + ", IP:" + parameters.HostIp);

                        // Authenticate false with CredentialsSuccess true tells the caller to
                        // prompt for the second factor rather than report a failure.
                        response.Authenticate = false;
                        response.CredentialsSuccess = true;
                        response.IsMultiFactorAuthenticationEnabled = true;
                        // Returns only the parts of the email and cell number produced by the MFA
                        // utilities; UserPreferences is dereferenced here.
                        response.MFAParameters = new PrireNor.Defs.Authentication.MFAParameters()
                        {
                            EmailKey = _mfaUtilities.GetPartOfEmail(dbUser.Email),
                            PhoneKey = _mfaUtilities.GetPartOfNumber(dbUser.UserPreferences.ContactCell)
                        };
                    }
                    else
                    {
                        // In the single-step path the enabled flag is checked before any session
                        // exists; the MFA path checks it after the code is verified.
                        if (!dbUser.Enabled)
                        {
                            _authenticationLogger.TraceError("WindowsAuthenticator->UserNotEnabledException: " + dbUser.Domain + "\\" + dbUser.UserName + ", IP:" + parameters.HostIp);
                            throw new PrireNor.Defs.UserNotEnabledException(dbUser.Domain, dbUser.UserName, ref errorMessage);
                        }

                        // Copies the stored names into parameters because AuthenticateRequest
                        // builds the session from this object.
                        parameters.Domain = dbUser.Domain;
                        parameters.UserName = dbUser.UserName;
                        response.Authenticate = true;
                        response.Domain = dbUser.Domain;
                        response.UserName = dbUser.UserName;

                        // Issues the session; the cookie name argument is null when forms
                        // authentication is off.
                        SessionValidationMethod.AuthenticateRequest(parameters, WindowsSettings.SessionTimeoutInMinutes, WindowsSettings.CookieType,
                          httpContext, FormsAuthenticationCookieName);

                        this.AddToAuthenticationLog(new AuditLogInfo(dbUser.Id, dbUser.Domain, dbUser.UserName,
                          parameters.HostIp, EventSubType.Authentication.Login),
                          AuthenticationLogEventType.OnLogin,
                          AuthenticationLogEventSubType.None);
                    }
                }
                else
                {
                    // The user passed Windows logon or arrived with a principal but has no record
                    // here, so the login is refused and audited as user not found.
                    this.AddToAuthenticationLog(new AuditLogInfo(domainName, username, parameters.HostIp, EventSubType.Authentication.OnFailedLoginFailedAttempt),
                      AuthenticationLogEventType.OnFailedLogin,
                      AuthenticationLogEventSubType.UserNotFound);
                    _authenticationLogger.TraceError("WindowsAuthenticator->UserNotFoundException: " + domainName + "\\" + username + ", IP:" + parameters.HostIp + ".");
                    throw new PrireNor.Defs.UserNotFoundException(domainName, username, ref errorMessage);
                }
            }
            // Reached only on the normal return path; every exception above skips this trace.
            _authenticationLogger.TraceInfo("END: WindowsAuthenticator->authenticate: " + parameters.Domain + "\\" + parameters.UserName + ", IP:" + parameters.HostIp + ".");
            return response;
        }

        /// <summary>
        /// The audit entry is written only when a user name is given and a record is found, but the
        /// session is invalidated in every case.
        /// </summary>
        public PrireNor.Defs.Authentication.LogOutResponse logOff(PrireNor.Defs.Authentication.CredentialsFromUser parameters, string sourceLogout, HttpContext httpContext)
        {
            _authenticationLogger.TraceInfo("BEGIN: WindowsAuthenticator->logOff: " + parameters.Domain + "\\" + parameters.UserName + ", IP:" + parameters.HostIp + ".");
            if (!string.IsNullOrEmpty(parameters.UserName))
            {
                // May return null, in which case no logoff audit is written.
                var user = this._util.GetUserForAuthentication(parameters.Domain, parameters.UserName);

                if (user != null)
                {
                    // Logging
                    this.AddToAuthenticationLog(new AuditLogInfo(user.Domain, user.UserName, parameters.HostIp,
                     EventSubType.Authentication.Logoff),
                      AuthenticationLogEventType.OnLogOff,
                      AuthenticationLogEventSubType.None);
                }
            }
            // Remove forms authentication cookie 
            SessionValidationMethod.InvalidateSession(sourceLogout, httpContext, FormsAuthenticationCookieName);

            // Logout is always true; failures inside InvalidateSession propagate as exceptions
            // instead.
            PrireNor.Defs.Authentication.LogOutResponse response = new PrireNor.Defs.Authentication.LogOutResponse();
            response.Logout = true;

            _authenticationLogger.TraceInfo("END: WindowsAuthenticator->logOff: " + parameters.Domain + "\\" + parameters.UserName + ", IP:" + parameters.HostIp + ".");

            return response;
        }

        /// <summary>
        /// Writes one row to the shared authentication log from CLogManager, and only when
        /// LogAuthenticationEvents is on; otherwise the call does nothing and reports no error.
        /// </summary>
        public void AddToAuthenticationLog(int idUser, string domain, string username, string sIpAddress,
          AuthenticationLogEventType authEventLogtype, AuthenticationLogEventSubType authEventLogSubtype, bool forceLog = false)
        {
            if (WindowsSettings.LogAuthenticationEvents)
            {
                try
                {
                    // The cast throws InvalidCastException if the manager returns a logger of
                    // another type.
                    CAuthenticationLog authLog = (CAuthenticationLog)CLogManager.getInstance().getLogger(LogType.AUTHENTICATION_LOG);
                    authLog.IdUser = idUser;
                    authLog.Domain = domain;
                    authLog.UserName = username;
                    authLog.IpAddress = sIpAddress;
                    authLog.IdAuthEventType = authEventLogtype;
                    authLog.IdAuthEventSubType = authEventLogSubtype;
                    authLog.commit();
                }
                catch (Prirenor.DA.Exceptions.ProviderException pex)
                {
                    throw pex;
                }
            }
        }

        /// <summary>
        /// Changes user password
        /// </summary>
        /// <param name="domain">Domain name </param>
        /// <param name="username">Username</param>
        /// <param name="hostIp">Host Ip</param>
        /// <param name="sOldPassword">Old password</param>
        /// <param name="sNewPassword">New password</param>
        /// <param name="errorMessage">Error message to be displayed in case of not finish successfully the change</param>
        /// <returns>
        ///     <param name="True">If succeed</param> 
        ///     <param name="False">If Not</param>     
        /// </returns>
        public bool changePassword(string domain, string username, string hostIp, string sOldPassword, string sNewPassword, string sSecretQuestion, string sSecretAnswer, ref string errorMessage)
        {
            // An unknown user throws before any call to Windows.
            _authenticationLogger.TraceInfo("BEGIN: WindowsAuthenticator->changePassword: " + domain + "\\" + username + ", IP:" + hostIp + ".");

            var user = _util.GetUserForAuthentication(domain, username);

            if (user == null)
            {
                throw new PrireNor.Defs.UserNotFoundException(domain, username, ref errorMessage);
            }

            // The stored spelling of the names is what is sent to NetUserChangePassword.
            domain = user.Domain;
            username = user.UserName;

            // A return value of 0 means the change succeeded; any other value is turned into a
            // message below.
            int retval = PrireNor.Authentication.Authenticator.Windows.WindowsApi.NetUserChangePassword(domain, username, sOldPassword, sNewPassword);
            if (retval != 0)
            {
                // Codes are compared against EWindowsChangePasswordError; only the
                // invalid-password case also writes a failed-change audit entry.
                switch (retval)
                {
                    case (int)PrireNor.Defs.EWindowsChangePasswordError.ERROR_ACCESS_DENIED:
                        errorMessage = "Error: Access denied";
                        break;
                    case (int)PrireNor.Defs.EWindowsChangePasswordError.ERROR_INVALID_PASSWORD:
                        errorMessage = "Error: Invalid password";
                        this.AddToAuthenticationLog(new AuditLogInfo(user.Id, user.Domain, user.UserName, hostIp,
                          EventSubType.Authentication.OnChangePasswordFailedAttempt),
                          AuthenticationLogEventType.OnChangePasswordFailed,
                          AuthenticationLogEventSubType.InvalidPolicy);
                        break;
                    case (int)PrireNor.Defs.EWindowsChangePasswordError.NERR_InvalidComputer:
                        errorMessage = "Error: Invalid Computer/Domainname";
                        break;
                    case (int)PrireNor.Defs.EWindowsChangePasswordError.NERR_NotPrimary:
                        errorMessage = "Error: This operation can only performed on the primary domain controler";
                        break;
                    case (int)PrireNor.Defs.EWindowsChangePasswordError.NERR_UserNotFound:
                        errorMessage = "Error: User not found";
                        break;
                    case (int)PrireNor.Defs.EWindowsChangePasswordError.NERR_PasswordTooShort:
                        errorMessage = "Error: Password does not match Password-Policies";
                        break;
                    case (int)PrireNor.Defs.EWindowsChangePasswordError.ERROR_CANT_ACCESS_DOMAIN_INFO:
                        errorMessage = "Error: Error accessing info for domain controler";
                        break;
                    default:
                        // Appends the raw code directly to the text; for example, retval 1234
                        // gives "Error: Unexpected Error Code1234".
                        errorMessage = "Error: Unexpected Error Code" + retval;
                        break;
                }
            }

            this.AddToAuthenticationLog(new AuditLogInfo(user.Id, user.Domain, user.UserName, hostIp,
              EventSubType.Authentication.OnChangePassword),
              AuthenticationLogEventType.OnChangePassword,
              AuthenticationLogEventSubType.None);

            _authenticationLogger.TraceInfo("END: WindowsAuthenticator->changePassword: " + domain + "\\" + username + ", IP:" + hostIp + ".");

            // The caller learns the outcome from this value, with errorMessage set whenever it is
            // false.
            return (retval == 0);

        }

        /// <summary>
        /// Forwards to the full overload with empty secret question and answer strings.
        /// </summary>
        public bool changePassword(string domain, string username, string hostIp, string sOldPassword, string sNewPassword, ref string errorMessage)
        {
            return changePassword(domain, username, hostIp, sOldPassword, sNewPassword, string.Empty, string.Empty, ref errorMessage);
        }

        /// <summary>
        /// Delegates entirely to the resolved session method, passing the current timeout, cookie
        /// type, cookie name and forms flag.
        /// </summary>
        public SessionValidationMethodResponse ValidateRequest(HttpContext httpContext)
        {
            return this.SessionValidationMethod.ValidateRequest(WindowsSettings.SessionTimeoutInMinutes,
              WindowsSettings.CookieType, httpContext, FormsAuthenticationCookieName, IsFormsAuthenticationEnabled);
        }

        /// <summary>
        /// Reads the current identity through the session method using the forms cookie name, which
        /// may be null.
        /// </summary>
        public string CurrentDomainAndUsername(HttpContext httpContext)
        {
            return this.SessionValidationMethod.CurrentDomainAndUsername(httpContext, FormsAuthenticationCookieName);
        }

        /// <summary>
        /// Second step of MFA login. The cookie written by authenticate is validated first and
        /// fills in the domain and user name, then the user is looked up, the code is checked, and
        /// only on success is a session issued. A wrong code gives a non-authenticated response,
        /// while a cookie or validation error gives an error response.
        /// </summary>
        public Defs.Authentication.AuthenticatorResponse AuthenticateWithMFA(string code, string hostIp, HttpContext httpContext, ref string errorMessage)
        {
            Defs.Authentication.AuthenticatorResponse response = new Defs.Authentication.AuthenticatorResponse();

            // Only the code is set here; ValidateMFACookie fills in Username and Domain through
            // the ref parameter.
            MFAVerification mfaParameters = new MFAVerification()
            {
                Code = code
            };

            _authenticationLogger.TraceInfo("BEGIN: WindowsAuthenticator->MFA validation: IP:" + hostIp);

            // The culture name is passed to both MFA validation calls.
            System.Globalization.CultureInfo cultureInfo = _authService.GetCurrentUICulture(null, httpContext);

            ValidateMFACookieResponse resultValidateCookie = _mfaUtilities.ValidateMFACookie(httpContext, ref mfaParameters, cultureInfo.Name);

            if (resultValidateCookie.Success)
            {
                PrireNor.Defs.Authentication.CredentialsFromUser parameters = new Defs.Authentication.CredentialsFromUser()
                {
                    UserName = mfaParameters.Username,
                    Domain = mfaParameters.Domain,
                    HostIp = hostIp
                };

                // Restores the login option stored by SetLoginOptionsCookies during authenticate.
                parameters.LoginOption = _util.GetLoginOptionCookieValue(httpContext);

                CUser dbUser = _util.GetUserForAuthentication(mfaParameters.Domain, mfaParameters.Username);

                // The record may have been removed between the two steps, so the lookup is
                // repeated rather than trusted from the cookie.
                if (dbUser == null)
                {
                    _authenticationLogger.TraceError("WindowsAuthenticator->UserNotFoundException: " + parameters.Domain + "\\" + parameters.UserName + ", IP:" + hostIp);
                    throw new PrireNor.Defs.UserNotFoundException(parameters.Domain, parameters.UserName, ref errorMessage);
                }

                ValidateCodeForMFAResponse resultValidateCode = _mfaUtilities.ValidateCodeForMFA(mfaParameters, 
                                                            cultureInfo.Name);

                // There are three outcomes: a valid code, a validation error (HasError), or a
                // wrong code.
                if (resultValidateCode.Success)
                {
                    _authenticationLogger.TraceInfo("END: WindowsAuthenticator->MFA validation: " + parameters.Domain + "\\" + parameters.UserName + ", IP:" + parameters.HostIp);

                    // Clears the verification state before the session is issued.
                    _mfaUtilities.ResetVerifications(mfaParameters, httpContext);

                    _authenticationLogger.TraceInfo("BEGIN: WindowsAuthenticator->authenticate: " + parameters.Domain + "\\" + parameters.UserName + ", IP:" + parameters.HostIp);

                    // Set before the enabled check; if that check throws, the response is
                    // discarded.
                    response.Domain = dbUser.Domain;
                    response.UserName = dbUser.UserName;

                    // The enabled flag is checked here for the second factor; the single-step path
                    // in authenticate checks it separately.
                    if (!dbUser.Enabled)
                    {
                        _authenticationLogger.TraceError("WindowsAuthenticator->UserNotEnabledException: " + parameters.Domain + "\\" + parameters.UserName + ", IP:" + parameters.HostIp);
                        throw new PrireNor.Defs.UserNotEnabledException(parameters.Domain, parameters.UserName, ref errorMessage);
                    }

                    // Calls the direct overload with forceLog false.
                    AddToAuthenticationLog(dbUser.Id, dbUser.Domain, dbUser.UserName, parameters.HostIp,
                    AuthenticationLogEventType.OnLogin, AuthenticationLogEventSubType.None, false);

                    // The session is issued only after the code is accepted and the user is
                    // confirmed enabled.
                    SessionValidationMethod.AuthenticateRequest(parameters, WindowsSettings.SessionTimeoutInMinutes, WindowsSettings.CookieType,
                      httpContext, FormsAuthenticationCookieName);

                    response.Authenticate = true;
                    response.CredentialsSuccess = true;
                    response.IsMultiFactorAuthenticationEnabled = false;

                    _authenticationLogger.TraceInfo("END: WindowsAuthenticator->authenticate: " + parameters.Domain + "\\" + parameters.UserName + ", IP:" + parameters.HostIp);

                }
                else if (resultValidateCode.HasError)
                {
                    // Reports a failed validation with a fixed error response instead of a normal
                    // wrong-code result.
                    SetErrorResponseMFA(response, resultValidateCode.ErrorMessage, "Error validating if the code can be sent");
                }
                else
                {
                    // A wrong code writes two audit rows: a failed attempt with forceLog true, and
                    // an invalid-policy entry.
                    AddToAuthenticationLog(dbUser.Id, dbUser.Domain, dbUser.UserName, parameters.HostIp,
                        AuthenticationLogEventType.OnFailedLogin, AuthenticationLogEventSubType.FailedAttempt, true);

                    AddToAuthenticationLog(dbUser.Id, dbUser.Domain, dbUser.UserName, parameters.HostIp,
                        AuthenticationLogEventType.OnFailedLogin, AuthenticationLogEventSubType.InvalidPolicy);

                    // CredentialsSuccess keeps its default value, so the caller sees neither
                    // success nor a pending second factor.
                    response.Authenticate = false;

                    _authenticationLogger.TraceInfo("WindowsAuthenticator->Invalid Verification Code: " + parameters.Domain + "\\" + parameters.UserName + ", IP:" + parameters.HostIp);
                }
            }
            else
            {
                // An invalid or missing MFA cookie ends the flow before any user lookup.
                SetErrorResponseMFA(response, resultValidateCookie.Error, "Error validating the cookie");
            }

            return response;
        }

        #region Authentication with Windows API

        /// <summary>
        /// Returns true when Windows accepts the logon. It throws when no user record exists or
        /// when logon fails with both names present, and returns false only when logon fails with
        /// an empty domain or user name. The caller's parameters object is changed to the stored
        /// names.
        /// </summary>
        private bool AuthenticateWithWindowsApi(PrireNor.Defs.Authentication.CredentialsFromUser parameters, ref string errorMessage)
        {
            _authenticationLogger.TraceInfo("BEGIN: WindowsAuthenticator->AuthenticateWithWindowsApi. " + parameters.Domain + "\\" + parameters.UserName + ", IP:" + parameters.HostIp + ".");

            _util.TryGetUserForAuthentication(parameters.Domain, parameters.UserName, out CUser dbUser);

            if (dbUser == null)
            {
                this.AddToAuthenticationLog(new AuditLogInfo(parameters.Domain, parameters.UserName, parameters.HostIp,
                 EventSubType.Authentication.OnFailedLoginFailedAttempt),
                 AuthenticationLogEventType.OnFailedLogin,
                 AuthenticationLogEventSubType.UserNotFound);
                _authenticationLogger.TraceError("WindowsAuthenticator->UserNotFoundException: " + parameters.Domain + "\\" + parameters.UserName + ", IP:" + parameters.HostIp + ".");
                throw new PrireNor.Defs.UserNotFoundException(parameters.Domain, parameters.UserName, ref errorMessage);
            }

            // Replaces the typed names with the stored ones, so both LogonUser and the caller work
            // with the record's spelling.
            parameters.Domain = dbUser.Domain;
            parameters.UserName = dbUser.UserName;

            IntPtr phToken = IntPtr.Zero;
            
            // The literals equal Logon32LogonNetwork and Logon32ProviderDefault; the token is used
            // only to prove the logon succeeded.
            if (WindowsApi.LogonUser(parameters.UserName, parameters.Domain, parameters.Password, 3, 0, ref phToken))
            {
                // The token is closed at once because no impersonation follows.
                if (phToken != IntPtr.Zero)
                {
                    WindowsApi.CloseHandle(phToken);
                }
                _authenticationLogger.TraceInfo("END: WindowsAuthenticator->AuthenticateWithWindowsApi. " + parameters.Domain + "\\" + parameters.UserName + ", IP:" + parameters.HostIp + ".");
                return true;
            }
            else if (!string.IsNullOrEmpty(parameters.Domain) && !string.IsNullOrEmpty(parameters.UserName))
            {
                _authenticationLogger.TraceError("WindowsAuthenticator->UserInvalidCredentialException: " + parameters.Domain + "\\" + parameters.UserName + ", IP:" + parameters.HostIp + ".");
                throw new PrireNor.Defs.UserInvalidCredentialException(parameters.Domain, parameters.UserName, ref errorMessage);
            }

            _authenticationLogger.TraceInfo("END: WindowsAuthenticator->AuthenticateWithWindowsApi. " + parameters.Domain + "\\" + parameters.UserName + ", IP:" + parameters.HostIp + ".");
            return false;
        }

        /// <summary>
        /// Determines if user already was authenticated
        /// </summary>
        /// <param name="httpContext">Current http Context</param>
        /// <returns>Boolean value</returns>
        private bool IsAlreadyAuthenticated(HttpContext httpContext)
        {
            // The null-conditional operator makes a missing User or Identity count as not
            // authenticated.
            return (httpContext.User?.Identity != null && 
                httpContext.User.Identity.IsAuthenticated);
        }


        #endregion



        /// <summary>
        /// Clears all three flags and sets the same fixed ErrorMessage text for every MFA error.
        /// </summary>
        private void SetErrorResponseMFA(PrireNor.Defs.Authentication.AuthenticatorResponse response, string errorMessage, string genericError)
        {
            response.Authenticate = false;
            response.CredentialsSuccess = false;
            response.IsMultiFactorAuthenticationEnabled = false;

            response.ErrorMessage = "error";
        }
    }
}
