using System;
using System.Xml;
using Xunit;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// Query SOA: CQuerySOAWrapper re-parses the request safely and hands it to the query engine
    /// (034), which validates it against the QuerySOA schema first: a request the schema refuses
    /// (here an element it does not know) must come back as the engine's error XML, with no query run.
    /// </summary>
    public class SoaQueryTests : IDisposable
    {
        private readonly FakeDatabase _db = FakeDatabase.Instance;

        public SoaQueryTests()
        {
            _db.Reset();
            SoaSettings.ForTheCache();
            _db.Locate();
        }

        public void Dispose() => SoaSettings.ForTheCache();

        [Fact]
        public void ARequestTheSchemaRefusesAnswersTheEngineErrorAndRunsNoQuery()
        {
            var request = new XmlDocument();
            request.LoadXml("<PrireNorWSParam><domain>d</domain><userName>ana</userName><h_idQueryForm>3</h_idQueryForm><Parameters/></PrireNorWSParam>");

            var answer = new CQuerySOAWrapper().QueryCases(request);

            Assert.Equal("PrireNorWSError", answer.DocumentElement.LocalName);
            Assert.Empty(_db.Statements);
        }

        // A string request that is no XML never reaches the engine: the SOA error names the fault.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AStringRequestThatIsNoXmlIsAnsweredWithTheSoaError(bool cases)
        {
            var wrapper = new CQuerySOAWrapper();
            const string request = "<PrireNorWSParam><Parameters>";

            var answer = new XmlDocument();
            answer.LoadXml(cases ? wrapper.QueryCasesAsString(request) : wrapper.QueryEntitiesAsString(request));

            Assert.Equal("PrireNorWSResponse", answer.DocumentElement.LocalName);
            Assert.Contains("Parameters", answer.DocumentElement["ErrorMessage"].InnerText);
        }
    }
}
