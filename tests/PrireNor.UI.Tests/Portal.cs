using System;
using System.Collections;
using System.IO;
using System.Web;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Defs.BAEnvironment;
using PrireNor.Organization.UserDelegate;
using Prirenor.DependencyInjector;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Settings;

namespace PrireNor.UI.Tests
{
    /// <summary>
    /// What the work portal finds around a request: the container its pages resolve their services from
    /// (resource texts answer with their key, localized metadata with its given text), empty application settings and the current HTTP request.
    /// </summary>
    public abstract class Portal : IDisposable
    {
        protected readonly SimpleInjectorImplementation Injector = new SimpleInjectorImplementation();

        static Portal()
        {
            // What hosting gives the web application: its virtual and physical paths.
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".appPath", Path.GetTempPath());
            AppDomain.CurrentDomain.SetData(".appId", "prirenor-ui-tests");
        }

        protected Portal()
        {
            CSettingsFactory.Initialize(new Hashtable());
            Injector.RegisterInstance<IResourceCatalog>(new Fake<IResourceCatalog>()
                .On("GetResource", args => args[0] + ": '{0}'")
                .On("GetStringMetadata", args => args[args.Length - 1]).Object);
            Injector.RegisterInstance<IUserDelegationManager>(new Fake<IUserDelegationManager>().Object);
            Injector.RegisterInstance<IBusinessEnvironmentService>(new Fake<IBusinessEnvironmentService>().Object);
            ServiceLocatorInstance.Instance.Injector = Injector;
        }

        /// <summary>Makes a GET of the page the current request; the response body goes to <paramref name="body"/>.</summary>
        protected static HttpContext Request(string page, string query = "", Stream body = null)
        {
            var context = new HttpContext(new AppRequest(page, query, body ?? new MemoryStream()));
            HttpContext.Current = context;
            return context;
        }

        /// <summary>A request to the application at / (in the temp folder) whose response body is kept.</summary>
        private sealed class AppRequest : System.Web.Hosting.SimpleWorkerRequest
        {
            private readonly Stream _body;

            public AppRequest(string page, string query, Stream body) : base("/", Path.GetTempPath(), page, query, new StringWriter())
            {
                _body = body;
            }

            public override string MapPath(string virtualPath) => Path.Combine(Path.GetTempPath(), virtualPath.TrimStart('/'));

            public override void SendResponseFromMemory(byte[] data, int length)
            {
                _body.Write(data, 0, length);
            }
        }

        public virtual void Dispose()
        {
            HttpContext.Current = null;
            ServiceLocatorInstance.Instance.Injector = null;
            Injector.Dispose();
            CSettingsFactory.Clean();
        }
    }
}
