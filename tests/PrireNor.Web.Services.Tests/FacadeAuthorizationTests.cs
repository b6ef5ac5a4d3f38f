/*
 * Checks the authorization facade's page and object checks, which read the attributes of the
 * method passed in as the action. The facade is built over a fake page validator, a fake object
 * check and a fake audit logger that records each entry's content and user name. A refusal
 * surfaces as an HttpResponseException, and Refusal turns it into its status code, or null when
 * the check passes. The page theory compares the all-pages and any-page checks. The object theory
 * checks that only a refusal is audited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Web.Http;
using Prirenor.MD.BusinessEntities.Security;
using Prirenor.Trace.Audit.Logs;
using PrireNor.Authentication.CustomAttributes;
using PrireNor.Authorization.Services;
using PrireNor.Defs;
using PrireNor.Web.Services.Rest.AuthorizationHandler.Facade;
using Xunit;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// The checks every REST action makes from its attributes: pages (all must pass, or any
    /// one for the "any" check), objects (a refusal is written to the audit log), and the
    /// single-user installation that skips them all.
    /// </summary>
    [Collection("ServiceLocator")]
    public class FacadeAuthorizationTests
    {
        /// <summary>
        /// The user's name and domain are the only credential members stubbed; the audit entries
        /// are expected to end in this user name.
        /// </summary>
        private readonly ICredential _user = new Fake<ICredential>().On("get_UserName", a => "ann").On("get_Domain", a => "corp").Object;
        /// <summary>
        /// Each test gets its own instance, so audit entries never carry over between tests.
        /// </summary>
        private readonly List<string> _audit = new List<string>();

        /// <summary>
        /// Two page attributes on one method, so the all-pages and any-page checks can disagree.
        /// </summary>
        [AuthorizedPages(AuthorizationPages.UserAdmin)]
        [AuthorizedPages(AuthorizationPages.CaseAdmin)]
        private void TwoPages() { }

        /// <summary>
        /// A method with no page attributes at all.
        /// </summary>
        private void NoPages() { }

        /// <summary>
        /// The object check reads this attribute's object type and permission.
        /// </summary>
        [AuthorizationObject(AuthorizationObjectType.ParametricEntities, AuthorizationPermissionType.ViewData)]
        private void OneObject() { }

        /// <summary>
        /// The attributed methods are private instance methods, so the lookup needs NonPublic and
        /// Instance.
        /// </summary>
        private static MethodBase Action(string name) => typeof(FacadeAuthorizationTests).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic);

        private IAuthorizationHandlerFacade Facade(bool singleUser, AuthorizationPages[] granted, bool objectGranted = false)
        {
            var db = FakeDatabase.Instance;
            db.Reset();
            db.Locate();
            // The audit fake reads EventContent and Username by reflection from whatever object is
            // logged.
            db.Services[typeof(IAuditLogger)] = new Fake<IAuditLogger>().On("Log", a => { _audit.Add(a[0].GetType().GetProperty("EventContent").GetValue(a[0]) + " by " + a[0].GetType().GetProperty("Username").GetValue(a[0])); return null; }).Object;
            // The validator passes only when every page it is handed is granted, and the
            // single-user flag decides the install check.
            var pages = new Fake<IAuthorizationPageValidator>()
                .On("ValidateOnlyOneUserAuthorization", a => singleUser)
                .On("VerificateAuthorization", a => ((AuthorizationPages[])a[2]).All(granted.Contains));
            var authorization = new Fake<IBLAuthorization>().On("HasAccessToObject", a => objectGranted);
            return FacadeSeams.Create<IAuthorizationHandlerFacade>("PrireNor.Web.Services.Rest.AuthorizationHandler.Facade.AuthorizationHandlerFacade", pages.Object, authorization.Object);
        }

        /// <summary>
        /// A check that throws anything other than HttpResponseException still fails the test.
        /// </summary>
        private static HttpStatusCode? Refusal(Action check)
        {
            try { check(); return null; }
            catch (HttpResponseException e) { return e.Response.StatusCode; }
        }

        /// <summary>
        /// Rows trace as follows: both pages granted passes both checks; only UserAdmin fails "all"
        /// with 403 but passes "any"; nothing granted fails both; no attributes passes "all" but
        /// fails "any"; a single-user install passes both with nothing granted.
        /// </summary>
        [Theory]
        [InlineData(false, "UserAdmin CaseAdmin", "TwoPages", null, null)]
        [InlineData(false, "UserAdmin", "TwoPages", HttpStatusCode.Forbidden, null)]
        [InlineData(false, "", "TwoPages", HttpStatusCode.Forbidden, HttpStatusCode.Forbidden)]
        [InlineData(false, "", "NoPages", null, HttpStatusCode.Forbidden)]
        [InlineData(true, "", "TwoPages", null, null)]
        public void Page_checks_need_every_attribute_or_any_one_and_a_single_user_install_skips_them(bool singleUser, string granted,
            string action, HttpStatusCode? all, HttpStatusCode? any)
        {
            // The space-separated names in the row become the granted pages; an empty string gives
            // none.
            var pages = granted.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(p => (AuthorizationPages)Enum.Parse(typeof(AuthorizationPages), p)).ToArray();
            var facade = Facade(singleUser, pages);

            Assert.Equal(all, Refusal(() => facade.ValidatePageAuthorization(_user, Action(action))));
            Assert.Equal(any, Refusal(() => facade.ValidatePageAuthorizationAny(_user, Action(action))));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void A_refused_object_is_audited_with_the_user_and_ends_the_call_with_403(bool granted)
        {
            var facade = Facade(false, new AuthorizationPages[0], granted);

            var status = Refusal(() => facade.ValidateObjectAuthorization(_user, Action("OneObject"), Guid.NewGuid()));

            // A granted object passes with no status, and a refused one ends the call with 403.
            Assert.Equal(granted ? (HttpStatusCode?)null : HttpStatusCode.Forbidden, status);
            if (granted)
                Assert.Empty(_audit);
            else
                Assert.Contains("\"ObjectType\":0,\"PermissionType\":1", Assert.Single(_audit));
            // When entries exist, each must name the calling user.
            Assert.All(_audit, entry => Assert.EndsWith(" by ann", entry));
        }
    }
}
