using System;
using System.Collections.Specialized;
using System.Data;
using System.Xml;
using PrireNor.Authentication;
using PrireNor.Authentication.Service;
using PrireNor.SOA.Query;
using PrireNor.WFES.Query;
using PrireNor.WFES.Query.Facade;
using Prirenor.Settings;
using Xunit;

namespace PrireNor.SOA.Tests
{
    /// <summary>
    /// Query SOA: CQuerySOAWrapper (072) hands the request to CQueryXmlWrapper, which checks it
    /// against the QuerySOA schema (the part's Schemas resource) before it reads the user and the
    /// filters and runs the query through the query facade.
    /// </summary>
    public class QuerySoaTests : IDisposable
    {
        private readonly FakeDatabase _db = FakeDatabase.Instance;
        private static readonly string App = Guid.NewGuid().ToString();
        private NameValueCollection _sent;

        public QuerySoaTests()
        {
            _db.Reset();
            _db.Services[typeof(IAuthenticationService)] = new Fake<IAuthenticationService>()
                .On("LoadCredential", a => new CCredential((string)a[a.Length - 1], "1", (string)a[0])).Object;
            _db.Services[typeof(IQueryFacade)] = new Fake<IQueryFacade>().On("ExecuteQuery", a =>
            {
                _sent = ((BasicQueryDefinition)a[1]).ResolveParameters(null);
                var cases = FakeDatabase.Table("idCase radNumber", new object[] { 12, "R-12" }, new object[] { 13, "R-13" });
                cases.TableName = "CASETABLE";
                var data = new DataSet();
                data.Tables.Add(cases);
                return new QueryResultsHandler(data, null, 10) { Data = data };
            }).Object;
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
        public void QueryCasesRunsTheRequestedFiltersAndAnswersTheRows()
        {
            var answer = new CQueryXmlWrapper().QueryCases(Xml(
                "<PrireNorWSParam><domain>d</domain><userName>ana</userName>" +
                "<Parameters><Parameter Name=\"idEnt\">4</Parameter></Parameters>" +
                "<QueryParams><Internals><Internal Name=\"ProcessState\">Running</Internal><Internal Name=\"guidApplication\">" + App + "</Internal></Internals>" +
                "<XPaths><XPath Path=\"Amount\"><From>10</From><To>20</To></XPath></XPaths></QueryParams></PrireNorWSParam>"));

            Assert.True(answer.DocumentElement.LocalName == "PrireNorWSResponse", answer.OuterXml);
            Assert.Equal(new[] { "4", "Running", App, "10", "20" }, new[] { _sent["h_idEnt"], _sent["I_ProcessState"], _sent["I_guidApplication"], _sent["FROM__Amount"], _sent["TO__Amount"] });
            Assert.Equal("R-13", answer.SelectSingleNode("//CaseTable/Rows/Row[@Id='1']/Column[@Name='radNumber']").InnerText);
        }

        // What the schema does not hold (a filter with no name, an element it does not know, no
        // Parameters) is refused before the user is looked up or a query runs.
        [Theory]
        [InlineData("<Parameters><Parameter>4</Parameter></Parameters>")]
        [InlineData("<Parameters/><h_idQueryForm>3</h_idQueryForm>")]
        [InlineData("<QueryParams/>")]
        public void ARequestTheSchemaRefusesAnswersTheErrorXmlAndRunsNoQuery(string body)
        {
            var answer = new CQueryXmlWrapper().QueryEntities(Xml("<PrireNorWSParam><domain>d</domain><userName>ana</userName>" + body + "</PrireNorWSParam>"));

            Assert.Equal("PrireNorWSError", answer.DocumentElement.LocalName);
            Assert.Null(_sent);
        }
    }
}
