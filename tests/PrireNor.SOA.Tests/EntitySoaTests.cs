using System;
using System.Linq;
using System.Xml;
using PrireNor.SOA.EntityManager;
using Prirenor.Settings;
using Xunit;
using static FakeDatabase;

// The settings, the data provider factory, the caches and the service locator are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrireNor.SOA.Tests
{
    /// <summary>
    /// Entity Manager SOA: the XML requests CEntitySOAWrapper (072) hands to EntityFacade.
    /// </summary>
    public class EntitySoaTests : IDisposable
    {
        private readonly FakeDatabase _db = FakeDatabase.Instance;

        public EntitySoaTests()
        {
            _db.Reset();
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
        public void GetEntityLogAnswersTheCaseLogOfTheWorkItem()
        {
            _db.Answer = s => Table("attribName oldValue newValue", new object[] { "Amount", "10", "20" });

            var log = new EntityFacade().getEntityLog(Xml("<PrireNorWSParam><idCase>12</idCase><idTask>4</idTask><idWorkItem>77</idWorkItem></PrireNorWSParam>"));

            // The closed work items' log, then the open ones'.
            Assert.Equal(2, log.SelectNodes("//newValue[.='20']").Count);
            Assert.All(_db.Statements, s => Assert.Contains("idCase = 12 AND WORKITEM.idTask = 4  AND WORKITEM.idWorkItem = 77", s.Sql.Replace("WORKITEMCL.", "WORKITEM.")));
        }

        // A request whose ids are not numbers is answered with the error XML, nothing is read.
        [Theory]
        [InlineData("getCaseLog")]
        [InlineData("getEntityLog")]
        public void LogRequestWithABadIdAnswersTheErrorXml(string method)
        {
            var request = Xml("<PrireNorWSParam><idCase>twelve</idCase></PrireNorWSParam>");
            var facade = new EntityFacade();

            var answer = method == "getCaseLog" ? facade.getCaseLog(request) : facade.getEntityLog(request);

            Assert.Equal("PrireNorWSError", answer.DocumentElement.LocalName);
            Assert.Equal("1", answer.DocumentElement["ErrorCode"].InnerText);
            Assert.Empty(_db.Statements);
        }

        [Fact]
        public void CleanTestDataDeletesTheApplicationRowOfTheTestCasesCase()
        {
            // The test case's case (BATESTWFCASE), then the application of the case (open cases).
            _db.Scalar = s => s.Sql.Contains("FROM BATESTWFCASE WHERE idTestCase = 9") ? 42
                : s.Sql.Contains("FROM WFCASE INNER JOIN") && s.Sql.Contains("WFCASE.idCase = 42") ? (object)"Sales" : null;

            var answer = new EntityFacade().cleanTestData(Xml("<PrireNorWSParam><idTestCase>9</idTestCase></PrireNorWSParam>"));

            Assert.Equal("42", answer.SelectSingleNode("/Entities/Sales/@idCase").Value);
            Assert.Equal("DELETE Sales WHERE idCase = 42;", _db.Statements.Last().Sql);
        }

        [Fact]
        public void CleanTestDataOfATestCaseWithoutCaseDeletesNothing()
        {
            var answer = new EntityFacade().cleanTestData(Xml("<PrireNorWSParam><idTestCase>9</idTestCase></PrireNorWSParam>"));

            Assert.Empty(answer.DocumentElement.ChildNodes);
            Assert.DoesNotContain(_db.Statements, s => s.Sql.StartsWith("DELETE"));
        }
    }
}
