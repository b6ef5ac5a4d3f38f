using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Hosting;
using System.Web.Security;
using System.Web.Util;
using PrireNor.Authentication.Authenticator;
using PrireNor.Authentication.Cache;
using PrireNor.Cache;
using PrireNor.Commons;
using PrireNor.Defs.Authentication;
using PrireNor.Defs.BL;
using PrireNor.Defs.BAEnvironment;
using PrireNor.Log;
using PrireNor.Organization;
using Prirenor.DependencyInjector;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Interfaces.AuthLog;
using Prirenor.MD.Services.Authentication;
using Prirenor.MD.Services.Forms;
using Prirenor.MD.Services.Metadata;
using Prirenor.Settings;
using Prirenor.Trace.Audit.Logs;
using SimpleInjector;
using Xunit;

// The caches, the service locator and the authenticators' options are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrireNor.Authentication.Tests
{
    /// <summary>
    /// The authentication part wired as the application wires it (AuthenticationModule into the
    /// injector, which is also the service locator), with the catalog's authentication options in
    /// the options cache. What reads the database is answered here: the users' authentication
    /// rows (IAuthenticationServices of the relational facade), the authentication log, the
    /// current environment, and the users themselves through the user cache CUserManager reads
    /// first. Any other interface nothing registers gets a fake that fails when called.
    /// </summary>
    internal sealed class AuthenticationHost : IDisposable
    {
        public readonly SimpleInjectorImplementation Injector = new SimpleInjectorImplementation();
        public readonly AuthenticationRows Rows = new AuthenticationRows();
        public readonly List<AuthLogInfo> AuthLog = new List<AuthLogInfo>();
        private readonly List<AuthenticationMethod> _methods = new List<AuthenticationMethod>();

        static AuthenticationHost()
        {
            // What hosting and web.config give the web application: its virtual and physical
            // paths, which forms authentication (the session cookie's ticket) reads once at
            // start-up, its request validator, and its settings.
            AppDomain.CurrentDomain.SetData(".appVPath", "/app");
            AppDomain.CurrentDomain.SetData(".appPath", Path.GetTempPath());
            AppDomain.CurrentDomain.SetData(".appId", "prirenor-tests");
            FormsAuthentication.Initialize();
            RequestValidator.Current = new WsFederationRequestValidator();
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.AppConfigFile;
            CSettingsFactory.Initialize(new System.Collections.Hashtable { { "EngineRunningInCloud", "false" } });
        }

        public AuthenticationHost(PrirenorOptions options, Action<SimpleInjectorImplementation> seams = null)
        {
            CCacheManager.GlobalCache.Flush();
            var container = (Container)typeof(SimpleInjectorImplementation).GetField("_injector", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Injector);
            // A test's seams may replace what the module binds (the MFA store, the SMS sub-types): the container allows it.
            container.ResolveUnregisteredType += (sender, e) =>
            {
                if (!e.Handled && e.UnregisteredServiceType.IsInterface)
                {
                    object fake = ((System.Runtime.Remoting.Proxies.RealProxy)Activator.CreateInstance(typeof(Fake<>).MakeGenericType(e.UnregisteredServiceType))).GetTransparentProxy();
                    e.Register(() => fake);
                }
            };

            new CacheModule().Configure(Injector);
            new CommonUtilitesModule().Configure(Injector);
            new AuthenticationModule().Configure(Injector);
            Injector.RegisterInstance<IMetadataRelationalFacade>(new Fake<IMetadataRelationalFacade>().On("get_AuthenticationServices", a => Rows).Object);
            Injector.RegisterInstance<AuthLogService>(new Fake<AuthLogService>()
                .On("AddToAuthenticationLog", a =>
                {
                    AuthLog.Add(new AuthLogInfo { IdUser = (int)a[0], Date = DateTime.Now, IdAuthLogEventType = (int)(AuthenticationLogEventType)a[4], IdAuthLogEventSubType = (int)(AuthenticationLogEventSubType)a[5] });
                    return null;
                })
                .On("GetLastLockedAccountEventByUser", a => AuthLog.LastOrDefault(e => e.IdUser == (int)a[0] && e.AuthenticationLogEventType == AuthenticationLogEventType.OnLockAccount))
                .On("GetLastFailedLoginByUser", a => AuthLog.Where(e => e.IdUser == (int)a[0] && e.AuthenticationLogEventType == AuthenticationLogEventType.OnFailedLogin
                                                                        && e.AuthenticationLogEventSubType == AuthenticationLogEventSubType.InvalidPassword).Reverse().ToList())
                .Object);
            Injector.RegisterInstance<IBLApplicationSettings>(new Fake<IBLApplicationSettings>().On("GetAppSetting", a => a.Length > 1 ? a[1] : string.Empty).Object);
            Injector.RegisterInstance<IAuditLogger>(new Fake<IAuditLogger>().On("Log", a => null).Object);
            Injector.RegisterInstance<IBusinessEnvironmentService>(new Fake<IBusinessEnvironmentService>()
                .On("GetCurrentEnvironment", a => new BusinessEnvironment(1, "Production", PrireNor.Defs.EnvironmentType.PRODUCTION, true)).Object);
            seams?.Invoke(Injector);
            ServiceLocatorInstance.Instance.Injector = Injector;

            options.SessionTimeoutInMinutes = options.SessionTimeoutInMinutes == 0 ? 20 : options.SessionTimeoutInMinutes;
            AddMethod(EAuthenticationType.PrireNor, options);
        }

        /// <summary>A method of the catalog's authentication settings, as the options manager builds it.</summary>
        public void AddMethod(EAuthenticationType type, IAuthenticationOptions options)
        {
            _methods.Add(new AuthenticationMethod(type.ToString(), string.Empty, options, null));
            Injector.Resolve<ICacheAuthenticationControl>().StoreAuthenticationOptions(new AuthenticationOptions(_methods[0].Options.AuthenticationType, _methods[0].Options.AuthenticationSubType, _methods));
        }

        /// <summary>A user as the user table gives it, with its authentication row.</summary>
        public CUser AddUser(int id, string domain, string userName, string password, string email = null, bool enabled = true)
        {
            var user = new DirectoryUser(id, domain, userName, email ?? userName + "@corp.test", enabled);
            CCacheManager.GlobalCache.Add("UNI", domain.ToLower() + userName.ToLower(), id.ToString());
            CCacheManager.GlobalCache.Add("USR", id.ToString(), user);
            Rows.Add(id, Encryption.EncryptString(password, ECryptType.CRYPT_2_PRIRENOR));
            return user;
        }

        public IAuthenticator Authenticator(EAuthenticationType type) => Injector.Resolve<IAuthenticatorFactory>().GetInstance(type);

        /// <summary>A GET of the web application's login page.</summary>
        public static HttpContext Request()
        {
            return new HttpContext(new AppRequest("login.aspx", null));
        }

        /// <summary>A form the browser posts to the web application (urlencoded).</summary>
        public static HttpContext Post(string page, string form)
        {
            return new HttpContext(new AppRequest(page, form));
        }

        /// <summary>
        /// What a WS-Federation relying party's web.config names as its request validator: the
        /// posted token (wresult) is XML, every other value is validated as usual.
        /// </summary>
        private sealed class WsFederationRequestValidator : RequestValidator
        {
            protected override bool IsValidRequestString(HttpContext context, string value, RequestValidationSource requestValidationSource, string collectionKey, out int validationFailureIndex)
            {
                validationFailureIndex = 0;
                return (requestValidationSource == RequestValidationSource.Form && collectionKey == "wresult")
                    || base.IsValidRequestString(context, value, requestValidationSource, collectionKey, out validationFailureIndex);
            }
        }

        /// <summary>A request to the application at /app, in the temp folder; a GET, or a POST of a form.</summary>
        private sealed class AppRequest : SimpleWorkerRequest
        {
            private readonly byte[] _body;

            public AppRequest(string page, string form) : base("/app", Path.GetTempPath(), page, string.Empty, new StringWriter())
            {
                _body = form == null ? null : System.Text.Encoding.UTF8.GetBytes(form);
            }

            public override string MapPath(string virtualPath) =>
                Path.Combine(Path.GetTempPath(), virtualPath.StartsWith("/app") ? virtualPath.Substring(4).TrimStart('/') : virtualPath.TrimStart('/'));

            public override string GetHttpVerbName() => _body == null ? "GET" : "POST";

            public override string GetKnownRequestHeader(int index) =>
                _body != null && index == HeaderContentType ? "application/x-www-form-urlencoded"
                : _body != null && index == HeaderContentLength ? _body.Length.ToString() : base.GetKnownRequestHeader(index);

            public override byte[] GetPreloadedEntityBody() => _body;

            public override bool IsEntireEntityBodyIsPreloaded() => _body != null;
        }

        public void Dispose()
        {
            ServiceLocatorInstance.Instance.Injector = null;
            CCacheManager.GlobalCache.Flush();
            Injector.Dispose();
        }

        /// <summary>A user row with its preferences, as the user tables give them.</summary>
        internal sealed class DirectoryUser : CUser
        {
            private readonly CUserPreference _preferences;

            public DirectoryUser(int id, string domain, string userName, string email, bool enabled)
                : base(id, Guid.NewGuid(), userName, userName, domain, email, null, 1, 1, enabled, 0, true, false, false)
            {
                _preferences = new CUserPreference(id, true, false, false, email, null, "+34 600 111 222", DateTime.MaxValue, id, 1, 1);
            }

            public override CUserPreference UserPreferences => _preferences;
        }

        /// <summary>The BAAUTHENTICATION rows, as IAuthenticationServices reads and writes them.</summary>
        internal sealed class AuthenticationRows : IAuthenticationServices
        {
            private readonly DataTable _table = new DataTable("BAAUTHENTICATION");

            public AuthenticationRows()
            {
                _table.Columns.Add("idUser", typeof(int));
                _table.Columns.Add("password", typeof(string));
                _table.Columns.Add("secretQuestion", typeof(string));
                _table.Columns.Add("secretAnswer", typeof(string));
                _table.Columns.Add("locked", typeof(bool));
                _table.Columns.Add("expired", typeof(bool));
                _table.Columns.Add("lastLogonDate", typeof(DateTime));
                _table.Columns.Add("lastChangePasswordDate", typeof(DateTime));
                _table.Columns.Add("failedLoginAttempts", typeof(int));
            }

            public void Add(int idUser, string encryptedPassword)
            {
                _table.Rows.Add(idUser, encryptedPassword, string.Empty, string.Empty, false, false, DateTime.Now, DateTime.Now, 0);
            }

            public DataRow GetAuthenticationInfo(int idUser) => _table.Select("idUser = " + idUser)[0];

            public void UpdateAuthenticationInfo(int idUser, string encryptedPassword, string encryptedSecretQuestion, string encryptedSecretAnswer, bool locked, bool expired, bool passwordChanged)
            {
                DataRow row = GetAuthenticationInfo(idUser);
                row["password"] = encryptedPassword;
                row["locked"] = locked;
                row["expired"] = expired;
                if (passwordChanged)
                {
                    row["lastChangePasswordDate"] = DateTime.Now;
                }
            }

            public void IncrementFailedLogin(int idUser) => GetAuthenticationInfo(idUser)["failedLoginAttempts"] = (int)GetAuthenticationInfo(idUser)["failedLoginAttempts"] + 1;

            public void RegisterSuccessfulLogin(int idUser)
            {
                GetAuthenticationInfo(idUser)["failedLoginAttempts"] = 0;
                GetAuthenticationInfo(idUser)["lastLogonDate"] = DateTime.Now;
            }

            public void AddPasswordToHistory(string password, string username, int idUser, int enforcePasswordHistory) { }
            public DataTable GetUserPasswordHistory(int idUser) => throw new NotSupportedException();
            public void CreateUserPendingRequest(int idUser, string observation) => throw new NotSupportedException();
            public DataTable GetUserPendingRequests() => throw new NotSupportedException();
            public UserPendingRequest GetUserPendingRequest(int idUser) => null;
            public void ProcessUserPendingRequest(int idUser) => throw new NotSupportedException();
        }
    }
}
