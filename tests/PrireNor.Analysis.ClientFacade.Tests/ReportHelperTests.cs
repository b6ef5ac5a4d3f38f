/*
 * Runs the report service and the dimension and process definition managers, all resolved from the
 * shared FakeDatabase's injector, against SQL answers scripted per test. Each test starts from a
 * reset fake and sets the CSettingsFactory flags it needs. It then points Answer at a function
 * that returns rows for the SQL text it recognises, calls the service, and checks the returned
 * JSON or the statement text recorded in Statements and Last. Allow adds process-class permissions
 * by wrapping whatever Answer is already set and routing the authorization manager to the
 * Permissions interceptor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Castle.DynamicProxy;
using Newtonsoft.Json.Linq;
using PrireNor.Analysis.ClientFacade.Reports;
using PrireNor.Analysis.ClientFacade.ReportsKeyFacade;
using PrireNor.Defs.Authorization;
using Prirenor.MD.BusinessEntities.Security;
using Prirenor.Settings;
using Xunit;

namespace PrireNor.Analysis.ClientFacade.Tests
{
    /// <summary>The reports' helpers, through the services the REST facade (072) calls.</summary>
    public class ReportHelperTests
    {
        private readonly FakeDatabase _db = FakeDatabase.Instance;
        private static readonly Guid Claims = Guid.NewGuid(), Loans = Guid.NewGuid();

        public ReportHelperTests() { _db.Reset(); }

        private IReportsService Service => (IReportsService)_db.Injector.Resolve(typeof(IReportsService));

        private static Dictionary<string, object> Row(params object[] pairs) => ReportsTests.Row(pairs);

        /// <summary>
        /// Process classes 3 (Claims) and 4 (Loans) exist; the user may filter by the given ones
        /// (the workflow engine's authorization, 057, over the WFCLASS table).
        /// </summary>
        private void Allow(params Guid[] classes)
        {
            // Uses the real process-authorization helper. IWebAppAuthorizationManager is answered
            // by a proxy with no implementation behind it, so every call on it goes to
            // Permissions.
            _db.Injector.RegisterType(typeof(PrireNor.Authorization.ICProcessAuthorizationManagerHelper), typeof(PrireNor.Authorization.CProcessAuthorizationManagerHelper));
            _db.Injector.RegisterInstance<IWebAppAuthorizationManager>(new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IWebAppAuthorizationManager>(new Permissions(classes)));
            // Captures the Answer already set, so every query other than the WFCLASS lookup keeps
            // its scripted rows. Assigning Answer after Allow would replace the class lookup.
            var answer = _db.Answer;
            // Classes 3 (Claims) and 4 (Loans) both exist, are not deleted and are active, so only
            // the permission decides which ones the user keeps.
            _db.Answer = sql => sql.Contains("WFCLASS.display = @display")
                ? FakeDatabase.Table("idWfClass:int guidWfClass deleted:bool wfActive:bool",
                    new object[] { 3, Claims.ToString(), false, true }, new object[] { 4, Loans.ToString(), false, true })
                : answer(sql);
        }

        private sealed class Permissions : IInterceptor
        {
            private readonly Guid[] _allowed;
            public Permissions(Guid[] allowed) { _allowed = allowed; }
            public void Intercept(IInvocation invocation)
            {
                var type = invocation.Method.ReturnType;
                // The four-argument IsPermissionGranted is the only call answered for real. Its
                // second argument must be a Guid, and it is allowed only if that Guid was passed
                // to Allow.
                invocation.ReturnValue = invocation.Method.Name == "IsPermissionGranted" && invocation.Arguments.Length == 4
                    ? (_allowed.Contains((Guid)invocation.Arguments[1]) ? AuthorizationJsonPermissionStatus.Allow : AuthorizationJsonPermissionStatus.Deny)
                    : type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
            }
        }

        [Fact]
        public void TheEmbeddedProcessLookupKeepsToTheUsersProcessClassesAndAUserAllowedNoneSeesNone()
        {
            // Resets the fake on each call so each lookup's statements stand alone. It then runs
            // ActivitySummary for process 12 with the given user and allowed classes, and returns
            // the SQL of the embedded process lookup.
            string Lookup(int user, params Guid[] allowed)
            {
                _db.Reset();
                CSettingsFactory.Settings["EnableEmbeddedProcessesInReports"] = "true";
                // Every query gets one summary row so the report completes; Allow then layers the
                // class lookup on top of this answer.
                _db.Answer = sql => FakeDatabase.Rows(sql, Row("newCases", 1, "closedCases", 1, "abortedCases", 0));
                Allow(allowed);
                Service.GetData("Analytics.Process.ActivitySummary", new FilterParameter("{\"process\":{\"id\":12},\"time\":{\"dateFrom\":\"03/01/2026\",\"dateTo\":\"03/31/2026\"}}"), ReportsTests.User(user));
                return _db.Statements.First(s => s.Sql.Contains("t.idSubworkflow = @processId")).Sql;
            }

            // Claims maps to class 3, so user 7 is restricted to it. User 8, allowed none, gets a
            // condition that matches no row.
            Assert.Contains(" AND wfc.idWfClass in (3) ", Lookup(7, Claims));
            Assert.Contains(" AND 1 = 0 ", Lookup(8));
        }

        [Fact]
        public void TheRankingOfAUserAllowedNoProcessClassListsNoProcess()
        {
            CSettingsFactory.Settings["EnableInlineDataMartForAnalytics"] = "true";
            CSettingsFactory.Settings["DataStoreEnabled"] = "true";
            Allow();

            Service.GetData("Analytics.Process.ActivationRanking", new FilterParameter("{\"time\":{\"dateFrom\":\"03/01/2026\",\"dateTo\":\"03/31/2026\"}}"), ReportsTests.User(9));

            // With no class allowed, the ranking must not render an empty IN list, which is not
            // valid SQL. The single workflow query must instead match nothing.
            Assert.DoesNotContain(_db.Statements, s => s.Sql.Contains("IN ()"));
            Assert.Contains(" AND 1 = 0 ", _db.Statements.Single(s => s.Sql.Contains("BADSWORKFLOW")).Sql);
        }

        [Fact]
        public void AnActivityTrendOverAMonthEndDatesEachDayInItsOwnMonthAndAYearlyTrendIsNotSplitByMonth()
        {
            CSettingsFactory.Settings["EnableInlineDataMartForAnalytics"] = "true";
            CSettingsFactory.Settings["DataStoreEnabled"] = "true";
            // Two rows straddle the month end: day 25 with month 3 and day 5 with month 4, each
            // carrying its own year and month.
            _db.Answer = sql => FakeDatabase.Rows(sql,
                Row("DAY", 25, "periodYear", 2026, "periodMonth", 3, "activations", 2),
                Row("DAY", 5, "periodYear", 2026, "periodMonth", 4, "activations", 1));

            var json = JObject.Parse(Service.GetData("Analytics.Process.ActivityTrend",
                new FilterParameter("{\"process\":{\"id\":12,\"guid\":\"0b7f5d2e-6a7b-4c1e-9a34-1c2d3e4f5a6b\"},\"time\":{\"dateFrom\":\"03/20/2026\",\"dateTo\":\"04/10/2026\"}}"), ReportsTests.User()));

            Assert.Equal("DAY", (string)json["scale"]);
            // Each day is dated with its own row's month, 25/3 and 5/4, not with the month the
            // range starts in.
            Assert.Equal(new[] { "25/3/2026", "5/4/2026" }, json["rows"].Select(r => r["date"]["day"] + "/" + r["date"]["month"] + "/" + r["date"]["year"]));

            // Resets and reapplies the settings, then runs over more than two years. The final
            // GROUP BY of the last statement must not group by MONTH.
            _db.Reset();
            CSettingsFactory.Settings["EnableInlineDataMartForAnalytics"] = "true";
            CSettingsFactory.Settings["DataStoreEnabled"] = "true";
            Service.GetData("Analytics.Process.ActivityTrend",
                new FilterParameter("{\"process\":{\"id\":12,\"guid\":\"0b7f5d2e-6a7b-4c1e-9a34-1c2d3e4f5a6b\"},\"time\":{\"dateFrom\":\"01/01/2024\",\"dateTo\":\"03/31/2026\"}}"), ReportsTests.User());
            var sql = _db.Last.Sql;
            // If no GROUP BY exists, LastIndexOf gives -1 and Substring throws, which also fails
            // the test.
            Assert.DoesNotContain("MONTH", sql.Substring(sql.LastIndexOf("GROUP BY", StringComparison.Ordinal)));
        }

        [Fact]
        public void SystemDimensionItemsAreFoundWhateverTheCaseOfTheGuid()
        {
            _db.Answer = sql => sql.Contains("FROM LOCATION")
                ? FakeDatabase.Rows(sql, Row("idLocation", 2, "locDisplayName", "North", "idParentLocation", null))
                : null;
            var manager = (IDimensionManager)_db.Injector.Resolve(typeof(IDimensionManager));

            // The Guid is given in upper case and must still match; the one location row then
            // comes back as the item North.
            var items = manager.GetItemsByDimensionGuid(new DimensionFilter { Type = "system", Guid = "5AC207E8-3156-41B7-B444-B1A0BEE8CF14" }, ReportsTests.User());

            Assert.Equal("North", (string)JObject.FromObject(items)["items"].Single()["name"]);
        }

        [Fact]
        public void APathBetweenTwoTasksListsEachOfItsEdgesOnceAndASourcelessTransitionIsPassedOver()
        {
            Guid start = Guid.NewGuid(), review = Guid.NewGuid(), end = Guid.NewGuid(), toReview = Guid.NewGuid(), toEnd = Guid.NewGuid();
            // Tasks 1 to 3 are Start, Review and End. Transitions 5 and 6 link 1 to 2 and 2 to 3,
            // and transition 7 leads into task 1 with no idTaskFrom, so Rows leaves that column
            // DBNull. The transition branch skips CONDITION and DIAGRAM queries.
            _db.Answer = sql => sql.Contains("VWBA_TASK")
                ? Rows<Prirenor.BusinessEntities.Processes.Task>(
                    new object[] { "idTask", 1, "guidTask", start, "idWorkflow", 21, "tskName", "Start" },
                    new object[] { "idTask", 2, "guidTask", review, "idWorkflow", 21, "tskName", "Review" },
                    new object[] { "idTask", 3, "guidTask", end, "idWorkflow", 21, "tskName", "End" })
                : sql.Contains("VWBA_TRANSITION") && !sql.Contains("CONDITION") && !sql.Contains("DIAGRAM")
                ? Rows<Prirenor.BusinessEntities.Processes.Transition>(
                    new object[] { "idTransition", 5, "guidTransition", toReview, "idTaskFrom", 1, "idTaskTo", 2, "idWorkflow", 21 },
                    new object[] { "idTransition", 6, "guidTransition", toEnd, "idTaskFrom", 2, "idTaskTo", 3, "idWorkflow", 21 },
                    new object[] { "idTransition", 7, "guidTransition", Guid.NewGuid(), "idTaskTo", 1, "idWorkflow", 21 })
                : null;
            var manager = (IProcessDefinitionManager)_db.Injector.Resolve(typeof(IProcessDefinitionManager));

            var paths = JObject.Parse(manager.GetAllPathsFromTask(21, start.ToString(), review.ToString()))["paths"];

            // The first path alternates task, transition, task (Start, toReview, Review), with its
            // one edge listed once.
            Assert.Equal(new[] { start.ToString(), toReview.ToString(), review.ToString() }, paths.First()["codedPath"].Select(g => (string)g));
        }

        [Fact]
        public void ATaskDetailListShowsTheDatesInTheUsersTimeZoneAndMergesACaseOverTwoRowsUnderItsHeaders()
        {
            CSettingsFactory.Settings["EnableInlineDataMartForAnalytics"] = "true";
            CSettingsFactory.Settings["DataStoreEnabled"] = "true";
            CSettingsFactory.Settings["GlobalCulture"] = "en-US";
            CSettingsFactory.Settings["ServerTimeZone"] = "UTC";
            // The workflow view gives workflow 12 of class 3, and the closed-activities query
            // gives one work item of case 5 on task 1. The case query gives two rows of case 5
            // that differ only in solution date.
            _db.Answer = sql => sql.Contains("VWBA_WORKFLOW")
                ? Rows<Prirenor.BusinessEntities.Processes.Workflow>(new object[] { "idWorkflow", 12, "guidWorkflow", new Guid("0b7f5d2e-6a7b-4c1e-9a34-1c2d3e4f5a6b"), "idWFClass", 3, "wfVersion", "1" })
                : sql.Contains("BADSCLOSEDCASEACTIVITIES") ? FakeDatabase.Rows(sql, Row("idCase", 5, "idWorkItem", 50, "idtask", 1, "CurrentTask", "Review"))
                // A case with two solution dates; the table's columns are not in the list's order.
                : sql.Contains("@caseTableValueParam") ? FakeDatabase.Table("idCase:int casSolutionDate:date radNumber",
                    new object[] { 5, new DateTime(2026, 3, 2), "C-5" }, new object[] { 5, new DateTime(2026, 3, 3), "C-5" })
                : null;
            // The settings are static, so the finally block clears the culture and time zone this
            // test set before any later test runs.
            try
            {
                var list = JObject.Parse(Service.GetDetailListTable("{\"process\":{\"id\":12,\"guid\":\"0b7f5d2e-6a7b-4c1e-9a34-1c2d3e4f5a6b\"},\"time\":{\"dateFrom\":\"03/01/2026\",\"dateTo\":\"03/31/2026\"},"
                    + "\"detailList\":{\"reportName\":\"Analytics.Task.Tasks\",\"columnName\":\"ontime\",\"task\":\"1b7f5d2e-6a7b-4c1e-9a34-1c2d3e4f5a6b\"}}", Tokyo))["detailsTable"];

                var headers = list["headers"].Select(h => (string)h["name"]).ToList();
                var cells = list["rows"].Single()["cells"];
                // Cells are found by header name, since the case table's column order differs from
                // the list's. Both rows of case 5 merge into one list row whose cells hold both
                // values.
                Assert.Equal(new[] { "C-5", "C-5" }, cells[headers.IndexOf("RADNUMBER")].Select(v => (string)v));
                // Midnight on 2 and 3 March in the server's UTC shows as 09:00 for a Tokyo user
                // (UTC+9), in en-US month/day order.
                Assert.Equal(new[] { "03/02/2026 09:00:00", "03/03/2026 09:00:00" }, cells[headers.IndexOf("CASSOLUTIONDATE")].Select(v => (string)v));
                var workItems = _db.Statements.Single(s => s.Sql.Contains("BADSCLOSEDCASEACTIVITIES")).Sql;
                // The closed-activities SQL must join TASK aliased t exactly once. The trailing \s
                // stops longer aliases from matching.
                Assert.Single(System.Text.RegularExpressions.Regex.Matches(workItems, @"JOIN\s+TASK\s+t\s", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Cast<object>());
            }
            finally
            {
                CSettingsFactory.Settings["GlobalCulture"] = null;
                CSettingsFactory.Settings["ServerTimeZone"] = null;
            }
        }

        private static readonly PrireNor.Defs.ICredential Tokyo = ReportsTests.User(7, "Asia/Tokyo");

        private static System.Data.DataTable Rows<T>(params object[][] rows) => ProcessDefinitionTests.Rows<T>(rows);
    }
}
