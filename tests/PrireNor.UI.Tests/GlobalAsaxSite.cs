using System;
using System.Collections.Generic;
using System.Reflection;
using System.Web;
using PrireNor.Configuration.Web.Headers;
using PrireNor.Configuration.Web.Uri;
using PrireNor.Defs;
using PrireNor.Defs.BAEnvironment;
using PrireNor.Defs.Validations.Host;
using PrireNor.Defs.Validations.Url;
using PrireNor.UI.WFBiz;
using PrireNor.Util.MaintenanceWindow;
using PrireNor.Web.Injection;
using Prirenor.Settings;
using Prirenor.UtilCommon.Logger.EventLogCore;

namespace PrireNor.UI.Tests
{
    /// <summary>
    /// The web application (CGlobalAsax) as the host runs it for one hand-made request: the container it
    /// builds is the test's, and the services of the request pipeline record, in <see cref="Steps"/>, the
    /// order the pipeline calls them in.
    /// </summary>
    public abstract class GlobalAsaxSite : Portal
    {
        protected readonly List<string> Steps = new List<string>();

        /// <summary>What the URL validator answers for legacy ASMX, secure WS and WS-Security requests.</summary>
        protected bool LegacyAllowed = true, SecureWSAllowed = true, IsWSRequest;

        private protected readonly Fake<IUriService> Uri = new Fake<IUriService>();

        protected GlobalAsaxSite()
        {
            // The web host reads its settings from web.config.
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.AppConfigFile;
            CSettingsFactory.Initialize(new System.Collections.Hashtable());
            Uri.On("RedirectIISApplicationPath", Step<string>("RedirectIISApplicationPath", null))
                .On("CheckRequestSize", Step<string>("CheckRequestSize", null))
                .On("CheckFederateRedirectRequest", Step<object>("CheckFederateRedirectRequest", null))
                .On("CheckRequestAuthenticationError", Step<object>("CheckRequestAuthenticationError", null));
            Injector.RegisterInstance<IUriService>(Uri.Object);
            Injector.RegisterInstance<IHeaderManagerService>(new Fake<IHeaderManagerService>()
                .On("AddHttpOptionsHeaders", Step<object>("AddHttpOptionsHeaders", null))
                .On("AddHSTSHeader", Step<object>("AddHSTSHeader", null)).Object);
            Injector.RegisterInstance<IUrlServiceValidatior>(new Fake<IUrlServiceValidatior>()
                .On("IsAllowedLegacyService", a => { Steps.Add("IsAllowedLegacyService"); return LegacyAllowed; })
                .On("IsAllowedWSSecurityService", a => { Steps.Add("IsAllowedWSSecurityService"); return SecureWSAllowed; })
                .On("IsRequestWSSecurityService", a => IsWSRequest)
                .On("GetErrorPageUrl", a => (bool)a[0] ? "../error.html" : "~/error.html").Object);
            Injector.RegisterInstance<IMaintenanceWindowManager>(new Fake<IMaintenanceWindowManager>()
                .On("RewriteMaintenanceWindowResponse", Step<object>("RewriteMaintenanceWindowResponse", null)).Object);
            Injector.RegisterInstance<IHostServiceValidator>(new Fake<IHostServiceValidator>()
                .On("ShouldHandleDefaultHome404ErrorForWinXpIIS", a => false).Object);
            Injector.RegisterInstance<IBusinessEnvironmentService>(new Fake<IBusinessEnvironmentService>()
                .On("GetCurrentEnvironment", a => new BusinessEnvironment(1, "Development", EnvironmentType.DEVELOPMENT, true)).Object);
            Injector.RegisterInstance<IEventLogService>(new Fake<IEventLogService>()
                .On("WriteErrorInEventLog", a => { Steps.Add("WriteErrorInEventLog"); return null; }).Object);
        }

        public override void Dispose()
        {
            base.Dispose();
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.None;
        }

        private Func<object[], object> Step<T>(string name, T result) => args => { Steps.Add(name); return result; };

        /// <summary>The application instance the host gives the request <paramref name="page"/>.</summary>
        protected static Host App(string page, System.IO.Stream body = null)
        {
            // The host has run the application's start: the request and response are available to it.
            var factory = typeof(HttpApplication).Assembly.GetType("System.Web.HttpApplicationFactory");
            var theFactory = factory.GetField("theFactory", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            factory.GetField("app_start_needed", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(theFactory, false);

            var context = new HttpContext(new SiteRequest(page, body ?? new System.IO.MemoryStream()));
            HttpContext.Current = context;
            var app = new Host();
            typeof(HttpApplication).GetField("context", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(app, context);
            context.ApplicationInstance = app;
            return app;
        }

        /// <summary>
        /// A GET of the path <paramref name="page"/> of the application at / (in the temp folder), whose response body is kept
        /// (Mono's SimpleWorkerRequest reads a page in a subfolder as folder and path info).
        /// </summary>
        private sealed class SiteRequest : System.Web.Hosting.SimpleWorkerRequest
        {
            private readonly string _path;
            private readonly System.IO.Stream _body;

            public SiteRequest(string page, System.IO.Stream body) : base("/", System.IO.Path.GetTempPath(), page, "", new System.IO.StringWriter())
            {
                _path = "/" + page;
                _body = body;
            }

            public override string GetUriPath() => _path;
            public override string GetFilePath() => _path;
            public override string GetRawUrl() => _path;
            public override string GetPathInfo() => "";
            public override string MapPath(string virtualPath) => System.IO.Path.Combine(System.IO.Path.GetTempPath(), virtualPath.TrimStart('/'));
            public override void SendResponseFromMemory(byte[] data, int length) => _body.Write(data, 0, length);
        }

        /// <summary>The portal's Global.asax class; the container it builds is the one the test set up.</summary>
        protected sealed class Host : CGlobalAsax
        {
            public static IRestApplication Container = new Fake<IRestApplication>().Object;

            protected override IRestApplication BuildInjector() => Container;

            public System.Threading.Tasks.Task Start() => ApplicationStartAsync();
            public void BeginRequest() => Application_BeginRequest(this, EventArgs.Empty);
            public void AuthenticateRequest() => Application_AuthenticateRequest(this, EventArgs.Empty);
            public void OnAuthenticate(System.Web.Security.FormsAuthenticationEventArgs args) => FormsAuthentication_OnAuthenticate(this, args);
            public void EndRequest() => Application_EndRequest(this, EventArgs.Empty);
            public void Error() => Application_Error(this, EventArgs.Empty);

            /// <summary>Whether the request was ended (Mono's HttpResponse.End completes it when it does not abort the thread).</summary>
            public bool Ended => (bool)typeof(HttpApplication).GetField("stop_processing", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
        }
    }
}
