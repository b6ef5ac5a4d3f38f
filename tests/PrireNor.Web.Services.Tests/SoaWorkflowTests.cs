/*
 * Each test feeds the SOA wrapper a raw request string, then checks two things: the XML it
 * answers, and the SQL statements the shared fake database recorded. The constructor resets that
 * singleton and restores the default settings cache. It also installs an authentication proxy and
 * wires scalar and row answers keyed on fragments of the SQL text. As a result, every read of the
 * case or of its workflow class gets one fixed row. Dispose restores the default settings again,
 * so a test that turns the deprecated methods off leaves them on for the next test.
 */
using System;
using System.Collections;
using System.Linq;
using System.Xml;
using PrireNor.Authentication;
using PrireNor.Authentication.Service;
using PrireNor.Defs;
using Xunit;
using static FakeDatabase;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// Workflow Engine SOA: CWorkflowSOAWrapper takes the XML request as the SOAP client sends
    /// it, hands it to the engine (017 through 034) down to the case store, and answers the engine's
    /// result or an error XML, never an exception. Case 12 of workflow 3 is running.
    /// </summary>
    public class SoaWorkflowTests : IDisposable
    {
        /// <summary>
        /// The database is one shared instance, so its recorded statements and answer functions
        /// persist across tests until the next Reset.
        /// </summary>
        private readonly FakeDatabase _db = FakeDatabase.Instance;

        public SoaWorkflowTests()
        {
            // Reset runs first so the Statements list that the asserts read holds only this test's
            // SQL, and the answers set below replace any left by an earlier test.
            _db.Reset();
            SoaSettings.ForTheCache();
            _db.Locate();
            // The proxy has no target, so every IAuthenticationService call lands in the Users
            // interceptor, which gives a result only for LoadCredential.
            _db.Services[typeof(IAuthenticationService)] = new Castle.DynamicProxy.ProxyGenerator().CreateInterfaceProxyWithoutTarget<IAuthenticationService>(new Users());
            // Scalar queries on the class view get a fresh GUID string on every call. Queries on
            // the info table answer "2.0" for the "Version" key, "40" for "Build" and "0" for any
            // other key. Every other scalar query gets null. For example, @key = "Build" yields
            // "40".
            _db.Scalar = s => s.Sql.Contains("FROM VWBA_WFCLASS") ? Guid.NewGuid().ToString() : s.Sql.Contains("FROM PrirenorInfo") ? ((string)s.Parameters["@key"] == "Version" ? "2.0" : (string)s.Parameters["@key"] == "Build" ? "40" : "0") : null;
            // Both forms of the case read return case 12 of workflow 3 in the Running state, with
            // rad number "R-12". The class-and-workflow join returns workflow 3 of class 2,
            // "Claims", allocated FIFO. Any other statement gets null from this function.
            _db.Answer = s =>
                (s.Sql.Contains("FROM VWBA_WFE_WFCASE") || s.Sql.Contains("from WFCASE where")) ? Table(
                    "idCase casCreationDate casSolutionDate priority severity idWorkflow idCreatorUser idCaseManager idCaseState idParentCase idParentTask idParentWorkItem radNumber idSubProcType casExtEstimatedSolutionDate CaseClosed idCasePath ancestorPath amount idOrg idCaseAccess caseGUID GuidPlan guidAdhocProcess",
                    new object[] { 12, new DateTime(2026, 3, 1), new DateTime(2026, 3, 9), 2, 2, 3, 5, 5, (int)EProcessState.Running, DBNull.Value, DBNull.Value, DBNull.Value, "R-12", (int)ESubProcessType.None, DBNull.Value, false, DBNull.Value, "", 150m, 1, DBNull.Value, Guid.NewGuid().ToString(), DBNull.Value, DBNull.Value }) :
                s.Sql.Contains("FROM WFCLASS, WORKFLOW") ? Table(
                    "idWorkflow guidworkflow idWfClass wfClsName wfClsDisplayName wfClsDescription wfClsHelpText wfClsDisplayOrder wfCreationDate idAllocPrinciple wfVersion wfActive wfEstimatedDuration idwfAccessType display wfExtEstimatedDuration idGlobalForm idSummaryForm formsVersion wfClsUseParentRadNumber wfSupportsScopes wfClsHelpURL wfCaseAccessType guidWFClass deleted",
                    new object[] { 3, Guid.NewGuid(), 2, "Claims", "Claims", "", "", 0, new DateTime(2026, 1, 1), (int)EAllocationPrinciple.FIFO, "1", true, 480, DBNull.Value, true, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, false, false, "", DBNull.Value, Guid.NewGuid(), false }) :
                null;
        }

        public void Dispose() => SoaSettings.ForTheCache();

        /// <summary>
        /// LoadXml throws on malformed text, so a wrapper answer that is not XML fails the test
        /// here, before any node is looked up.
        /// </summary>
        private static XmlDocument Xml(string xml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc;
        }

        [Fact]
        public void SuspendCasesStoresTheStateAndAnswersTheCase()
        {
            // One case id goes in, so exactly one process element is expected in the answer.
            var answer = Xml(new CWorkflowSOAWrapper().suspendCasesAsString("<PrireNorWSParam><Cases><idCase>12</idCase></Cases></PrireNorWSParam>"));

            Assert.Equal("12", answer.SelectSingleNode("/processes/process/processId").InnerText);
            Assert.Equal("R-12", answer.SelectSingleNode("/processes/process/processRadNumber").InnerText);
            // An empty error code is how the answer marks the case as processed without error.
            Assert.Equal("", answer.SelectSingleNode("/processes/process/processError/errorCode").InnerText);
            // Single fails if the suspension wrote the case more than once or not at all. The two
            // parameters are then compared in order: the Suspended state first, then case id 12.
            var update = _db.Statements.Single(s => s.Sql.Contains("UPDATE WFCASE"));
            Assert.Equal(new object[] { (int)EProcessState.Suspended, 12 }, new[] { "@idCaseState", "@idCase" }.Select(p => update.Parameters[p]));
        }

        // A request that is no XML is answered with the SOA error; one the engine refuses with the
        // process error (code 1) carrying the engine's message.
        [Theory]
        [InlineData("<PrireNorWSParam><ActivityData>", "PrireNorWSResponse", "")]
        [InlineData("<PrireNorWSParam><ActivityData><idCase>12</idCase></ActivityData><Entities/></PrireNorWSParam>", "processes", "taskId or taskName missing")]
        public void ARequestThatFailsIsAnsweredWithAnErrorXml(string request, string root, string message)
        {
            // The first row is truncated XML, so only its root element is checked. The second
            // parses but names no task, so the engine refuses it.
            var answer = Xml(new CWorkflowSOAWrapper().performActivityAsString(request));

            Assert.Equal(root, answer.DocumentElement.LocalName);
            // An empty expected message means only the root element is checked.
            if (message != "")
            {
                Assert.Equal("1", answer.SelectSingleNode("//processError/errorCode").InnerText);
                Assert.Equal(message, answer.SelectSingleNode("//processError/errorMessage").InnerText);
            }
            // In neither case may a work item be written: the refused request must stop before the
            // work item store.
            Assert.DoesNotContain(_db.Statements, s => s.Sql.Contains("WORKITEM"));
        }

        [Fact]
        public void DeprecatedMethodsAnswerSoWhenTurnedOff()
        {
            // The flag is read from the settings cache, so this must be set before the wrapper is
            // called; Dispose puts the default back.
            SoaSettings.ForTheCache(new Hashtable { { "enabledWSDeprecatedMethods", "false" } });

            // This answer is a plain sentence rather than XML, so it is compared as a string
            // instead of being parsed.
            Assert.Equal("THIS METHOD HAS BEEN DEPRECATED AND IS NOT SUPPORTED",
                new CWorkflowSOAWrapper().suspendCasesAsString("<PrireNorWSParam><Cases><idCase>12</idCase></Cases></PrireNorWSParam>"));
            // No statement at all shows the flag is checked before the case is read.
            Assert.Empty(_db.Statements);
        }

        // Every name but "nobody" is a user.
        private sealed class Users : Castle.DynamicProxy.IInterceptor
        {
            /// <summary>
            /// For LoadCredential the last argument is the user name. Any name other than "nobody"
            /// yields a CCredential built from that name, "1" and the first argument. Every other
            /// method gets null.
            /// </summary>
            public void Intercept(Castle.DynamicProxy.IInvocation invocation)
            {
                var args = invocation.Arguments;
                invocation.ReturnValue = invocation.Method.Name == "LoadCredential" && (string)args[args.Length - 1] != "nobody"
                    ? new CCredential((string)args[args.Length - 1], "1", (string)args[0]) : null;
            }
        }
    }
}
