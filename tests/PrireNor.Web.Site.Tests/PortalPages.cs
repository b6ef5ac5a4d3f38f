using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using PrireNor.Authentication.Service;
using PrireNor.Defs;
using PrireNor.Defs.Authentication;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Organization;
using PrireNor.Organization.UserDelegate;
using PrireNor.Analysis.ClientFacade.PublicServices;
using Xunit;

namespace PrireNor.Web.Site.Tests
{
    /// <summary>
    /// The work portal's pages served by ASP.NET's own pipeline, in an application domain of their own
    /// (ApplicationHost, as a web server makes it): a copy of web/ (its markup and web.config) under the temp
    /// folder, whose bin is this test project's output folder (025 and all it references, as web/start.sh's
    /// bin). Each page is parsed and compiled from its markup and runs its whole life cycle.
    /// The site's Global.asax is left out: its start builds the real container, which does not build yet;
    /// the host's service locator is the shared FakeDatabase's instead (the SQL Server provider records the
    /// statements, services are the test's), with a signed-in user.
    /// </summary>
    public sealed class PortalPages : IDisposable
    {
        private readonly string _site;
        private readonly AppDomain _domain;

        public PageHost Host { get; }

        public PortalPages()
        {
            var root = WorkPortalSite.FindWorkTree();
            _site = Path.Combine(Path.GetTempPath(), "prirenor-pages-" + Guid.NewGuid().ToString("N"));
            WorkPortalSite.CopyDirectory(Path.Combine(root, "web"), _site, "bin", ".xsp4", "xsp4-compat");
            File.Delete(Path.Combine(_site, "Global.asax"));
            using (var ln = Process.Start(new ProcessStartInfo("ln", "-s \"" + Path.GetDirectoryName(typeof(PortalPages).Assembly.Location) + "\" \"" + Path.Combine(_site, "bin") + "\"") { UseShellExecute = false }))
            {
                ln.WaitForExit();
            }
            Host = (PageHost)ApplicationHost.CreateApplicationHost(typeof(PageHost), "/", _site);
            _domain = Host.Domain;
        }

        public void Dispose()
        {
            try { AppDomain.Unload(_domain); } catch (SystemException) { }
            try { Directory.Delete(_site, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }
    }

    [CollectionDefinition("Pages")]
    public class PagesCollection : ICollectionFixture<PortalPages>
    {
    }

    /// <summary>One answer of the site: status, Location header, body, and the statements the request sent.</summary>
    [Serializable]
    public sealed class Answer
    {
        public int Status;
        public string Location;
        public string Body;
        public string[] Statements;

        /// <summary>The exception type ASP.NET's error page names first, or null.</summary>
        public string Error => Regex.Match(Body, @"<h1>([\w.`]+)</h1>") is var m && m.Success ? m.Groups[1].Value : null;

        public override string ToString() => Status + " " + Location + "\n" + string.Join("\n", Statements) + "\n" + Body;

        /// <summary>The value of the hidden field <paramref name="name"/> the page rendered.</summary>
        public string Hidden(string name) => HttpUtility.HtmlDecode(Regex.Match(Body, "name=\"" + name + "\"[^>]*value=\"([^\"]*)\"").Groups[1].Value);
    }

    /// <summary>The site's side: its services and the requests sent to its pipeline.</summary>
    public sealed class PageHost : MarshalByRefObject
    {
        /// <summary>The credentials the sign-in page sent to the authenticator.</summary>
        private readonly List<string> _signIns = new List<string>();

        /// <summary>The calls of the resource catalog.</summary>
        private readonly List<string> _calls = new List<string>();

        public override object InitializeLifetimeService() => null;

        public AppDomain Domain => AppDomain.CurrentDomain;

        public string[] SignIns => _signIns.ToArray();

        public string[] Calls => _calls.ToArray();

        /// <summary>The statements whose SQL holds <paramref name="fragment"/> are answered with the rows given.</summary>
        public void Answer(string fragment, string columns, params object[][] rows)
        {
            var previous = FakeDatabase.Instance.Answer;
            FakeDatabase.Instance.Answer = statement => statement.Sql.Contains(fragment) ? FakeDatabase.Table(columns, rows) : previous(statement);
        }

        /// <summary>The signed-in user has delegated to the users given.</summary>
        public void Delegates(params int[] idUsers)
        {
            FakeDatabase.Instance.Services[typeof(IUserDelegationManager)] = Fake<IUserDelegationManager>.Create((method, args) => new List<int>(idUsers), out _);
        }

        /// <summary>The analysis metadata's active processes (id and display name).</summary>
        public void ActiveProcesses(int id, string displayName)
        {
            FakeDatabase.Instance.Services[typeof(IDimensionMetadataHelper)] = Fake<IDimensionMetadataHelper>.Create((method, args) =>
                method == "GetActiveWfClasses" && (EProcessType)args[0] == EProcessType.Process
                    ? new[] { new WfClassModel { Id = id, DisplayName = displayName, IdProcessEntity = 10000 + id } } : null, out _);
        }

        /// <summary>No statements, the test's services: a signed-in user, "jane" of domain "DOM" (id 7).</summary>
        public void Reset()
        {
            var db = FakeDatabase.Instance;
            db.Reset();
            db.Locate();
            _signIns.Clear();
            _calls.Clear();
            var jane = new PrireNor.Authentication.CCredential("jane", "", "DOM") { iUserId = 7 };
            db.Services[typeof(IAuthenticationService)] = Fake<IAuthenticationService>.Create((method, args) =>
            {
                switch (method)
                {
                    case "GetCurrentCredential":
                    case "LoadCredential":
                        return jane;
                    case "GetCurrentUICulture":
                    case "GetCurrencyCulture":
                        return System.Globalization.CultureInfo.InvariantCulture;
                    case "UserAuthenticate":
                        // The account is refused, as the database's authenticator refuses an unknown one.
                        var sent = (CredentialsFromUser)args[0];
                        _signIns.Add(sent.Domain + "\\" + sent.UserName + ":" + sent.Password);
                        string message = null;
                        throw new UserInvalidCredentialException(sent.Domain, sent.UserName, ref message);
                    default:
                        return null;
                }
            }, out _);
            // Resource texts answer with their key; the users' table has one domain.
            db.Services[typeof(IResourceCatalog)] = Fake<IResourceCatalog>.Create((method, args) =>
            {
                _calls.Add("IResourceCatalog." + method);
                return method == "GetResource" ? args[0] ?? "" : method == "GetStringMetadata" ? args[args.Length - 1] : null;
            }, out _);
            db.Services[typeof(IUserManagerFactory)] = Fake<IUserManagerFactory>.Create((method, args) => new CUserManager(), out _);
            Answer("SELECT DISTINCT domain FROM WFUSER", "domain", new object[] { "DOM" });
        }

        /// <summary>The class ASP.NET compiles from the view <paramref name="virtualPath"/> derives from, or the compiler's error.</summary>
        public string Compile(string virtualPath)
        {
            HttpContext.Current = new HttpContext(new SiteRequest("GET", "Default.aspx", "", null, new MemoryStream()));
            try
            {
                return System.Web.Compilation.BuildManager.GetCompiledType(virtualPath).BaseType.FullName;
            }
            catch (HttpException e)
            {
                return e.Message + " " + e.InnerException?.Message;
            }
            finally
            {
                HttpContext.Current = null;
            }
        }

        /// <summary>
        /// Sends <paramref name="method"/> of <paramref name="path"/> (relative to the site) with the query and,
        /// for a POST, the form fields, from a page of the portal (Referer).
        /// </summary>
        public Answer Send(string method, string path, string query = "", string form = null)
        {
            var body = new MemoryStream();
            var request = new SiteRequest(method, path, query, form, body);
            HttpRuntime.ProcessRequest(request);
            request.Done.WaitOne(60000);
            return new Answer
            {
                Status = request.Status,
                Location = request.Location,
                Body = Encoding.UTF8.GetString(body.ToArray()),
                Statements = FakeDatabase.Instance.Statements.Select(s => s.Sql.Trim() + string.Concat(s.Parameters.Select(p => " " + p.Key + "=" + p.Value))).ToArray(),
            };
        }

        /// <summary>
        /// A request as xsp4 hands it on: the path in the application (Mono's SimpleWorkerRequest reads a page
        /// in a subfolder as folder and path info), its headers, form body and the answer's status and headers.
        /// </summary>
        private sealed class SiteRequest : SimpleWorkerRequest
        {
            private readonly string _method, _path;
            private readonly byte[] _form;
            private readonly Stream _body;
            public readonly System.Threading.ManualResetEvent Done = new System.Threading.ManualResetEvent(false);
            public int Status = 200;
            public string Location;

            public SiteRequest(string method, string path, string query, string form, Stream body)
                : base(path, query, new StringWriter())
            {
                _method = method;
                _path = "/" + path;
                _form = form == null ? null : Encoding.UTF8.GetBytes(form);
                _body = body;
            }

            public override string GetHttpVerbName() => _method;
            public override string GetUriPath() => _path;
            public override string GetFilePath() => _path;
            public override string GetRawUrl() => _path + (GetQueryString().Length > 0 ? "?" + GetQueryString() : "");
            public override string GetPathInfo() => "";
            public override byte[] GetPreloadedEntityBody() => _form;
            public override bool IsEntireEntityBodyIsPreloaded() => true;

            public override string GetKnownRequestHeader(int index)
            {
                switch (index)
                {
                    case HeaderReferer: return "http://localhost/index.html";
                    case HeaderContentType: return _form != null ? "application/x-www-form-urlencoded" : null;
                    case HeaderContentLength: return _form?.Length.ToString();
                    default: return base.GetKnownRequestHeader(index);
                }
            }

            public override void SendStatus(int statusCode, string statusDescription) => Status = statusCode;

            public override void SendKnownResponseHeader(int index, string value)
            {
                if (index == HeaderLocation)
                    Location = value;
            }

            public override void SendUnknownResponseHeader(string name, string value)
            {
                if (name == "Location")
                    Location = value;
            }

            public override void SendResponseFromMemory(byte[] data, int length) => _body.Write(data, 0, length);

            public override void EndOfRequest() => Done.Set();
        }
    }
}
