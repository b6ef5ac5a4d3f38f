using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Web;
using System.Web.SessionState;
using PrireNor.Authentication;
using PrireNor.Authentication.Service;
using PrireNor.Defs.BAEnvironment;
using PrireNor.Organization.UserDelegate;
using Prirenor.DependencyInjector;
using Prirenor.Injection.ServiceLocator;
using Prirenor.UtilCommon.Logger.EventLogCore;
using Prirenor.Web.RestServices.Framework.GenericRestHandler.Interfaces;
using Prirenor.Web.RestServices.Framework.GenericRestHandler.Models;
using Prirenor.Web.RestServices.Framework.Security;
using Prirenor.Web.RestServices.Framework.UrlResolution.Definitions.Models;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// What a /Handlers/* request finds in the web application: the container its handlers resolve
    /// their services from (the signed-in user's session and credential, the event log), and the
    /// router (IRestServicesHandler) built the way the container builds it: handler factory,
    /// resources manager, handler. The test registers its own seams before it sends.
    /// </summary>
    public abstract class HandlerSite : IDisposable
    {
        protected readonly SimpleInjectorImplementation Injector = new SimpleInjectorImplementation();
        protected readonly CCredential Credential = new CCredential("jane", "1", "DOM") { iUserId = 7 };
        protected readonly List<string> Logged = new List<string>();
        protected bool SessionValid = true;
        protected RestActionContext Authorized;
        protected Action<HttpContext> Refusing = c => { };

        static HandlerSite()
        {
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".appPath", Path.GetTempPath());
            AppDomain.CurrentDomain.SetData(".appId", "prirenor-handlers-tests");
        }

        protected HandlerSite()
        {
            WebServices.EnsureSettings();
            Register<IUserDelegationManager>(new Fake<IUserDelegationManager>().Object);
            Register<IBusinessEnvironmentService>(new Fake<IBusinessEnvironmentService>().Object);
            Register<IEventLogService>(new Fake<IEventLogService>()
                .On("WriteErrorInEventLog", a => { Logged.Add((string)a[a.Length - 1]); return null; }).Object);
            Register<IAuthenticationService>(new Fake<IAuthenticationService>()
                .On("ValidateSession", a => SessionValid)
                .On("GetCurrentCredential", a => Credential)
                .On("LoadCredential", a => Credential)
                .On("WriteRedirectIfUserSessionIsInvalid", a => null)
                .On("GetCurrentUICulture", a => CultureInfo.InvariantCulture)
                .On("GetCurrencyCulture", a => CultureInfo.InvariantCulture).Object);
            ServiceLocatorInstance.Instance.Injector = Injector;
        }

        /// <summary>
        /// Sends <paramref name="path"/> (e.g. "/Handlers/Query") through the router as the web app does;
        /// the filter answers <paramref name="allow"/> and keeps the action context it was asked about.
        /// </summary>
        protected HttpResponseModel Send(string path, string query, string form, bool allow, out string body)
        {
            var context = NewContext(path, query, form);
            // The web app's /Handlers/* host is a site page (controllers build their facades from it).
            MakeCurrent(context, new PrireNor.UI.WFBiz.CSite());
            var filter = Filter(allow);
            var request = new HttpRequestModel
            {
                HttpMethod = context.Request.HttpMethod,
                UrlPath = path,
                CustomRequestModel = new CustomRequest { FullHttpContext = context }
            };

            try
            {
                return Router().ProcessRequest(request, filter, null);
            }
            finally
            {
                body = Body(context);
            }
        }

        /// <summary>
        /// Sends <paramref name="path"/> through the web app's /Handlers/* entry (RestServicesHttpHandler, as web.config
        /// maps it), which takes the router and the filter from the container; returns what it wrote.
        /// </summary>
        protected string Enter(string path, bool allow)
        {
            var context = NewContext(path, null, null);
            Register<IRestAuthorizationFilter>(Filter(allow));
            // The router is built once the registrations are done (building it resolves the handlers).
            Register<IRestServicesHandler>(new Fake<IRestServicesHandler>().On("ProcessRequest", a => Router()
                .ProcessRequest((HttpRequestModel)a[0], (IRestAuthorizationFilter)a[1], (IBaseHandlerController)a[2])).Object);
            var entry = new Prirenor.Web.RestServices.Framework.GenericRestHandler.Implementation.RestServicesHttpHandler();
            MakeCurrent(context, entry);
            entry.ProcessRequest(context);
            return Body(context);
        }

        private IRestAuthorizationFilter Filter(bool allow) => new Fake<IRestAuthorizationFilter>().On("OnAuthorization", a =>
        {
            Authorized = (RestActionContext)a[0];
            if (!allow) Refusing((HttpContext)a[1]);
            return allow;
        }).Object;

        /// <summary>Serves a handler page the way IIS does: it becomes the request's handler, then processes it.</summary>
        protected string Serve(IHttpHandler page, string path, string query, string form = null)
        {
            var context = NewContext(path, query, form);
            MakeCurrent(context, page);
            page.ProcessRequest(context);
            return Body(context);
        }

        private static void MakeCurrent(HttpContext context, IHttpHandler page)
        {
            context.Handler = page;
            // Mono's pipeline makes it the current handler by pushing it (.NET does so on setting Handler).
            typeof(HttpContext).GetMethod("PushHandler", BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(context, new object[] { page });
        }

        private readonly HashSet<Type> _registered = new HashSet<Type>();

        /// <summary>Registers a seam the test answers.</summary>
        protected void Register<T>(T service) where T : class
        {
            _registered.Add(typeof(T));
            Injector.RegisterInstance<T>(service);
        }

        /// <summary>
        /// Stands empty seams (any call fails) for the interfaces a facade is built from that the test does not
        /// answer itself: the path resolves them but must not use them.
        /// </summary>
        protected void Stand(Type facade, params Type[] more)
        {
            var constructor = facade.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).OrderByDescending(c => c.GetParameters().Length).First();
            foreach (var service in constructor.GetParameters().Select(p => p.ParameterType).Where(t => t.IsInterface).Concat(more))
            {
                if (!_registered.Add(service)) continue;
                var fake = Activator.CreateInstance(typeof(Fake<>).MakeGenericType(service));
                Injector.RegisterInstance(service, fake.GetType().GetProperty("Object").GetValue(fake));
            }
        }

        /// <summary>The context of the last request sent.</summary>
        protected HttpContext LastContext { get; private set; }

        private HttpContext NewContext(string path, string query, string form)
        {
            _output = new MemoryStream();
            var context = LastContext = new HttpContext(new AppRequest(path, query, form, _output));
            // The handlers require session state (IRequiresSessionState): the signed-in user's session.
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("s1", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            HttpContext.Current = context;
            return context;
        }

        private MemoryStream _output;

        private string Body(HttpContext context)
        {
            try
            {
                context.Response.Flush();
            }
            catch (HttpException)
            {
            }

            return Encoding.UTF8.GetString(_output.ToArray());
        }

        private IRestServicesHandler Router()
        {
            var factory = WebServices.Create<object>("PrireNor.Web.Services.AshxRedirection.AshxHandlersFactory", Injector);
            var manager = WebServices.Create<object>("Prirenor.Web.RestServices.Framework.AshxRedirection.AshxResources.Implementation.AshxServicesResourcesManager", factory);
            return WebServices.Create<IRestServicesHandler>("Prirenor.Web.RestServices.Framework.GenericRestHandler.Implementation.RestServicesHandler", manager);
        }

        private sealed class CustomRequest : ICustomHttpRequestModel
        {
            public HttpContext FullHttpContext { get; set; }
        }

        /// <summary>A request to the application at / (a POST when it has a form); the raw response goes to the stream.</summary>
        private sealed class AppRequest : System.Web.Hosting.SimpleWorkerRequest
        {
            private readonly Stream _output;
            private readonly byte[] _form;

            public AppRequest(string path, string query, string form, Stream output)
                : base("/", Path.GetTempPath(), path.TrimStart('/'), query ?? "", new StringWriter())
            {
                _output = output;
                _form = form == null ? null : Encoding.UTF8.GetBytes(form);
            }

            public override string GetHttpVerbName() => _form == null ? "GET" : "POST";

            public override string GetKnownRequestHeader(int index)
            {
                if (_form != null && index == HeaderContentType) return "application/x-www-form-urlencoded";
                if (_form != null && index == HeaderContentLength) return _form.Length.ToString(CultureInfo.InvariantCulture);
                return base.GetKnownRequestHeader(index);
            }

            public override byte[] GetPreloadedEntityBody() => _form;

            public override int GetPreloadedEntityBodyLength() => _form?.Length ?? 0;

            public override int GetTotalEntityBodyLength() => _form?.Length ?? 0;

            public override bool IsEntireEntityBodyIsPreloaded() => true;

            public override string MapPath(string virtualPath) => Path.Combine(Path.GetTempPath(), virtualPath.TrimStart('/'));

            public override void SendResponseFromMemory(byte[] data, int length) => _output.Write(data, 0, length);
        }

        public virtual void Dispose()
        {
            HttpContext.Current = null;
            ServiceLocatorInstance.Instance.Injector = null;
            Injector.Dispose();
        }
    }
}
