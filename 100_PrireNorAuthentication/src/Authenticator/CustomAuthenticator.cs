/*
 * Authenticates users by handing each request to an external authentication class, loaded by
 * reflection from a component that the custom options store as bytes. On first use the component
 * bytes are hashed with SHA-256 and compared with a hash saved beside the component file. When no
 * hash is saved or the hashes differ, the DLL is rewritten from the bytes and the new hash is
 * saved. The assembly is then loaded and the configured class is created once per authenticator
 * instance. Authenticate, log-off and password-change calls find methods on that object by name
 * and parameter types, and pass a by-ref error string through the argument array. Failures thrown
 * inside those methods become the platform's authentication exceptions, while cookies and session
 * checks are delegated to a session validation method resolved for the custom type.
 */
using PrireNor.Authentication.SessionValidationMethod;
using PrireNor.Authentication.Util;
using PrireNor.Defs;
using PrireNor.Defs.Authentication;
using PrireNor.Log;
using PrireNor.Organization;
using Prirenor.DA.Exceptions;
using Prirenor.Interfaces.AuthLog;
using Prirenor.MD.Services.Forms;
using Prirenor.Settings;
using Prirenor.Trace;
using Prirenor.UtilCommon;
using Prirenor.Injection.Attributes;
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Web;
using PrireNor.Authentication.Options;

namespace PrireNor.Authentication.Authenticator
{
    /// <summary>
    /// Registered with a lifetime-scoped default, so the custom object cached in _realObject
    /// belongs to this authenticator instance and is created at most once while loading succeeds.
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.LifetimeScoped)]
    internal class CustomAuthenticator : BaseAuthenticator<CustomOptions>, IAuthenticator
    {
        /// <summary>
        /// Name under which the component bytes from the options are written into the
        /// custom-authentication folder before being loaded with Assembly.LoadFrom.
        /// </summary>
        const string CustomAuthenticationFilename = "Prirenor.Custom.Authenticator.dll";
        /// <summary>
        /// Holds the uppercase hex SHA-256 of the component bytes last written to disk, so the DLL
        /// is rewritten only when the configured bytes change.
        /// </summary>
        const string CustomMd5HashFilename = "Prirenor.Custom.Authenticator.hash";
        /// <summary>
        /// Resource key for the message used when the class cannot be found; the fallback format
        /// below takes CustomComponent as {0} and the configured class name as {1}.
        /// </summary>
        private const string NoClassInAssemblyResource = "CAuthenticManager_NoClassInAssembly";
        private const string NoClassInAssemblyMessage = "The referenced authentication component {0} does not contain the class {1}";

        private const String LogoffMethodName = "logOff";
        private const String ChangePasswordMethodName = "changePassword";
        /// <summary>
        /// Type.GetType on this name yields the by-ref string type, so GetMethod matches a custom
        /// method whose last parameter is declared ref or out string.
        /// </summary>
        private const string StringReferenceType = "System.String&";
        /// <summary>
        /// Method names are matched case-sensitively against public methods of the custom class, so
        /// the custom class must use exactly this casing.
        /// </summary>
        private const String AuthenticateMethodName = "authenticate";
        private const string ComponentFailedMessage = "The custom authentication component or the custom authentication class has not been specified";
        private const string CustomComponent = "Custom component";


        /// <summary>
        /// Null until RealObject is first read; if loading throws, it stays null and the next
        /// access tries again.
        /// </summary>
        private object _realObject = null;

        private readonly IAuthenticatorSessionValidationMethodResolver _sessionValidationMethodFactory;
        private readonly IAuthenticationUtilities _util;
        private readonly IAuthenticationLogger _authenticationLogger;
        private readonly IOptionsManager _optionsManager;

        /// <summary>
        /// Returned by ActiveDomain and passed to the multiple-authenticator domain check in
        /// authenticate.
        /// </summary>
        protected string _activeDomain;

        public EAuthenticationType AuthenticationType => EAuthenticationType.Custom;

        public EAuthenticationSubType AuthenticationSubType => EAuthenticationSubType.Unknown;

        /// <summary>
        /// Resolved from the factory on each access rather than cached.
        /// </summary>
        public ISessionValidationMethod SessionValidationMethod => _sessionValidationMethodFactory.GetInstance(AuthenticationType);

        /// <summary>
        /// Lazy load: the first read runs GetCustomAuthenticationObject, which may write files to
        /// disk and load an assembly; later reads reuse the stored instance.
        /// </summary>
        private object RealObject => _realObject ?? (_realObject = GetCustomAuthenticationObject());

        public virtual CustomOptions CustomSettings
        {
            get
            {
                // Options loaded by the base class under the "CUSTOMAUTHOPT" cache prefix.
                return BaseSettings;
            }
        }

        public bool ShowDetailedAuthenticationErrorMessages => CustomSettings.ShowDetailedAuthenticationErrorMessages;

        public int SessionTimeoutInMinutes => CustomSettings.SessionTimeoutInMinutes;

        public bool IsFormsAuthenticationEnabled => CustomSettings.FormsAuthenticationEnabled;

        /// <summary>
        /// Null when forms authentication is off, and this null is what the session validation
        /// calls receive as the cookie name.
        /// </summary>
        public string FormsAuthenticationCookieName => CustomSettings.FormsAuthenticationEnabled ? CustomSettings.FormsAuthenticationCookieName : null;

        public string FormsAuthenticationCookieDomain => CustomSettings.FormsAuthenticationEnabled ? CustomSettings.FormsAuthenticationCookieDomain : null;

        public string FormsAuthenticationRedirectLoginPage => CustomSettings.FormsAuthenticationEnabled ? CustomSettings.FormsAuthenticationRedirectLoginPage : null;

        public string ActiveDomain => _activeDomain;

        public CookieType CookieType => CustomSettings.CookieType;

        public CustomAuthenticator(IOptionsManager optionsManager,
            IAuthenticatorSessionValidationMethodResolver sessionValidationMethodFactory,
            IAuthenticationUtilities util)
            : base(optionsManager,
                new BaseAuthenticatorMetadata { OptionsCachePrefix = "CUSTOMAUTHOPT" })
        {
            _optionsManager = optionsManager;
            _sessionValidationMethodFactory = sessionValidationMethodFactory;
            _util = util;
            // The logger is built here from the options manager rather than injected, using the
            // authentication trace category.
            _authenticationLogger = new AuthenticationLogger(optionsManager, PrireNorTraces.Authentication);
        }

        /// <summary>
        /// Finds the stored user, calls the custom authenticate(domain, user, password, ref error)
        /// and, on success, opens a session. The response carries the stored domain and user name,
        /// and errorMessage receives whatever the custom method wrote.
        /// </summary>
        public AuthenticatorResponse authenticate(CredentialsFromUser parameters, HttpContext httpContext, ref string errorMessage)
        {
            _authenticationLogger.TraceInfo("BEGIN: CustomAuthenticator->authenticate: " + parameters.Domain + "\\" + parameters.UserName +
                                            ", IP:" + parameters.HostIp);
            var authenticatorResponse = new AuthenticatorResponse();

            try
            {
                Type type = RealObject.GetType();
                // The signature must match exactly: three strings and a by-ref string. If it does
                // not, method is null and the response is returned with Authenticate false and no
                // exception.
                MethodInfo method = type.GetMethod(AuthenticateMethodName,
                                                    new Type[]
                                                    {
                                                        typeof(string), typeof(string), typeof(string),
                                                        Type.GetType(StringReferenceType)
                                                    });

                if (method != null)
                {
                    //Get the Domain where the user exists
                    CUser user = _util.GetUserForAuthentication(parameters.Domain, parameters.UserName);
                    
                    // Applies the multiple-authenticator domain check to the looked-up user
                    // against ActiveDomain; a failing check throws before the null check below.
                    if (_util.TheUserNotBelongToMultipleAuthenticatorDomain(user, ActiveDomain))
                    {
                        throw new TheUserNotBelongToMultipleAuthenticatorDomain(ActiveDomain, user.Domain, user.UserName, ref errorMessage);
                    }

                    if (user == null)
                    {
                        _authenticationLogger.TraceError("CustomAuthenticator->UserNotFoundException: Class:" + type.FullName + ", MethodInfo:" + method.Name +
                                                         ", Parameters:" + parameters.Domain + @"\" + parameters.UserName +
                                                         ", Location:" + type.Assembly.Location + ", IP:" + parameters.HostIp);
                        // Thrown directly, so it is not caught by the TargetInvocationException
                        // handler and reaches the caller unchanged.
                        throw new UserNotFoundException(parameters.Domain, parameters.UserName, ref errorMessage);
                    }
                    // Replaces the typed domain and name with the stored user's values, so the
                    // custom class, the session and the response all use the same identity.
                    parameters.Domain = user.Domain;
                    parameters.UserName = user.UserName;
                    authenticatorResponse.Domain = user.Domain;
                    authenticatorResponse.UserName = user.UserName;

                    // The current errorMessage goes in slot 3; reflection writes the by-ref value
                    // back into this array element after the call.
                    object[] valuesMethod = { parameters.Domain, parameters.UserName, parameters.Password, errorMessage };

                    // Convert.ToBoolean turns a null return into false, so a custom method that
                    // returns nothing counts as a failed login.
                    authenticatorResponse.Authenticate = Convert.ToBoolean(method.Invoke(RealObject, valuesMethod));
                    // Reads the by-ref slot written by the custom method; a null there becomes an
                    // empty string through Convert.ToString.
                    errorMessage = Convert.ToString(valuesMethod[3]);

                    if (authenticatorResponse.Authenticate)
                    {
                        // A session is created only after the custom check succeeds, using the
                        // configured timeout and cookie type and the forms cookie name, which is
                        // null when forms authentication is off.
                        SessionValidationMethod.AuthenticateRequest(parameters, CustomSettings.SessionTimeoutInMinutes, CustomSettings.CookieType, httpContext,
                                                                    FormsAuthenticationCookieName);
                    }

                    _authenticationLogger.TraceInfo($"CustomAuthenticator->authenticate: IsAuthenticate:{authenticatorResponse.Authenticate}, Class:{type.FullName}, MethodInfo:{method.Name}, Parameters:{parameters.Domain}\\{parameters.UserName}, Location:{type.Assembly.Location}, IP:{parameters.HostIp}");
                }
                else
                {
                    _authenticationLogger.TraceInfo($"CustomAuthenticator->authenticate: IsAuthenticate:{authenticatorResponse.Authenticate}, Class:{type.FullName}, MethodInfo: is null, Parameters:{parameters.Domain}\\{parameters.UserName}, Location:{type.Assembly.Location}, IP:{parameters.HostIp}");
                }
            }
            catch (TargetInvocationException te)
            {
                _authenticationLogger.TraceError("CustomAuthenticator->GenericAuthenticationException: Authentication Failed, " + te.Message);
                throw new GenericAuthenticationException(parameters.Domain, parameters.UserName, ref errorMessage);
            }
            _authenticationLogger.TraceInfo("END: CustomAuthenticator->authenticate: " + parameters.Domain + "\\" + parameters.UserName +
                                            ", IP:" + parameters.HostIp);

            return authenticatorResponse;
        }

        /// <summary>
        /// Ends the session and then calls the optional custom logOff(domain, user). It returns
        /// Logout true whether or not the custom class has that method.
        /// </summary>
        public LogOutResponse logOff(CredentialsFromUser parameters, string sourceLogout, HttpContext httpContext)
        {
            _authenticationLogger.TraceInfo("BEGIN: CustomAuthenticator->logOff, " + parameters.Domain + "\\" + parameters.UserName + ", IP:" +
                                            parameters.HostIp);
            try
            {
                // The session is invalidated before reflection runs, so it is already ended even
                // if loading the component or the custom logOff throws.
                SessionValidationMethod.InvalidateSession(sourceLogout, httpContext, FormsAuthenticationCookieName);

                Type type = RealObject.GetType();

                // Looks for logOff with exactly two string parameters; any other signature is
                // skipped and only logged.
                MethodInfo method = type.GetMethod(LogoffMethodName, new Type[] { typeof(String), typeof(String) });

                if (method != null)
                {
                    method.Invoke(RealObject, new object[] { parameters.Domain, parameters.UserName });
                    _authenticationLogger.TraceInfo("CustomAuthenticator->logOff: Class:" + type.FullName + ", MethodInfo:" + method.Name +
                                                    ", Parameters:" + parameters.Domain + @"\" + parameters.UserName +
                                                    ", Location:" + type.Assembly.Location + ", IP:" + parameters.HostIp);
                }
                else
                {
                    _authenticationLogger.TraceInfo("CustomAuthenticator->logOff: Class:" + type.FullName + ", MethodInfo:is null, Parameters:" +
                                                    parameters.Domain + @"\" + parameters.UserName + ", Location:" + type.Assembly.Location + ", IP:"
                                                    + parameters.HostIp);
                }

                var logOutResponse = new LogOutResponse { Logout = true };

                _authenticationLogger.TraceInfo("END: CustomAuthenticator->logOff: " + parameters.Domain + "\\" + parameters.UserName + ", IP:" +
                                                parameters.HostIp);
                return logOutResponse;
            }
            catch (TargetInvocationException te)
            {
                _authenticationLogger.TraceError("CustomAuthenticator->GenericAuthenticationException: Authentication Failed, " + te.Message);
                // Passed by ref to the exception constructor; the caller receives no message
                // through a parameter here.
                string errorMessage = "Logout error";
                throw new GenericAuthenticationException(parameters.Domain, parameters.UserName, ref errorMessage);
            }
        }

        /// <summary>
        /// Seven-argument overload: resolves the stored user like authenticate, then calls the
        /// custom changePassword with both passwords, the secret question and answer, and a by-ref
        /// error string in slot 6.
        /// </summary>
        public bool changePassword(string domain, string username, string hostIp, string oldPassword, string newPassword, string secretQuestion, string secretAnswer, ref string errorMessage)
        {
            _authenticationLogger.TraceInfo("BEGIN: CustomAuthenticator->changePassword. " + domain + "\\" + username + ", IP:" + hostIp);
            bool isChanged;
            try
            {
                Type type = RealObject.GetType();

                // Six strings plus a by-ref string; a custom class without this exact signature
                // makes the method return false with no exception.
                MethodInfo method = type.GetMethod(ChangePasswordMethodName,
                                                    new Type[]
                                                        {
                                                            typeof(string), typeof(string), typeof(string),
                                                            typeof(string), typeof(string), typeof(string),
                                                            Type.GetType(StringReferenceType)
                                                        }
                                                  );

                if (method != null)
                {
                    //Get the Domain where the user exists
                    CUser user = _util.GetUserForAuthentication(domain, username);

                    if (user == null)
                    {
                        string strError = "";
                        _authenticationLogger.TraceError("CustomAuthenticator->UserNotFoundException: Class:" + type.FullName + ", MethodInfo:" + method.Name +
                                                         ", Parameters:" + domain + @"\" + username +
                                                         ", Location:" + type.Assembly.Location + ", IP:" + hostIp);
                        // strError is a throwaway, so the caller's errorMessage is not set on this
                        // path.
                        throw new UserNotFoundException(domain, username, ref strError);
                    }

                    // Stored domain and user name replace the given ones before the custom call
                    // and before the log lines and exception below.
                    domain = user.Domain;
                    username = user.UserName;

                    object[] methodinfoParams = { domain, username, oldPassword, newPassword, secretQuestion, secretAnswer, errorMessage };

                    // An unboxing cast, unlike Convert.ToBoolean in authenticate, so the custom
                    // method must return a bool.
                    isChanged = (Boolean)method.Invoke(RealObject, methodinfoParams);

                    // Slot 6 holds the by-ref error text written by the custom method.
                    errorMessage = (string)methodinfoParams[6];

                    _authenticationLogger.TraceInfo("CustomAuthenticator->changePassword: Class:" + type.FullName + ", MethodInfo:" + method.Name +
                                                    ", Parameters:" + domain + @"\" + username +
                                                    ", Location:" + type.Assembly.Location + ", IP:" + hostIp);
                }
                else
                {
                    isChanged = false;
                    _authenticationLogger.TraceInfo("CustomAuthenticator->changePassword: Class:" + type.FullName + ", MethodInfo:is null, Parameters:" +
                                                    domain + @"\" + username + ", Location:" + type.Assembly.Location + ", IP:" + hostIp);
                }
            }
            catch (TargetInvocationException te)
            {
                _authenticationLogger.TraceError("CustomAuthenticator->changePassword: " + te.Message);
                // Failures inside the custom method are logged with their message and rethrown as
                // a password-change exception with policy Other.
                throw new UserChangePasswordException(domain, username, EInvalidPolicy.Other, ref errorMessage);
            }

            _authenticationLogger.TraceInfo("END: CustomAuthenticator->changePassword. " + domain + "\\" + username + ", IP:" + hostIp);

            return isChanged;
        }

        /// <summary>
        /// Five-argument overload: unlike the seven-argument one it does no user lookup and passes
        /// domain and username to the custom class as given.
        /// </summary>
        public bool changePassword(string domain, string username, string hostIp, string oldPassword, string newPassword, ref string errorMessage)
        {
            _authenticationLogger.TraceInfo("BEGIN: CustomAuthenticator->changePassword." + domain + "\\" + username + ", IP:" + hostIp);
            bool isChanged;
            try
            {
                var type = RealObject.GetType();

                // Four strings plus a by-ref string; the custom class can expose both
                // changePassword signatures, and GetMethod picks the one matching these types.
                MethodInfo method = type.GetMethod(ChangePasswordMethodName,
                                                    new Type[]
                                                        {
                                                            typeof(string), typeof(string), typeof(string),
                                                            typeof(string),
                                                            Type.GetType(StringReferenceType)
                                                        });

                if (method != null)
                {
                    object[] methodinfoParams = { domain, username, oldPassword, newPassword, errorMessage };

                    isChanged = (Boolean)method.Invoke(RealObject, methodinfoParams);

                    // Slot 4 holds the by-ref error text written by the custom method.
                    errorMessage = (string)methodinfoParams[4];
                    _authenticationLogger.TraceInfo("CustomAuthenticator->changePassword: Class:" + type.FullName + ", MethodInfo:" + method.Name +
                                                    ", Parameters:" + domain + @"\" + username + ", Location:" + type.Assembly.Location + ", IP:" +
                                                    hostIp);
                }
                else
                {
                    isChanged = false;
                    _authenticationLogger.TraceInfo("CustomAuthenticator->changePassword: Class:" + type.FullName + ", MethodInfo:is null, Parameters:" +
                                                    domain + "\\" + username + ", Location:" + type.Assembly.Location + ", IP:" + hostIp);
                }
            }
            catch (TargetInvocationException te)
            {
                _authenticationLogger.TraceError("CustomAuthenticator->changePassword: " + te.Message);
                throw new UserChangePasswordException(domain, username, EInvalidPolicy.Other, ref errorMessage);
            }

            _authenticationLogger.TraceInfo("BEGIN: CustomAuthenticator->changePassword. " + domain + "\\" + username + ", IP:" + hostIp);

            return isChanged;
        }

        /// <summary>
        /// Writes one authentication event to the platform log. It returns at once when
        /// LogAuthenticationEvents is false.
        /// </summary>
        public void AddToAuthenticationLog(int idUser, string domain, string username, string sIpAddress, AuthenticationLogEventType authEventLogtype, AuthenticationLogEventSubType authEventLogSubtype, bool forceLog)
        {
            if (CustomSettings.LogAuthenticationEvents == false) return;
            try
            {
                // The logger returned for AUTHENTICATION_LOG must be a CAuthenticationLog, or this
                // cast throws InvalidCastException.
                var authenticationlog = (CAuthenticationLog)CLogManager.getInstance().getLogger(LogType.AUTHENTICATION_LOG);

                authenticationlog.IdUser = idUser;
                authenticationlog.Domain = domain;
                authenticationlog.UserName = username;
                authenticationlog.IpAddress = sIpAddress;
                authenticationlog.IdAuthEventType = authEventLogtype;
                authenticationlog.IdAuthEventSubType = authEventLogSubtype;

                // The fields set above are persisted only when commit runs.
                authenticationlog.commit();
            }
            catch (ProviderException p)
            {
                throw p;
            }

        }

        /// <summary>
        /// Delegates to the session validation method, passing the timeout, cookie type, cookie
        /// name and whether forms authentication is on.
        /// </summary>
        public SessionValidationMethodResponse ValidateRequest(HttpContext httpContext)
        {
            return SessionValidationMethod.ValidateRequest(CustomSettings.SessionTimeoutInMinutes, CustomSettings.CookieType, httpContext, FormsAuthenticationCookieName,
                                                           IsFormsAuthenticationEnabled);
        }

        public string CurrentDomainAndUsername(HttpContext httpContext)
        {
            return SessionValidationMethod.CurrentDomainAndUsername(httpContext, FormsAuthenticationCookieName);
        }

        /// <summary>
        /// Multi-factor authentication is not offered here: every call returns a response with all
        /// three flags false, ignores the code and leaves errorMessage as it was.
        /// </summary>
        public AuthenticatorResponse AuthenticateWithMFA(string code, string hostIp, HttpContext httpContext,
            ref string errorMessage)
        {
            return new AuthenticatorResponse
            {
                Authenticate = false,
                CredentialsSuccess = false,
                IsMultiFactorAuthenticationEnabled = false
            };
        }

        #region Private Methods

        /// <summary>
        /// Builds the custom authentication object. Both the component and class settings must be
        /// non-empty by UtilCommons.IsEmpty, and each failure path logs a localized message and
        /// throws a plain Exception.
        /// </summary>
        private object GetCustomAuthenticationObject()
        {
            object result = null;

            if (!UtilCommons.IsEmpty(CustomSettings.Component) && !UtilCommons.IsEmpty(CustomSettings.Class))
            {
                var classFound = false;
                var filePath = GetComponentPath();


                if (!string.IsNullOrEmpty(filePath))
                {
                    // The class name must be the namespace-qualified name of a type in the
                    // component. GetType returns null when no such type exists, which leads to the
                    // not-found error below.
                    Type authenticationType = Assembly.LoadFrom(filePath).GetType(CustomSettings.Class);

                    if (authenticationType != null)
                    {
                        // Activator.CreateInstance needs a public parameterless constructor;
                        // otherwise it throws MissingMethodException, which propagates uncaught.
                        result = Activator.CreateInstance(authenticationType);
                        classFound = true;
                    }
                }

                // Covers both an empty component path and a class missing from the assembly, with
                // the same message.
                if (!classFound)
                {
                    string message = string.Format(CResources.GetResourceString(NoClassInAssemblyResource, NoClassInAssemblyMessage), CustomComponent, CustomSettings.Class);
                    _authenticationLogger.TraceError("CustomAuthenticator->Exception: " + message);
                    throw new Exception(message);
                }
            }
            else
            {
                string message = CResources.GetResourceString("CAuthenticManager_NotSpecifiedComponent", ComponentFailedMessage);
                _authenticationLogger.TraceError("CustomAuthenticator->Exception: " + message);
                throw new Exception(message);
            }

            return result;
        }

        /// <summary>
        /// Keeps the DLL on disk in sync with the configured bytes. On a first run there is no hash
        /// file, so the stored hash is "" and the DLL and hash are written. On later runs with the
        /// same bytes the hashes are equal and nothing is written; changed bytes give a different
        /// hash and the DLL is overwritten.
        /// </summary>
        private string GetComponentPath()
        {           
            var componentFilePath = GetFilePath(CustomAuthenticationFilename);
            var md5HashFilePath = GetFilePath(CustomMd5HashFilename);
            var currentHashCode = GetCurrentHashCode(md5HashFilePath);
            var componentHashCode = GetByteArrayHash(CustomSettings.Component);

            // string.Equals here is ordinal and case-sensitive, and ReadToEnd keeps any trailing
            // whitespace, so the hash file must hold exactly the uppercase hex text written by
            // SaveHashCode.
            if (string.IsNullOrEmpty(currentHashCode) || !currentHashCode.Equals(componentHashCode))
            {
                RestoreFile(componentFilePath, CustomSettings.Component);
                // The hash is saved only after RestoreFile returns, so a failed write leaves the
                // previous hash and the next call compares again.
                SaveHashCode(componentHashCode, md5HashFilePath);
            }

            // An empty path tells GetCustomAuthenticationObject that no component could be loaded.
            if (!File.Exists(componentFilePath))
            {
                componentFilePath = string.Empty;
            }

            return componentFilePath;
        }

        /// <summary>
        /// Overwrites the file (append false) and writes no newline, so GetCurrentHashCode later
        /// reads back exactly the same string.
        /// </summary>
        private void SaveHashCode(string componentHashCode, string md5HashFilename)
        {
            using (var outfile = new StreamWriter(md5HashFilename, false))
            {
                outfile.Write(componentHashCode);
            }
        }

        /// <summary>
        /// BitConverter gives "AB-CD-…" for the 32-byte digest; removing the dashes leaves 64
        /// uppercase hex characters. An empty array yields "", which never equals a stored
        /// non-empty hash.
        /// </summary>
        private string GetByteArrayHash(byte[] componentByteArray)
        {
            var hash = string.Empty;
            if (componentByteArray.Length > 0)
            {
                var sha256 = new SHA256Cng();
                hash = BitConverter.ToString(sha256.ComputeHash(componentByteArray)).Replace("-", string.Empty);
            }
            return hash;
        }
              
        /// <summary>
        /// Returns "" when the hash file does not exist, which makes GetComponentPath rewrite the
        /// component.
        /// </summary>
        private string GetCurrentHashCode(string hashFilePath)
        {
            var componentHashCode = string.Empty;

            if (File.Exists(hashFilePath))
            {
                var reader = new StreamReader(hashFilePath);
                componentHashCode = reader.ReadToEnd();
                reader.Close();
            }

            return componentHashCode;
        }

        /// <summary>
        /// Joins the custom-authentication folder with a file name. A FileNotFoundException raised
        /// while resolving the folder is logged and rethrown with a localized message, keeping the
        /// original as inner exception.
        /// </summary>
        private string GetFilePath(string fileName)
        {
            try
            {
                return Path.Combine(GetComponentFolderPath(), fileName);
            }
            catch (FileNotFoundException fnfe)
            {
                var message = string.Format(CResources.GetResourceString("CAuthenticManager_NotFoundComponent", "The authentication custom component was not found : {0}"),
                                             CustomSettings.Component);
                _authenticationLogger.TraceError("CustomAuthenticator->Exception: " + message);
                throw new Exception(message, fnfe);
            }
        }

        private string GetComponentFolderPath()
        {
            // Resolves the project folder for custom authentication under the web application.
            return CPathManager.CombinePath(CPathManager.PrireNorPaths.GetProjectFolder(CPathManager.EProjectFolder.CustomAuthentication, ePrireNorApplication.Web), string.Empty);
        }

        /// <summary>
        /// FileMode.Create makes a new file or truncates an existing one, so the file ends up
        /// holding exactly the given bytes.
        /// </summary>
        private void RestoreFile(string fileName, byte[] fileByteArray)
        {
            using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                try
                {
                    fs.Write(fileByteArray, 0, fileByteArray.Length);
                }
                finally
                {
                    fs.Close();
                }
            }
        }
        #endregion
    }
}
