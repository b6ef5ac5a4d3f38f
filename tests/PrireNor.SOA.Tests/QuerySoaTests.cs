using System;
using System.Xml;
using PrireNor.SOA.Query;
using Prirenor.Settings;
using Xunit;

namespace PrireNor.SOA.Tests
{
    /// <summary>
    /// J49 Query SOA: CQuerySOAWrapper (072) hands the request to CQueryXmlWrapper.QueryCases. The
    /// XSD the request is validated against (resource Schemas.QuerySOA) is not in the tree, so a
    /// request stops at the validation and must come back as the SOA error XML, not as an exception.
    /// </summary>
    public class QuerySoaTests : IDisposable
    {
        private readonly FakeDatabase _db = FakeDatabase.Instance;

        public QuerySoaTests()
        {
            _db.Reset();
        }

        public void Dispose()
        {
            CSettingsFactory.Clean();
        }

        [Fact]
        public void QueryCasesAnswersTheErrorXmlAndRunsNoQuery()
        {
            var request = new XmlDocument();
            request.LoadXml("<PrireNorWSParam><domain>d</domain><userName>ana</userName><h_idQueryForm>3</h_idQueryForm><Parameters/></PrireNorWSParam>");

            var answer = new CQueryXmlWrapper().QueryCases(request);

            Assert.Equal("PrireNorWSError", answer.DocumentElement.LocalName);
            Assert.NotEqual(string.Empty, answer.DocumentElement["ErrorMessage"].InnerText);
            Assert.Empty(_db.Statements);
        }
    }
}
