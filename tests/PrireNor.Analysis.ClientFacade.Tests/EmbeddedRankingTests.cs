using System.Linq;
using PrireNor.Analysis.ClientFacade.ReportsKeyFacade;
using Prirenor.Settings;
using Xunit;

namespace PrireNor.Analysis.ClientFacade.Tests
{
    /// <summary>The embedded-process twin of the reports' ranking, through the services the REST facade (072) calls.</summary>
    public class EmbeddedRankingTests
    {
        private readonly FakeDatabase _db = FakeDatabase.Instance;

        public EmbeddedRankingTests() { _db.Reset(); }

        private IReportsService Service => (IReportsService)_db.Injector.Resolve(typeof(IReportsService));

        // The data-mart ranking with embedded processes: a regular process's row is drilled into with a task
        // that has no id, and its cases come from the plain ranking, not from the embedded-process solver.
        [Fact]
        public void ARegularProcessOfTheEmbeddedRankingListsItsOwnCases()
        {
            CSettingsFactory.Settings["EnableInlineDataMartForAnalytics"] = "true";
            CSettingsFactory.Settings["DataStoreEnabled"] = "true";
            CSettingsFactory.Settings["EnableEmbeddedProcessesInReports"] = "true";
            _db.Answer = sql => sql.Contains("VWBA_WORKFLOW")
                ? ProcessDefinitionTests.Rows<Prirenor.BusinessEntities.Processes.Workflow>(new object[] { "idWorkflow", 12, "guidWorkflow", new System.Guid("0b7f5d2e-6a7b-4c1e-9a34-1c2d3e4f5a6b"), "idWFClass", 3, "wfVersion", "1" })
                : null;

            Service.GetDetailListTable("{\"process\":{\"id\":12,\"guid\":\"0b7f5d2e-6a7b-4c1e-9a34-1c2d3e4f5a6b\"},\"time\":{\"dateFrom\":\"03/01/2026\",\"dateTo\":\"03/31/2026\"},"
                + "\"detailList\":{\"reportName\":\"Analytics.Process.ActivationRanking\",\"embedded\":{\"task\":{}}}}", ReportsTests.User());

            var list = _db.Statements.Single(s => s.Sql.Contains("BADSCLOSEDCASES"));
            Assert.True(list.Parameters.ContainsKey("@processGuid"));
            Assert.DoesNotContain(_db.Statements, s => s.Sql.Contains("@idTask"));
        }
    }
}
