using System.IO;
using System.Web;
using PrireNor.Defs;
using PrireNor.UI.Authorization;
using PrireNor.UI.WFBase;
using Prirenor.MD.BusinessEntities.Security;
using PrireNor.Defs.AppDomains.Interfaces;

namespace PrireNor.UI.AJAX.Tests
{
    /// <summary>
    /// The page an AJAX request runs in: the facades a test gives it, the page's request, the
    /// locator of FakeDatabase with an authorization check that records (or refuses) the pages
    /// and a resource catalogue that answers "[key]".
    /// </summary>
    internal sealed class TestSite : CSite
    {
        public PrireNor.Organization.IUserManager UserManager;
        public IBLWorkPortal WorkPortal;
        public IBLBusinessPolicy BusinessPolicy;
        public IBLWFES WFES;
        public IBLContentManager ContentManager;

        public readonly Fake<IAuthorizationAjaxValidator> Authorization = new Fake<IAuthorizationAjaxValidator>();
        public AuthorizationPages[] CheckedPages;
        public readonly FakeDatabase Db;

        private TestSite(FakeDatabase db) { Db = db; }

        public static TestSite Start()
        {
            var db = FakeDatabase.Instance;
            db.Reset();
            db.Locate();
            db.Services[typeof(IResourceCatalog)] = new Fake<IResourceCatalog>().On("GetResource", a => "[" + a[0] + "]").Object;
            var site = new TestSite(db);
            site.Authorization.On("CheckUserAuthorization", a => { site.CheckedPages = (AuthorizationPages[])a[2]; return null; });
            db.Services[typeof(IAuthorizationAjaxValidator)] = site.Authorization.Object;
            return site;
        }

        // The page's own request (HttpContext.Current stays unset: with it Mono reads settings from a web configuration).
        private readonly HttpContext _context = new HttpContext(new HttpRequest("ajax.aspx", "http://localhost/App/ajax.aspx", ""), new HttpResponse(new StringWriter()));
        protected override HttpContext Context => _context;

        public override bool ValidateUser() => true;
        public override object GetMagicFormInstance() => null;
        public override PrireNor.Organization.IUserManager oUserManager => UserManager;
        public override IBLWorkPortal oBLWorkPortal => WorkPortal;
        public override IBLBusinessPolicy oBLBusinessPolicy => BusinessPolicy;
        public override IBLWFES oBLWFES => WFES;
        public override IBLContentManager oBLContentManager => ContentManager;
    }
}
