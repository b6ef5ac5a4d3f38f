/*
 * Implements HTTP Basic session validation: the Authorization header's Base64 credential is
 * decoded into an account name and password, and the account is checked against stored
 * authentication data. ValidateRequest first compares the raw header token with a token cached per
 * user GUID. A match creates the principal directly; a mismatch runs the full Authenticate path
 * and caches the token on success. Authenticate loads the user and its decrypted authentication
 * record, applies lock and expiry rules before comparing passwords, and then either counts a
 * failure (possibly locking the account) or registers a success. Rule failures surface as
 * exceptions rather than a false result, and changed lock and expiry flags are written back
 * through PersistAuthenticationInfo.
 */
using System;
using System.Security.Principal;
using System.Web;
using PrireNor.Authentication.Authenticator;
using PrireNor.Authentication.Cache;
using PrireNor.Authentication.PasswordPolicy;
using PrireNor.Authentication.Util;
using PrireNor.Commons;
using PrireNor.Commons.Encrypt;
using PrireNor.Defs;
using PrireNor.Defs.Authentication;
using PrireNor.Organization;
using Prirenor.Interfaces.AuthLog;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Services.Forms;
using PrireNor.Log;
using PrireNor.Authentication.Options;
using Prirenor.Trace;
using System.Web.Configuration;
using Prirenor.MD.Services.Metadata;

namespace PrireNor.Authentication.SessionValidationMethod.Basic
{
    /// <summary>
    /// The attribute gives this class a lifetime-scoped default registration; the options read in
    /// the constructor stay with the instance for its whole life.
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.LifetimeScoped)]
    public class HttpBasicMethod : ISessionValidationMethod
    {
        #region ADO.NET Field names

        /// <summary>
        /// Column names used to index the DataRow returned by GetAuthenticationInfo in
        /// LoadAuthenticationInfo; a name missing from that row makes the DataRow indexer throw.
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

        /// <summary>
        /// Read once in the constructor; supplies the logging switch, lock settings, lockout
        /// duration, password expiration days and maximum logon attempts used by the validation
        /// helpers.
        /// </summary>
        private readonly PrirenorOptions _prirenorOptions;
        private readonly IPasswordPolicyService _passwordPolicyService;
        private readonly IAuthenticatorFactory _authenticatorFactory;
        private readonly ICacheAuthenticationControl _cacheControl;
        private readonly IAuthenticationUtilities _authUtil;
        /// <summary>
        /// Created in the constructor rather than injected, and bound to the authentication trace.
        /// </summary>
        private readonly IAuthenticationLogger _authenticationLogger;
        private readonly IMetadataRelationalFacade _relationalMetadata;
        /// <summary>
        /// Supplies the raw Authorization header value that GetAuthTokenFromBasicHeader parses for
        /// every header read in this class.
        /// </summary>
        private readonly IHttpBasicMethodUtils _basicMethodUtils;
        /// <summary>
        /// Decrypts stored passwords and secret data on load, re-encrypts them on write, and
        /// reports which encryption prefix a stored password carries.
        /// </summary>
        private readonly IEncryptionService _encryptionService;

        #endregion

        #region Construct

        public HttpBasicMethod(IAuthenticatorFactory authenticatorFactory, ICacheAuthenticationControl cacheControl, IAuthenticationUtilities authUtil, IMetadataRelationalFacade relationalMetadata, IOptionsManager optionsManager,IPasswordPolicyService passwordPolicyService, IHttpBasicMethodUtils basicMethodUtils, IEncryptionService encryptionService)
        {
            _prirenorOptions = optionsManager.GetOptions<PrirenorOptions>();
            _authenticatorFactory = authenticatorFactory;
            _cacheControl = cacheControl;
            _authUtil = authUtil;
            _relationalMetadata = relationalMetadata;
            _passwordPolicyService = passwordPolicyService;
            _basicMethodUtils = basicMethodUtils;
            _encryptionService = encryptionService;
            _authenticationLogger = new AuthenticationLogger(optionsManager,PrireNorTraces.Authentication);
        }

        #endregion

        #region public methods

        /// <summary>
        /// Authenticate method of HttpBasicMethod class
        /// </summary>
        /// <param name="credentialsUser">CredentialsFromUser class object</param>
        /// <param name="expirationTimeInMinutes">Authentication cookie's expiration time in minutes</param>
        /// <param name="cookieType">Indicate if it is a session cookie or a persitent cookie</param>
        /// <param name="httpContext">Context of the HTTP request</param>
        /// <param name="cookieName">Authentication cookie's name</param>
        public void AuthenticateRequest(CredentialsFromUser credentialsUser, int expirationTimeInMinutes, PrireNor.Defs.Authentication.CookieType cookieType, HttpContext httpContext, string cookieName)
        {
          
                // Domain, user name and password must all be non-empty; otherwise the call does
                // nothing. Authenticate's boolean result is not passed back, but its exceptions
                // for an unknown, disabled, locked or expired user propagate to the caller.
                if (!string.IsNullOrEmpty(credentialsUser.Domain) && !string.IsNullOrEmpty(credentialsUser.UserName) && !string.IsNullOrEmpty(credentialsUser.Password))
                {
                    Authenticate(credentialsUser.Domain, credentialsUser.UserName, credentialsUser.Password, credentialsUser.HostIp, httpContext);
                }
        }
     

        /// <summary>
        ///     Gets the Current user's Domain and UserName.
        /// </summary>
        /// <param name="httpContext">The Http Context</param>
        /// <param name="cookieName">is the cookie's name</param>
        /// <returns>
        ///     Domain and Username of the current user
        /// </returns>
        public string CurrentDomainAndUsername(HttpContext httpContext, string cookieName = null)
        {
            // Empty when the request has no Basic token; the colon check below then returns that
            // empty string unchanged.
            var decodeToken = GetDecodeToken(httpContext);
            var domainUser = "";

            if (!decodeToken.Contains(":"))
            {
                return decodeToken;
            }

            // Only the part before the first colon is kept, so a decoded token a:b:c yields a; in
            // the Basic format everything after that colon is the password.
            domainUser = decodeToken.Substring(0, decodeToken.IndexOf(":"));

            return domainUser;
        }

        /// <summary>
        /// Close session of user
        /// </summary>
        /// <param name="sourceLogout">From where the user has closed session</param>
        /// <param name="httpContext">Context of the HTTP request</param>
        /// <param name="cookieName"></param>
        public void InvalidateSession(string sourceLogout, HttpContext httpContext, string cookieName = null)
        {
            var domainAndUser = CurrentDomainAndUsername(httpContext);

            var domain =  _authUtil.ExtractDomain(domainAndUser);
            var userName = _authUtil.ExtractUsername(domainAndUser);
            var user = _authUtil.GetUserForAuthentication(domain, userName);
            // Logging out only removes the cached Base64 token for the user's GUID, so the next
            // ValidateRequest finds no cache match and runs the full password check again.
            _cacheControl.RemoveUserBase64ForBasicAuthentication(user.UserGuid.ToString());
            
        }


        /// <summary>
        /// This method is to verify whether activity validation was already done for the current request.
        /// </summary>
        /// <param name="httpContext"></param>
        /// <param name="expirationTimeInMinutes"></param>
        /// <param name="cookieType"></param>
        /// <param name="cookieName"></param>
        /// <param name="isFormsAuthentication"></param>
        /// <returns></returns>
        public SessionValidationMethodResponse ValidateRequest(int expirationTimeInMinutes, PrireNor.Defs.Authentication.CookieType cookieType, HttpContext httpContext, string cookieName, bool isFormsAuthentication)
        {
            
            // IsAuthenticated stays false when no user matches the header, and UserIdentity is
            // always empty for this method.
            var sessionValidationResponse = new SessionValidationMethodResponse();

            GetBasicAuthenticator();

            // Domain and user name are taken from the Basic header on every request, because this
            // scheme carries no session cookie.
            var domainAndUsername = CurrentDomainAndUsername(httpContext);

            var userDomain = _authUtil.ExtractDomain(domainAndUsername);
            var UserName = _authUtil.ExtractUsername(domainAndUsername);

            sessionValidationResponse.UserDomain = userDomain;
            sessionValidationResponse.UserName = UserName;
            sessionValidationResponse.UserIdentity = "";

            var user = _authUtil.GetUserForAuthentication(userDomain, UserName);

            if (user != null)
            {
                // The raw Base64 parameter, not the decoded text, is what gets compared with and
                // stored in the cache.
                var authorizationUserBase64 = GetAuthTokenFromBasicHeader(httpContext.Request);
                var cacheUserBase64 = _cacheControl.GetUBase64ForBasicAuthentication(user.UserGuid.ToString());

                // A cache hit means this exact header already passed a full check for this user,
                // so the password is not verified again; any change in the header, including a new
                // password, misses the cache.
                sessionValidationResponse.IsAuthenticated = authorizationUserBase64.Equals(cacheUserBase64);

                if (!sessionValidationResponse.IsAuthenticated)
                {
                    var hostIp = GetHostIpFromRequest(httpContext.Request);
                    // The header is decoded again to recover the password, which is everything
                    // after the first colon: a decoded a:b:c gives the password b:c, matching how
                    // CurrentDomainAndUsername split off the name.
                    var userToken = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(authorizationUserBase64));
                    var password = userToken.Substring(userToken.IndexOf(":") + 1);


                    // Full check against stored data; rule violations throw out of ValidateRequest
                    // instead of returning false.
                    sessionValidationResponse.IsAuthenticated = Authenticate(sessionValidationResponse.UserDomain, sessionValidationResponse.UserName, password, hostIp, httpContext);
                
                    if (sessionValidationResponse.IsAuthenticated)
                    {
                        // Only successful checks are cached, so a wrong password is verified
                        // again, and counted as a failure, on every request.
                        _cacheControl.SetUserBase64ForBasicAuthentication(user.UserGuid.ToString(),authorizationUserBase64);
                    }
                }
                else
                {
                    // On a cache hit the principal is built with an empty identity and without
                    // reading the stored authentication record.
                    AuthenticationTools.CreatePrincipal(sessionValidationResponse.UserDomain, sessionValidationResponse.UserName, "", httpContext);
                }
            }

            return sessionValidationResponse;
        }


        /// <summary>
        /// This method returns the Principal object whose User Identity is equal to "userIdentity".
        /// The parameter "cookieName" it is not used.
        /// </summary>
        /// <param name="userIdentity">It is the userIdentity to search.</param>
        /// <param name="cookieName">It is not used</param>
        /// <returns>principal </returns>
        public IPrincipal GetPrincipalByUserIdentity(string userIdentity, string cookieName)
        {
            return null;
        }

        /// <summary>
        /// Retrieve xsrfToken by domain and username.
        /// </summary>
        /// <param name="httpContext">current Http Context</param>
        /// <param name="cookieName">cookie name</param>
        /// <returns></returns>
        public string GetXSRFToken(HttpContext httpContext, string cookieName)
        {

            string xsrfToken = null;

            // The account name comes from the Basic header, so a request without one yields a null
            // token.
            string domainAndUsername = CurrentDomainAndUsername(httpContext, cookieName);

            if (!string.IsNullOrEmpty(domainAndUsername))
            {
                // The encrypted value is cached per domain-and-user string, so repeated calls
                // return the same token until the cache entry lapses.
                string encryptedDomainAndUsername = _cacheControl.GetEncryptedDataByDomainAndUsername(domainAndUsername);

                if (string.IsNullOrEmpty(encryptedDomainAndUsername))
                {
                    // On a cache miss the value is encrypted together with the instant seven days
                    // from now in UTC, then stored under the domain-and-user key with the argument
                    // 240.
                    encryptedDomainAndUsername = _authUtil.EncryptData(domainAndUsername, DateTime.UtcNow.AddDays(7));
                    _cacheControl.StoreEncryptedDataByDomainAndUsername(domainAndUsername, encryptedDomainAndUsername, 240);
                }

                xsrfToken = encryptedDomainAndUsername;
            }
            return xsrfToken;
        }

        /// <summary>
        /// Gets the X request with (XSRF) token from the Http Context..
        /// </summary>
        /// <param name="request">The Http Context</param>
        /// <returns>The xsrf token</returns>
        public string GetAuthTokenFromBasicHeader(HttpRequest request)
        {
            string token = null;
            // Null when the request has no Authorization header, in which case this method returns
            // null.
            string authorizationHeader = _basicMethodUtils.GetValueFromHttpHeaderKey(request);

            if (authorizationHeader != null)
            {
                // AuthenticationHeaderValue.Parse throws a FormatException for a header value it
                // cannot read, and that exception is not caught here.
                System.Net.Http.Headers.AuthenticationHeaderValue tokenHeader = System.Net.Http.Headers.AuthenticationHeaderValue.Parse(authorizationHeader);

                // Only the Basic scheme is accepted, compared without regard to case; a header
                // such as Bearer xyz yields null.
                if (tokenHeader.Scheme.Equals("Basic", StringComparison.OrdinalIgnoreCase) && tokenHeader.Parameter != null)
                {
                    token = tokenHeader.Parameter;
                }
            }
            return token;
        }

        /// <summary>
        /// Gets the HttpBasic authenticator that will be used.
        /// </summary>
        /// <returns>A HttpBasic authenticator</returns>
        private HttpBasicAuthenticator GetBasicAuthenticator()
        {
            // The as cast yields null when the factory returns an authenticator of another type.
            return _authenticatorFactory.GetInstance(EAuthenticationType.HttpBasic) as HttpBasicAuthenticator;
        }

        /// <summary>
        /// Gets the host IP from the Http Request..
        /// </summary>
        /// <param name="request">The Http Request</param>
        /// <returns>The host Ip</returns>
        public string GetHostIpFromRequest(HttpRequest request)
        {
            // A null request gives empty values, which are turned into the loopback address below.
            string hostIp = request != null ? request.UserHostAddress : "";
            string hostName = request != null ? request.UserHostName : "";

            // Falls back to the host name when no address is reported.
            if (string.IsNullOrEmpty(hostIp))
            {
                hostIp = hostName;
            }
            if (string.IsNullOrEmpty(hostIp) || hostIp.Equals("::1"))
            {
                hostIp = "127.0.0.1";
            }
            return hostIp;
        }

        /// <summary>
        /// Authenticate method of HttpBasicMethod class by user validation
        /// </summary>
        /// <param name="domain">User's domain</param>
        /// <param name="username">Username for log on</param>
        /// <param name="password">Password associated with the user</param>
        /// <param name="hostIp">Host ip aempting to authenticate</param>
        /// <param name="httpContext">Context of the HTTP request</param>
        /// <returns></returns>

        private bool Authenticate(string domain, string userName, string password, string hostIp, HttpContext httpContext)
        {
            var response = false;
            var errorMessage = "";
            // The user is looked up here even when the caller already fetched it, so this method
            // does not depend on its caller's lookup.
            var user = _authUtil.GetUserForAuthentication(domain, userName);

            if (user == null)
            {
                // Missing or disabled users throw before any password work; errorMessage is passed
                // by ref to the exception constructors.
                throw new UserNotFoundException(domain, userName, ref errorMessage);
            }

            if (!user.Enabled)
            {
                throw new UserNotEnabledException(domain, userName, ref errorMessage);
            }

            
            // Passing false skips the pending-request lookup, which the login check does not use.
            var authInfo = LoadAuthenticationInfo(user.Id, false);

            // The candidate password is encrypted before comparison only when the stored value
            // carries the CRYPT_2_PRIRENOR prefix; for any other prefix the plain candidate is
            // compared directly.
            string passwordEncrypted = _encryptionService.GetEncryptionPrefix(authInfo.Password) == ECryptType.CRYPT_2_PRIRENOR ? _encryptionService
                                .EncryptData(password) : password;

            // Lock and expiry rules run before the password comparison, so a locked or expired
            // account throws even with the correct password, and no failed attempt is counted for
            // it.
            ValidateUserLocked(hostIp, user, authInfo, ref errorMessage);
            ValidateUserExpired(hostIp, user, authInfo, ref errorMessage);

            // String inequality here is an ordinal, case-sensitive comparison of the stored and
            // candidate values.
            if (authInfo.Password != passwordEncrypted)
            {
                // The stored counter is incremented first, while authInfo still holds the count
                // read before this attempt; ValidateLoginAttempts therefore adds one itself.
                _relationalMetadata.AuthenticationServices.IncrementFailedLogin(user.Id);
                AddToAuthenticationLog(user.Id, domain, user.UserName, hostIp, AuthenticationLogEventType.OnLogin, AuthenticationLogEventSubType.InvalidPassword);

                // May lock the account and throw, in which case the FailedAttempt log entry below
                // is never written.
                ValidateLoginAttempts(hostIp, user, authInfo, ref errorMessage);
                AddToAuthenticationLog(user.Id, domain, user.UserName, hostIp, AuthenticationLogEventType.OnLogin, AuthenticationLogEventSubType.FailedAttempt);

                response = false;
                _authenticationLogger.TraceInfo("Invalid password: " + domain + "\\" + userName + ", IP:" + hostIp);

            }
            else
            {
                _relationalMetadata.AuthenticationServices.RegisterSuccessfulLogin(user.Id);
                // Runs after the success has been registered, so an account whose password has
                // aged out still records the successful login but then throws as expired, and the
                // OnLogin entry below is skipped.
                ValidateExpiration(hostIp, user, authInfo, ref errorMessage);

                AddToAuthenticationLog(user.Id, user.Domain, user.UserName, hostIp, AuthenticationLogEventType.OnLogin, AuthenticationLogEventSubType.None);

                // The built credentials feed only the trace message below.
                var credentialsUser = BuildParameters(domain, userName, password, hostIp);
                // Sets the request principal with an empty identity, as the cache-hit path of
                // ValidateRequest does.
                AuthenticationTools.CreatePrincipal(domain, userName,"", httpContext);
                response = true;
                _authenticationLogger.TraceInfo("Authentication OK: " + credentialsUser.Domain + "\\" + credentialsUser.UserName + ", IP:" + credentialsUser.HostIp);

            }
            _authenticationLogger.TraceInfo("END: authenticate: " + domain + "\\" + userName + ", IP:" + hostIp);

            return response;
        }


        /// <summary>
        /// Save in log user information
        /// </summary>
        /// <param name="userId">user Id</param>
        /// <param name="domain">Current user domain</param>
        /// <param name="username">Current username</param>
        /// <param name="hostIp">Host ip</param>
        /// <param name="authEventLogtype"></param>
        /// <param name="authEventLogSubtype">Authentication subtype event</param>
        ///  <param name="forceLog">force log true or false</param>
        private void AddToAuthenticationLog(int userId, string domain, string username, string hostIp, AuthenticationLogEventType authEventLogtype, AuthenticationLogEventSubType authEventLogSubtype, bool forceLog = false)
        {
            // Events are written only when the option is on, unless forceLog is set;
            // ValidateLoginAttempts forces its MaxLoginAttempts event so it is recorded regardless
            // of the option.
            if (_prirenorOptions.LogAuthenticationEvents || forceLog)
            {
                // The cast expects the log manager to return a CAuthenticationLog for this log
                // type; any other type makes it throw InvalidCastException.
                var log = (CAuthenticationLog)CLogManager.getInstance().getLogger(LogType.AUTHENTICATION_LOG);

                log.IdUser = userId;
                log.Domain = domain;
                log.UserName = username;
                log.IpAddress = hostIp;
                log.IdAuthEventType = authEventLogtype;
                log.IdAuthEventSubType = authEventLogSubtype;

                log.commit();
            }
        }

        /// <summary>
        /// Build credentials from credential user
        /// </summary>
        /// <param name="Domain">Description: Current user domain</param>
        /// <param name="UserName">Description: Current username</param>
        /// <param name="Password">Description: Password</param>
        /// <param name="HostIp">Description: Host ip</param>
        /// <returns>A CredentialsFromUser object</returns>
        private CredentialsFromUser BuildParameters(string domain, string userName, string password, string hostIp)
        {
            var credentialUser = new CredentialsFromUser
            {
                Domain = domain,
                UserName = userName,
                Password = password,
                HostIp = hostIp
            };

            return credentialUser;
        }

        /// <summary>
        /// Gets the token and returns the decoded token.
        /// </summary>
        /// <param name="httpContext">The Http Context</param>
        /// <returns>The decoded token</returns>
        private string GetDecodeToken(HttpContext httpContext)
        {
            // A missing or non-Basic header gives an empty result rather than an error, but a
            // present parameter that is not valid Base64 makes Convert.FromBase64String throw a
            // FormatException.
            string token = GetAuthTokenFromBasicHeader(httpContext.Request);

            if (token == null)
            {
                return string.Empty;
            }

            return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(token));
        }

        /// <summary>
        /// Validate user to determine if it is expired
        /// </summary>
        /// <param name="hostIp">Host ip</param>
        /// <param name="user">A CUser object</param>
        /// <param name="authInfo">A CAuthentication information</param>
        /// <param name="errorMessage">Message error</param>
        private void ValidateUserExpired(string hostIp, CUser user, CAuthenticationInfo authInfo, ref string errorMessage)
        {
            // Checks the stored Expired flag; the default administrator is never blocked by it.
            if (authInfo.Expired && !authInfo.IsDefaultAdminUser)
            {
                _authenticationLogger.TraceError("UserExpiredAccountException: The account is expired, " + user.Domain + "\\" + user.UserName + ", IP: " + hostIp);
                throw new UserExpiredAccountException(user.Domain, user.UserName, ref errorMessage);
            }
        }

        /// <summary>
        /// Validate if the user is locked
        /// </summary>
        /// <param name="hostIp">Host ip</param>
        /// <param name="user">A CUser object</param>
        /// <param name="authInfo">A CAuthentication information</param>
        /// <param name="errorMessage">Message error</param>
        private void ValidateUserLocked(string hostIp, CUser user, CAuthenticationInfo authInfo, ref string errorMessage)
        {
            // With account locking disabled, a stored Locked flag is ignored entirely.
            if (_prirenorOptions.EnableLockAccount)
            {

                // The most recent lock-related event decides how a set Locked flag is treated.
                AuthLogInfo lastAuthLogInfo = _passwordPolicyService.GetLastLockedAccountEventByUser(authInfo.IdUser);

                // A LockedAccount event keeps the account locked with no time limit and applies to
                // the default administrator too.
                if (authInfo.Locked && lastAuthLogInfo != null && lastAuthLogInfo.AuthenticationLogEventSubType == AuthenticationLogEventSubType.LockedAccount)
                {
                    _authenticationLogger.TraceError("UserLockedAccountException: The user has the account locked, " + user.Domain + "\\" + user.UserName + ", IP: " + hostIp);
                    throw new UserLockedAccountException(user.Domain, user.UserName, ref errorMessage);
                }

                // A lock caused by too many attempts is temporary and never applies to the default
                // administrator; when neither event subtype matches, the Locked flag alone does
                // not block login.
                if (authInfo.Locked && lastAuthLogInfo != null && lastAuthLogInfo.AuthenticationLogEventSubType == AuthenticationLogEventSubType.MaxLoginAttempts && !authInfo.IsDefaultAdminUser)
                {
                    // Compared with local time: an account locked by attempts at 10:00 with a
                    // 30-minute duration unlocks from 10:30 on, and the cleared flag is written
                    // back before the password is checked.
                    if (lastAuthLogInfo.Date.AddMinutes(_prirenorOptions.AccountLockoutDuration) <= System.DateTime.Now)
                    {
                        authInfo.Locked = false;
                        PersistAuthenticationInfo(authInfo);
                    }
                    else
                    {
                        _authenticationLogger.TraceError("UserLockedAccountException: The user has the account locked, " + user.Domain + "\\" + user.UserName + ", IP: " + hostIp);

                        throw new UserLockedAccountException(user.Domain, user.UserName, ref errorMessage);
                    }
                }
            }
        }

        /// <summary>
        /// Validate if the user is expired
        /// </summary>
        /// <param name="hostIp">Host ip</param>
        /// <param name="user">A CUser object</param>
        /// <param name="authInfo">A CAuthentication information</param>
        /// <param name="errorMessage">Message error</param>
        private void ValidateExpiration(string hostIp, CUser user, CAuthenticationInfo authInfo, ref string errorMessage)
        {
            // With 90 configured days, a password last changed 91 days ago is past the limit. The
            // flag is persisted before the throw, so later logins already fail in
            // ValidateUserExpired.
            if (authInfo.LastChangePassword.AddDays(_prirenorOptions.PasswordExpirationTime) < DateTime.Now && !authInfo.IsDefaultAdminUser)
            {
                authInfo.Expired = true;
                PersistAuthenticationInfo(authInfo);

                _authenticationLogger.TraceError("UserExpiredAccountException: The account is expired, " + user.Domain + "\\" + user.UserName + ", IP: " + hostIp);

                throw new UserExpiredAccountException(user.Domain, user.UserName, ref errorMessage);
            }
        }

        /// <summary>
        /// Validate the login attempts
        /// </summary>
        /// <param name="hostIp">Host ip</param>
        /// <param name="user">A CUser object</param>
        /// <param name="authInfo">A CAuthenticationInfo object</param>
        /// <param name="errorMessage">Message error</param>
        private void ValidateLoginAttempts(string hostIp, CUser user, CAuthenticationInfo authInfo, ref string errorMessage)
        {
            // FailedLoginAttempts was read before IncrementFailedLogin, so adding one counts the
            // current failure: with a maximum of 3, a loaded count of 2 locks the account now. The
            // default administrator is never locked here.
            if (!authInfo.IsDefaultAdminUser && authInfo.FailedLoginAttempts + 1 >= _prirenorOptions.MaxLogonAttempts)
            {
                authInfo.Locked = true;
                PersistAuthenticationInfo(authInfo);

                _authenticationLogger.TraceError("UserLockedAccountException: The user has the account locked, " + user.Domain + "\\" + user.UserName + ", IP: " + hostIp);
                // forceLog true records this event even when authentication logging is off;
                // ValidateUserLocked looks for a MaxLoginAttempts event to time the lockout.
                AddToAuthenticationLog(user.Id, user.Domain, user.UserName, hostIp, AuthenticationLogEventType.OnLogin, AuthenticationLogEventSubType.MaxLoginAttempts, true);
                throw new UserLockedAccountException(user.Domain, user.UserName, ref errorMessage);
            }
        }

        /// <summary>
        /// Load authentication information
        /// </summary>
        /// <param name="idUser">Current user Id</param>
        /// <returns>CAuthenticationInfo object</returns>
        public CAuthenticationInfo LoadAuthenticationInfo(int idUser)
        {
            // The public overload always includes any pending user request.
            return LoadAuthenticationInfo(idUser, true);
        }

        /// <summary>
        /// Load authentication information
        /// </summary>
        /// <param name="idUser">Current user Id</param>
        /// <param name="getPendingRequests">boolean</param>
        /// <returns>CAuthenticationInfo object</returns>
        private CAuthenticationInfo LoadAuthenticationInfo(int idUser, bool getPendingRequests)
        {
            // IdUser is set before the lookup, so a missing row still returns an object carrying
            // the id, with every other field at its default.
            CAuthenticationInfo authenticationInfo = new CAuthenticationInfo();
            authenticationInfo.IdUser = idUser;
            System.Data.DataRow authenticationRow = _relationalMetadata.AuthenticationServices.GetAuthenticationInfo(idUser);

            if (authenticationRow != null)
            {
                // Password and secret fields are held decrypted in memory;
                // PersistAuthenticationInfo encrypts them again when writing.
                authenticationInfo.Password = _encryptionService.DecryptData(authenticationRow[ColumnName].ToString());
                authenticationInfo.SecretAnswer = _encryptionService.DecryptData(authenticationRow[SecretAnswer].ToString());
                authenticationInfo.SecretQuestion = _encryptionService.DecryptData(authenticationRow[SecretQuestion].ToString());
                // Convert.ToBoolean, ToDateTime and ToInt32 throw InvalidCastException when the
                // column holds DBNull.
                authenticationInfo.Locked = Convert.ToBoolean(authenticationRow[Locked]);
                authenticationInfo.Expired = Convert.ToBoolean(authenticationRow[Expired]);
                authenticationInfo.LastLogonDate = Convert.ToDateTime(authenticationRow[LastLogonDate]);
                authenticationInfo.LastChangePassword = Convert.ToDateTime(authenticationRow[LastChangePasswordDate]);
                authenticationInfo.FailedLoginAttempts = Convert.ToInt32(authenticationRow[FailedLoginAttempts]);
                if (getPendingRequests)
                {
                    // A null result means no pending request; otherwise only its id, date and
                    // observation are copied.
                    var oUserRequest = _relationalMetadata.AuthenticationServices.GetUserPendingRequest(idUser);
                    if (oUserRequest != null)
                    {
                        authenticationInfo.UserPendingRequest = new CAuthenticationInfo.CUserPendingRequest()
                        {
                            IdUser = oUserRequest.IdUser,
                            RequestDate = oUserRequest.RequestDate,
                            Observation = oUserRequest.Observation,
                        };
                    }
                }
            }
            return authenticationInfo;
        }

        /// <summary>
        /// Persist the user's information
        /// </summary>
        /// <param name="oAuthInfo">CAuthenticationInfo object</param>
        public void PersistAuthenticationInfo(CAuthenticationInfo oAuthInfo)
        {
            // The stored state is reloaded and compared with the caller's object, and nothing is
            // written when Equals reports them equal.
            var authInfo = LoadAuthenticationInfo(oAuthInfo.IdUser);
            var mustUpdate = !authInfo.Equals(oAuthInfo);
            // True when the password text differs from the stored one.
            var resetTracePass = !authInfo.Password.Equals(oAuthInfo.Password);

            if (mustUpdate)
            {
                // Clearing the expired flag also sets resetTracePass, even if the password is
                // unchanged.
                if (authInfo.Expired && !oAuthInfo.Expired)
                {
                    resetTracePass = true;
                }

                // Every field is written, not just the changed ones: the password and answer with
                // the default encryption, and the question with CRYPT_4_PRIRENOR.
                _relationalMetadata.AuthenticationServices.UpdateAuthenticationInfo(oAuthInfo.IdUser, _encryptionService.EncryptData(oAuthInfo.Password), _encryptionService.EncryptData(oAuthInfo.SecretQuestion, ECryptType.CRYPT_4_PRIRENOR), _encryptionService.EncryptData(oAuthInfo.SecretAnswer), oAuthInfo.Locked, oAuthInfo.Expired, resetTracePass);

            }
        }

        #endregion

    }
}
