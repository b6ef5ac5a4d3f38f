/*
 * Drives WorkflowFacade with XML requests against the fake database and checks both the answer and
 * the SQL statements recorded. The constructor resets the fake and installs a proxied
 * authentication service. It also scripts the scalar and table answers: one running case 12 of
 * workflow 3, and the Claims workflow row. Tests suspend that case, try to create a case without
 * permission, and send activity requests that lack a case or a task. Dispose cleans the settings
 * factory after each test.
 */
using System;
using System.Linq;
using System.Xml;
using PrireNor.Authentication;
using PrireNor.Authentication.Service;
using PrireNor.Defs;
using PrireNor.SOA.WorkFlowManager;
using Prirenor.Settings;
using Xunit;
using static FakeDatabase;

namespace PrireNor.SOA.Tests
{
    /// <summary>
    /// Workflow Engine SOA: the XML requests CWorkflowSOAWrapper (072) hands to WorkflowFacade,
    /// down to the SQL the case store receives. Case 12 of workflow 3 is running; every user name
    /// is known.
    /// </summary>
    public class WorkflowSoaTests : IDisposable
    {
        /// <summary>
        /// The fake database is a single shared instance, so the constructor resets it before every
        /// test.
        /// </summary>
        private readonly FakeDatabase _db = FakeDatabase.Instance;

        public WorkflowSoaTests()
        {
            _db.Reset();
            // Users resolves every name but nobody, so a failure in the create test comes from
            // authorisation and not from an unknown user.
            _db.Services[typeof(IAuthenticationService)] = new Castle.DynamicProxy.ProxyGenerator().CreateInterfaceProxyWithoutTarget<IAuthenticationService>(new Users());
            // Scalar answers: the WFCLASS view query gets a new Guid string, and the info table's
            // Version key gets 2.0, Build gets 40, and any other key gets 0. Every other scalar
            // gets null.
            _db.Scalar = s => s.Sql.Contains("FROM VWBA_WFCLASS") ? Guid.NewGuid().ToString() : s.Sql.Contains("FROM PrirenorInfo") ? ((string)s.Parameters["@key"] == "Version" ? "2.0" : (string)s.Parameters["@key"] == "Build" ? "40" : "0") : null;
            // Case queries get one row for case 12 in the Running state, with values in the order
            // the column string lists them. The workflow-class join gets the Claims row for
            // workflow 3, and any other query gets null.
            _db.Answer = s =>
                (s.Sql.Contains("FROM VWBA_WFE_WFCASE") || s.Sql.Contains("from WFCASE where")) ? Table(
                    "idCase casCreationDate casSolutionDate priority severity idWorkflow idCreatorUser idCaseManager idCaseState idParentCase idParentTask idParentWorkItem radNumber idSubProcType casExtEstimatedSolutionDate CaseClosed idCasePath ancestorPath amount idOrg idCaseAccess caseGUID GuidPlan guidAdhocProcess",
                    new object[] { 12, new DateTime(2026, 3, 1), new DateTime(2026, 3, 9), 2, 2, 3, 5, 5, (int)EProcessState.Running, DBNull.Value, DBNull.Value, DBNull.Value, "R-12", (int)ESubProcessType.None, DBNull.Value, false, DBNull.Value, "", 150m, 1, DBNull.Value, Guid.NewGuid().ToString(), DBNull.Value, DBNull.Value }) :
                s.Sql.Contains("FROM WFCLASS, WORKFLOW") ? Table(
                    "idWorkflow guidworkflow idWfClass wfClsName wfClsDisplayName wfClsDescription wfClsHelpText wfClsDisplayOrder wfCreationDate idAllocPrinciple wfVersion wfActive wfEstimatedDuration idwfAccessType display wfExtEstimatedDuration idGlobalForm idSummaryForm formsVersion wfClsUseParentRadNumber wfSupportsScopes wfClsHelpURL wfCaseAccessType guidWFClass deleted",
                    new object[] { 3, Guid.NewGuid(), 2, "Claims", "Claims", "", "", 0, new DateTime(2026, 1, 1), DBNull.Value, "1", true, 480, DBNull.Value, true, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, false, false, "", DBNull.Value, Guid.NewGuid(), false }) :
                null;
        }

        public void Dispose()
        {
            CSettingsFactory.Clean();
        }

        private static XmlDocument Xml(string xml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc;
        }

        [Fact]
        public void SuspendCasesStoresTheSuspendedState()
        {
            var cases = new WorkflowFacade().suspendCases(Xml("<PrireNorWSParam><Cases><idCase>12</idCase></Cases></PrireNorWSParam>"));

            // An empty ErrorCode marks success for the single case answered.
            Assert.Equal("", Assert.Single(cases.Items).Error.ErrorCode);
            var update = _db.Statements.Single(s => s.Sql.Contains("UPDATE WFCASE"));
            // The UPDATE must carry Suspended as @idCaseState and 12 as @idCase, compared in that
            // order.
            Assert.Equal(new object[] { (int)EProcessState.Suspended, 12 }, new[] { "@idCaseState", "@idCase" }.Select(p => update.Parameters[p]));
        }

        // A user the authorisation service does not allow gets the permission error in the answer
        // for that case, and no case is written.
        [Fact]
        public void CreateCasesWithoutPermissionAnswersTheError()
        {
            // ana is a known user, so the refusal in the answer comes from case-creation
            // permission on Claims.
            var cases = new WorkflowFacade().createCases("<PrireNorWSParam><domain>d</domain><userName>ana</userName><Cases><Case><Process>Claims</Process><Entities/></Case></Cases></PrireNorWSParam>");

            var error = Assert.Single(cases.Items).Error;
            Assert.Equal("User ana does not have permissions to create cases of the process Claims", error.ErrorMessage);
            Assert.Equal("1145", error.ErrorCode);
            // The error is returned in the answer rather than thrown, and no INSERT into WFCASE is
            // issued.
            Assert.DoesNotContain(_db.Statements, s => s.Sql.Contains("INSERT INTO WFCASE"));
        }

        // An activity request names its case (idCase or radNumber) and its task (taskName, taskId or
        // idWorkItem); one that leaves either out is refused before anything runs.
        [Theory]
        [InlineData("<idCase>12</idCase>", "taskId or taskName missing")]
        [InlineData("<taskName>Review</taskName>", "radNumber is missing")]
        public void PerformActivityWithoutCaseOrTaskIsRefused(string activityData, string message)
        {
            // ThrowsAny accepts any exception type, so only the message is checked. idCase alone
            // leaves out the task, and taskName alone leaves out the case, which the message
            // reports as radNumber.
            var ex = Assert.ThrowsAny<Exception>(() => new WorkflowFacade().performActivity("<PrireNorWSParam><ActivityData>" + activityData + "</ActivityData><Entities/></PrireNorWSParam>"));

            Assert.Equal(message, ex.Message);
            // The refusal comes before any work-item SQL is issued.
            Assert.DoesNotContain(_db.Statements, s => s.Sql.Contains("WORKITEM"));
        }

        // Every name but "nobody" is a user.
        private sealed class Users : Castle.DynamicProxy.IInterceptor
        {
            public void Intercept(Castle.DynamicProxy.IInvocation invocation)
            {
                // For LoadCredential, the last argument is the user name and the first becomes the
                // credential's third constructor argument; any other method returns null.
                var args = invocation.Arguments;
                invocation.ReturnValue = invocation.Method.Name == "LoadCredential" && (string)args[args.Length - 1] != "nobody"
                    ? new CCredential((string)args[args.Length - 1], "1", (string)args[0]) : null;
            }
        }
    }
}
