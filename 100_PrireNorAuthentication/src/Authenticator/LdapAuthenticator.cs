using Prirenor.Injection.Attributes;
using PrireNor.Authentication.Authenticator.MFA.Model;
using PrireNor.Authentication.Authenticator.MFA.Utils;
using PrireNor.Authentication.Extensions;
using PrireNor.Authentication.Options;
using PrireNor.Authentication.SessionValidationMethod;
using PrireNor.Authentication.Util;
using PrireNor.Defs;
using PrireNor.Defs.Authentication;
using PrireNor.Organization;
using Prirenor.DA.Exceptions;
using Prirenor.Interfaces.AuthLog;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Configuration.Environment;
using Prirenor.Metadata.Interfaces;
using Prirenor.Trace.Audit.Logs.Model.Enums;
using System;
using Prirenor.Metadata.LDAP;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
#if NET50
#endif
#if NETFRAMEWORK
using System.Web;
#endif
using Prirenor.MD.Services.Forms;
using PrireNor.EntityManager.Util;
using EAuthenticationType = Prirenor.MD.Services.Forms.EAuthenticationType;
using PrireNor.Authentication.Service;
using EventSubType = Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType;
using EnvironmentType = Prirenor.Metadata.Configuration.Environment.EnvironmentType;
using CAuthenticationLog = PrireNor.Log.CAuthenticationLog;
using CLogManager = PrireNor.Log.CLogManager;

namespace PrireNor.Authentication.Authenticator
{
    [DefaultLifetimeScope(LifetimeScopeType.Default)]
    class LdapAuthenticator : BaseAuthenticator<LdapOptions>, IAuthenticator
    {
        private const string Displayname = "displayName";

        private const string SamAccountName = "sAMAccountName";
        private const string DistinguishedName = "DistinguishedName";
        private const string Cn = "CN";
        private const string DirectorySearcherFormat = "(&(objectClass=user)(|(sAMAccountName={0})))";
        private const string SetPassword = "SetPassword";
        private const string LockOutTime = "LockOutTime";

        private readonly IOptionsManager _optionsManager;

        private readonly IMetadataManager _metadataManager;
        private readonly ICacheManager _cacheManager;
        private readonly IAuthenticatorSessionValidationMethodResolver _sessionValidationMethodFactory;
        private readonly IAuthenticationUtilities _util;
        protected string _activeDomain;
        private readonly IAuthenticationLogger _authenticationLogger;

        public EAuthenticationType AuthenticationType => EAuthenticationType.LDAPAuthentication;

        public EAuthenticationSubType AuthenticationSubType => EAuthenticationSubType.Unknown;

        public ISessionValidationMethod SessionValidationMethod =>
            _sessionValidationMethodFactory.GetInstance(AuthenticationType);

        public virtual LdapOptions LdapSettings => BaseSettings;

        public bool ShowDetailedAuthenticationErrorMessages => LdapSettings.ShowDetailedAuthenticationErrorMessages;

        public int SessionTimeoutInMinutes => LdapSettings.SessionTimeoutInMinutes;

        public bool IsFormsAuthenticationEnabled => LdapSettings.FormsAuthenticationEnabled;

        public string FormsAuthenticationCookieName =>
            !LdapSettings.FormsAuthenticationEnabled ? null : LdapSettings.FormsAuthenticationCookieName;

        public string FormsAuthenticationCookieDomain =>
            !LdapSettings.FormsAuthenticationEnabled ? null : LdapSettings.FormsAuthenticationCookieDomain;

        public string FormsAuthenticationRedirectLoginPage =>
            !LdapSettings.FormsAuthenticationEnabled ? null : LdapSettings.FormsAuthenticationRedirectLoginPage;

        public string ActiveDomain => _activeDomain;

        public CookieType CookieType => LdapSettings.CookieType;

        private readonly EnvironmentType? _currentEnvironment =
                (EnvironmentType)Enum.Parse(typeof(EnvironmentType), PrirenorInfoUtil.GetEnvironment());

        public LdapAuthenticator(IOptionsManager optionsManager, IMetadataManager metadataManager, ICacheManager cacheManager, IAuthenticatorSessionValidationMethodResolver sessionValidationMethodFactory, IAuthenticationUtilities util)
            : base(optionsManager, new BaseAuthenticatorMetadata { OptionsCachePrefix = "LDAPAUTHOPT" })
        {
            _optionsManager = optionsManager;
            _metadataManager = metadataManager;
            _cacheManager = cacheManager;
            _sessionValidationMethodFactory = sessionValidationMethodFactory;
            _util = util;
            _authenticationLogger = new AuthenticationLogger(optionsManager, Prirenor.Trace.PrireNorTraces.Authentication);
        }

        /// <summary>
        /// Authenticates with name password.
        /// </summary>
        /// <param name="parameters">List of credentials from user.</param>
        /// <param name="httpContext">An object variable of type Object for Asp.Net applications or null for other kinds of applications</param>
        /// <param name="errorMessage">ref. Error message, contains the message of the exception</param>
        /// <returns>True if is authenticated</returns>
        /// <exception cref="UserNotFoundException">If user could not be found</exception>
        public AuthenticatorResponse authenticate(CredentialsFromUser parameters, HttpContext httpContext,
            ref string errorMessage)
        {
            _authenticationLogger.TraceInfo(
                $"BEGIN: LdapAuthenticator->authenticate: {parameters.Domain}\\{parameters.UserName}, IP:{parameters.HostIp}");

            var response = new AuthenticatorResponse();

            CUser user;
            _util.TryGetUserForAuthentication(parameters.Domain, parameters.UserName, out user);

            if (_util.TheUserNotBelongToMultipleAuthenticatorDomain(user, ActiveDomain))
            {
                throw new TheUserNotBelongToMultipleAuthenticatorDomain(
                    ActiveDomain, user.Domain, user.UserName, ref errorMessage);
            }

            if (user == null)
            {
                this.AddToAuthenticationLog(new AuditLogInfo(
                    parameters.Domain, parameters.UserName, parameters.HostIp, EventSubType.Authentication.OnFailedLoginFailedAttempt),
                    AuthenticationLogEventType.OnFailedLogin, AuthenticationLogEventSubType.FailedAttempt, false);

                _authenticationLogger.TraceError(
                    $"LdapAuthenticator->UserNotFoundException: The user {parameters.Domain}\\{parameters.UserName} does not exists in Prirenor,, IP: {parameters.HostIp}");
                throw new UserNotFoundException(parameters.Domain, parameters.UserName, ref errorMessage);
            }

            parameters.Domain = user.Domain;
            parameters.UserName = user.UserName;

            response.Domain = user.Domain;
            response.UserName = user.UserName;

            if (string.IsNullOrEmpty(parameters.Password))
            {
                response.Authenticate = false;
                _authenticationLogger.TraceInfo(
                    $"LdapAuthenticator->authenticate: {parameters.Domain}\\{parameters.UserName}, IP:{parameters.HostIp}. Connect: FAILED Path: {GetLdapPath()}");
                _authenticationLogger.TraceInfo(
                    $"END: LdapAuthenticator->authenticate: {parameters.Domain}\\{parameters.UserName}, IP:{parameters.HostIp}.");
                return response;
            }

            using (var entry = new DirectoryEntry(GetLdapPath(), $"{parameters.Domain}\\{parameters.UserName}",
                parameters.Password))
            {
                try
                {
                    if (entry.Name != null)
                    {
                        SessionValidationMethod.AuthenticateRequest(parameters, LdapSettings.SessionTimeoutInMinutes,
                            LdapSettings.CookieType, httpContext, FormsAuthenticationCookieName);

                        response.Authenticate = true;

                        this.AddToAuthenticationLog(new AuditLogInfo(
                            user.Id, user.Domain, user.UserName, parameters.HostIp, EventSubType.Authentication.Login),
                            AuthenticationLogEventType.OnLogin, AuthenticationLogEventSubType.None, false);

                        _authenticationLogger.TraceInfo(
                            $"LdapAuthenticator->authenticate: {parameters.Domain}\\{parameters.UserName}, IP:{parameters.HostIp}. Connect: SUCCESS Path: {GetLdapPath()}");
                    }
                    else
                    {
                        _authenticationLogger.TraceInfo(
                            $"LdapAuthenticator->authenticate: {parameters.Domain}\\{parameters.UserName}, IP:{parameters.HostIp}. Connect: FAILED Path: {GetLdapPath()}");
                    }
                }
                catch (Exception e)
                {
                    errorMessage = e.Message;
                    response.Authenticate = false;
                    _authenticationLogger.TraceError(
                        $"LdapAuthenticator->authenticate: {parameters.Domain}\\{parameters.UserName}, IP:{parameters.HostIp}. Error:{e.Message}");
                }
            }

            _authenticationLogger.TraceInfo(
                $"END: LdapAuthenticator->authenticate: {parameters.Domain}\\{parameters.UserName}, IP:{parameters.HostIp}.");

            return response;
        }

        /// <summary>
        /// Allows PrireNor users to Log off
        /// </summary>
        /// <param name="parameters">List of credentials from user.</param>
        /// <param name="sourceLogout">Source that originated the logout</param>
        /// <param name="httpContext">An object variable of type Object for Asp.Net applications or null for other kinds of applications</param>
        /// <returns>Returns true if user is logged off of false otherwise</returns>
        public LogOutResponse logOff(CredentialsFromUser parameters, string sourceLogout, HttpContext httpContext)
        {
            _authenticationLogger.TraceInfo(
                "BEGIN: LdapAuthenticator->logOff: " + parameters.Domain + "\\" + parameters.UserName + ", IP:" +
                parameters.HostIp + ".");

            this.AddToAuthenticationLog(new AuditLogInfo(
                parameters.Domain, parameters.UserName, parameters.HostIp, EventSubType.Authentication.Logoff),
                AuthenticationLogEventType.OnLogOff, AuthenticationLogEventSubType.None, false);

            SessionValidationMethod.InvalidateSession(sourceLogout, httpContext, FormsAuthenticationCookieName);

            var result = new LogOutResponse {Logout = true};

            _authenticationLogger.TraceInfo(
                "END: LdapAuthenticator->logOff: " + parameters.Domain + "\\" + parameters.UserName + ", IP:" +
                parameters.HostIp + ".");

            return result;
        }

        /// <summary>
        /// Allows users to change his password, is necessary introduce old password.
        /// </summary>
        public bool changePassword(string domain, string username, string hostIp, string oldPassword,
            string newPassword, ref string errorMessage)
        {
            errorMessage = "Unsupported method call on LDAP authentication. Contact your administrator";

            _authenticationLogger.TraceError(
                "LdapAuthenticator->Unsupported: " + domain + "\\" + username + ", IP:" + hostIp + ". " +
                errorMessage);

            return false;
        }

        public bool changePassword(string domain, string username, string hostIp, string sOldPassword,
            string sNewPassword, string sSecretQuestion, string sSecretAnswer, ref string errorMessage)
        {
            return changePassword(domain, username, hostIp, sOldPassword, sNewPassword, ref errorMessage);
        }

        /// <summary>
        /// Adds to authentication log.
        /// </summary>
        public void AddToAuthenticationLog(int idUser, string domain, string username, string sIpAddress,
            AuthenticationLogEventType authEventLogtype, AuthenticationLogEventSubType authEventLogSubtype, bool forceLog)
        {
            if (LdapSettings.LogAuthenticationEvents)
            {
                try
                {
                    //Creates a log note on bd
                    var authenticationNewLogger = (CAuthenticationLog)CLogManager.getInstance().getLogger(LogType.AUTHENTICATION_LOG);
                    authenticationNewLogger.IdUser = idUser;
                    authenticationNewLogger.Domain = domain;
                    authenticationNewLogger.UserName = username;
                    authenticationNewLogger.IpAddress = sIpAddress;
                    authenticationNewLogger.IdAuthEventType = authEventLogtype;
                    authenticationNewLogger.IdAuthEventSubType = authEventLogSubtype;
                    authenticationNewLogger.commit();
                }
                catch (ProviderException pe)
                {
                    throw pe;
                }
            }
        }

        public SessionValidationMethodResponse ValidateRequest(HttpContext httpContext)
        {
            return SessionValidationMethod.ValidateRequest(
                LdapSettings.SessionTimeoutInMinutes,
                LdapSettings.CookieType,
                httpContext,
                FormsAuthenticationCookieName,
                IsFormsAuthenticationEnabled);
        }

        public string CurrentDomainAndUsername(HttpContext httpContext)
        {
            return SessionValidationMethod.CurrentDomainAndUsername(httpContext, FormsAuthenticationCookieName);
        }

        public AuthenticatorResponse AuthenticateWithMFA(string code, string hostIp, HttpContext httpContext, ref string errorMessage)
        {
            return new AuthenticatorResponse() { Authenticate = false, CredentialsSuccess = false, IsMultiFactorAuthenticationEnabled = false };
        }

        private string GetLdapPath()
        {
            return LdapSettings.UseIntegrationOptions
                ? _metadataManager.GetConfiguration(_currentEnvironment.GetValueOrDefault(), _cacheManager).Url
                : LdapSettings.Path;
        }
    }
}
