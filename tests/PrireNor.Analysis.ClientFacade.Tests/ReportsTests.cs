/*
 * Runs report keys through IReportsService against the shared FakeDatabase. Its Answer function
 * returns rows for each SQL text, and its Statements log records every query with its parameters.
 * Each test sets Answer, calls GetData with a JSON filter and a proxied user, and then checks the
 * returned JSON and the logged SQL. The constructor's Reset keeps one test's answers and
 * statements out of the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Castle.DynamicProxy;
using PrireNor.Analysis.ClientFacade.Reports;
using PrireNor.Analysis.ClientFacade.ReportsKeyFacade;
using PrireNor.Defs;
using Prirenor.Settings;
using Xunit;

namespace PrireNor.Analysis.ClientFacade.Tests
{
    /// <summary>The reports REST facade (072) asks IReportsService for a report by its key.</summary>
    public class ReportsTests
    {
        /// <summary>
        /// One instance is shared by every test class; xUnit builds a new ReportsTests for each
        /// test, so the constructor's Reset runs before each test.
        /// </summary>
        private readonly FakeDatabase _db = FakeDatabase.Instance;

        public ReportsTests() { _db.Reset(); }

        /// <summary>A user by id; a given time zone is the user's, otherwise every text of the user is "user".</summary>
        internal static ICredential User(int id = 7, string timeZone = null) =>
            new ProxyGenerator().CreateInterfaceProxyWithoutTarget<ICredential>(new CredentialOf(id, timeZone));

        /// <summary>
        /// Answers every ICredential member. get_UserId gives the id, and get_TimeZone gives the
        /// zone when one was given. Any other string member, including get_TimeZone with no zone,
        /// gives "user". Other value types give their default, and everything else, void included,
        /// gives null.
        /// </summary>
        private sealed class CredentialOf : IInterceptor
        {
            private readonly int _id;
            private readonly string _timeZone;
            public CredentialOf(int id, string timeZone) { _id = id; _timeZone = timeZone; }
            public void Intercept(IInvocation invocation)
            {
                var type = invocation.Method.ReturnType;
                invocation.ReturnValue = invocation.Method.Name == "get_UserId" ? _id
                    : invocation.Method.Name == "get_TimeZone" && _timeZone != null ? _timeZone
                    : type == typeof(string) ? "user" : type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
            }
        }

        /// <summary>
        /// Resolved from the fake's injector on every access, so it picks up whatever is registered
        /// at the time of the call.
        /// </summary>
        private IReportsService Service => (IReportsService)_db.Injector.Resolve(typeof(IReportsService));

        /// <summary>
        /// Builds a row from alternating name, value arguments. Names match ignoring case, so a
        /// later duplicate name overwrites the earlier value.
        /// </summary>
        internal static Dictionary<string, object> Row(params object[] pairs)
        {
            var row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < pairs.Length; i += 2)
                row[(string)pairs[i]] = pairs[i + 1];
            return row;
        }

        private const string ActivityFilter = "{\"process\":{\"id\":12,\"guid\":\"0b7f5d2e-6a7b-4c1e-9a34-1c2d3e4f5a6b\"},\"time\":{\"dateFrom\":\"03/01/2026\",\"dateTo\":\"03/31/2026\"}}";

        [Fact]
        public void ProcessCaseStatusCountsTheCasesOfTheProcessAgainstItsRiskTime()
        {
            // The case-status query over VWBA_WFE_WFCASE gets the counts; every other query gets
            // the workflow's risk time of 90 minutes.
            _db.Answer = sql => sql.Contains("VWBA_WFE_WFCASE")
                ? FakeDatabase.Rows(sql, Row("wfclsDisplayName", "Claims", "idWorkflow", 12, "ontime", 5, "onrisk", 2, "overdue", 1, "idwfclass", 3, "guidWfClass", Guid.NewGuid()))
                : FakeDatabase.Rows(sql, Row("idWorkflow", 12, "atRiskTime", 90));
            // Taken before the call so the computed at-risk date can be bounded from both sides.
            var before = DateTime.Now;

            var json = Service.GetData("BAM.Process.CaseStatus", new FilterParameter("{\"process\":{\"id\":12}}"), User());

            var model = Newtonsoft.Json.Linq.JObject.Parse(json);
            Assert.Equal(new object[] { 12, "Claims", 5, 2, 1 }, new object[] { (int)model["processId"], (string)model["processName"], (int)model["ontime"], (int)model["onrisk"], (int)model["overdue"] });
            var report = _db.Statements.Single(s => s.Sql.Contains("VWBA_WFE_WFCASE"));
            Assert.Equal(12, report.Parameters["@processId"]);
            // Cases solved before now + the workflow's 90 minutes of risk time are at risk.
            var atRisk = (DateTime)report.Parameters["@atRiskDate"];
            Assert.InRange(atRisk, before.AddMinutes(90), DateTime.Now.AddMinutes(90));
            Assert.Contains("c.idcasestate IN (1, 2, 6)", report.Sql);
        }

        /// <summary>
        /// Only the first two rows turn the data mart on: "true" or "1" together with the data
        /// store enabled. The data store off, "yes" or a missing setting all keep the ordinary
        /// query.
        /// </summary>
        [Theory]
        [InlineData("true", "true", true)]
        [InlineData("1", "true", true)]
        [InlineData("TRUE", "false", false)]
        [InlineData("yes", "true", false)]
        [InlineData(null, "true", false)]
        public void TheInlineDataMartAnswersAnalyticsOnlyWhenBothSwitchesAreOn(string inline, string dataStore, bool dataMart)
        {
            CSettingsFactory.Settings["EnableInlineDataMartForAnalytics"] = inline;
            CSettingsFactory.Settings["DataStoreEnabled"] = dataStore;
            _db.Answer = sql => FakeDatabase.Rows(sql, Row("newCases", 9, "closedCases", 7, "abortedCases", 1));

            Service.GetData("Analytics.Process.ActivitySummary", new FilterParameter(ActivityFilter), User());

            Assert.Equal(dataMart, _db.Last.Sql.Contains("BADSCLOSEDCASES"));
            // The filter's last day becomes a @dateTo of the following midnight, so activity
            // during the whole last day falls inside the range.
            Assert.Equal(new DateTime(2026, 4, 1), _db.Last.Parameters["@dateTo"]);
        }

        /// <summary>
        /// Effectiveness is closed over new cases times 100, rounded. Here 7 of 9 is 77.8, giving
        /// 78; 29 of 100 gives 29; and with no new cases the result is 0 rather than a division by
        /// zero.
        /// </summary>
        [Theory]
        [InlineData(9, 7, 78)]
        [InlineData(100, 29, 29)]
        [InlineData(0, 0, 0)]
        public void EffectivenessIsAWholePercentageOfClosedToNewCases(int newCases, int closedCases, int effectiveness)
        {
            _db.Answer = sql => FakeDatabase.Rows(sql, Row("newCases", newCases, "closedCases", closedCases, "abortedCases", 0));

            var json = Service.GetData("Analytics.Process.ActivitySummary", new FilterParameter(ActivityFilter), User());

            // The value is serialized as a floating-point number, hence the trailing .0.
            Assert.Contains("\"effectiveness\":" + effectiveness + ".0", json);
        }

        [Fact]
        public void AnUnknownReportKeyIsRefused()
        {
            Assert.ThrowsAny<Exception>(() => Service.GetData("BAM.Process.Nothing", new FilterParameter("{\"process\":{\"id\":12}}"), User()));
            // The key is refused before any statement reaches the database.
            Assert.Empty(_db.Statements);
        }
    }
}
