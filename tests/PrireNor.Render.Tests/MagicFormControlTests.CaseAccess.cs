/*
 * Checks that the legacy render controller refuses a case the current user may not open. The test
 * fakes a signed-in credential and a case-access service that always answers no, and answers the
 * case query with one case row. It then runs the page's request handling and expects
 * UnauthorizedAccessException, with no work-item statement issued beforehand.
 */
using System;
using System.IO;
using System.Reflection;
using System.Web;
using PrireNor.Authentication;
using PrireNor.Authentication.Service;
using PrireNor.WFES;
using Xunit;
using static FakeDatabase;

namespace PrireNor.Render.Tests
{
    /// <summary>
    /// The legacy form controller (App/Render/RenderController.aspx) renders a work item of a case only for a
    /// signed-in user the case is open to.
    /// </summary>
    public partial class MagicFormControlTests
    {
        [Fact]
        public void TheLegacyControllerLoadsNoWorkItemOfACaseClosedToTheUser()
        {
            var db = FakeDatabase.Instance;
            // The fake database is a shared instance, so it is reset before this test sets its
            // services and answers.
            db.Reset();
            db.Locate();
            var credential = new CCredential { iUserId = 7 };
            db.Services[typeof(IAuthenticationService)] = new Fake<IAuthenticationService>().On("GetCurrentCredential", a => credential).Object;
            db.Services[typeof(ICaseAccessServices)] = new Fake<ICaseAccessServices>().On("IsAccessGranted", a => false).Object;
            // Only statements on the case view get a row, case 12, matching idCase in the
            // request's query; every other statement gets an empty result.
            db.Answer = s => s.Sql.Contains("FROM VWBA_WFE_WFCASE") ? Rows(s.Sql, Row("idCase", 12, "casCreationDate", DateTime.Today, "priority", 1, "severity", 1,
                "idWorkflow", 2, "idCreatorUser", 8, "idCaseManager", 8, "idCaseState", 1, "radNumber", "12", "idSubProcType", 1, "ancestorPath", "", "amount", 0m,
                "casSolutionDate", null, "idParentCase", null, "idParentTask", null, "idParentWorkItem", null, "casExtEstimatedSolutionDate", null, "CaseClosed", null, "idCasePath", null,
                "idOrg", null, "idCaseAccess", null, "caseGUID", null, "GuidPlan", null, "guidAdhocProcess", null)) : Rows(s.Sql);
            var context = new HttpContext(new HttpRequest("", "http://localhost/App/Render/RenderController.aspx", "idCase=12&idWorkitem=3&idForm=5"), new HttpResponse(new StringWriter()));
            var controller = new PrireNor.Render.Old.RenderController();
            // Page exposes no setter for its context or request, so the private fields of
            // System.Web.UI.Page are filled by reflection before ProcessRequest runs.
            typeof(System.Web.UI.Page).GetField("_context", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(controller, context);
            typeof(System.Web.UI.Page).GetField("_request", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(controller, context.Request);

            Assert.Throws<UnauthorizedAccessException>(() => controller.ProcessRequest());

            // No recorded statement mentions WORKITEM, so the access check ran before the work
            // item was loaded.
            Assert.DoesNotContain(db.Statements, s => s.Sql.Contains("WORKITEM"));
        }
    }
}
