using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using Newtonsoft.Json.Linq;
using Prirenor.oData.Controllers;
using Prirenor.oData.Core.Routing;
using Xunit;

namespace Prirenor.oData.Core.Tests
{
    /// <summary>A controller with ties to sort, functions without a result entity path and cached routes.</summary>
    [RoutePrefix("api/rowstest")]
    public class RowsController : oDataController
    {
        protected override string MetadataDescriptor =>
            "{ 'root': { 'Rows': { 'type': 'collection', 'ref': 'Row' }, 'Pages': { 'type': 'collection', 'ref': 'Row' }," +
            "            'First': { 'type': 'function', 'returnType': 'simple', 'ref': 'Row' }," +
            "            'All': { 'type': 'function', 'returnType': 'simple', 'ref': 'Row' }," +
            "            'Diff': { 'type': 'function', 'returnType': 'simple', 'ref': 'int', 'unbounded': true, 'parameters': { 'x': 'int', 'y': 'int' } } }," +
            "  'Row': { '@opentype': true, 'Id': { 'type': 'property', 'ref': 'int', 'key': true } } }";

        public override void CallBackResponse(string url, JObject querystring, JObject body, JToken data) { }

        public override void CallBackError(string message, string status = null) { }

        [oDataRoute("Rows")]
        public JToken GetRows() => JArray.Parse(
            "[{'Id':1,'G':'a','Info':{'Rank':2},'T':['x'],'N':1},{'Id':2,'G':'b','Info':{'Rank':1},'T':['y']}," +
            " {'Id':3,'G':'a','Info':{'Rank':1},'T':['y','x']},{'Id':4,'G':'b','Info':{'Rank':3},'T':[],'N':null}]");

        [oDataRoute("Pages"), oDataCache]
        public JToken GetPages([oDataQueryOption("$top")] int top = 4) => new JArray(Enumerable.Range(1, top).Select(i => new JObject { ["Id"] = i }));

        [oDataRoute("First()")]
        public JToken First() => JObject.Parse("{'G':'a'}");

        [oDataRoute("All()")]
        public JToken All() => JArray.Parse("[{'Id':1},{'Id':2}]");

        [oDataRoute("Diff"), oDataCache]
        public JToken Diff(JToken x, JToken y) => (int)x - (int)y;
    }

    /// <summary>A dynamic controller whose model key "Sales" starts its entity set's name.</summary>
    [RoutePrefix("api/dynamictest")]
    public class DynamicSalesController : oDataDynamicController
    {
        public override string GetModelByKey(string key) =>
            "{ 'root': { 'SalesItems': { 'type': 'collection', 'ref': 'Item' } }, 'Item': { 'Id': { 'type': 'property', 'ref': 'int', 'key': true } } }";

        public override void CallBackResponse(string url, JObject querystring, JObject body, JToken data) { }

        public override void CallBackError(string message, string status = null) { }

        [oDataRoute("Sales/SalesItems")]
        public JToken GetItems() => JArray.Parse("[{'Id':1}]");
    }

    public class QueryOptionTests
    {
        static JObject Get(oDataBaseController controller, string pathAndQuery, string querystring = null, JObject body = null)
        {
            controller.Request = new HttpRequestMessage(body == null ? HttpMethod.Get : HttpMethod.Post, "http://localhost/" + pathAndQuery);
            var url = pathAndQuery.Split('?')[0];
            url = url.Substring(url.IndexOf('/', url.IndexOf('/') + 1) + 1);
            var response = controller.GetData(url, body, querystring).GetAwaiter().GetResult();
            return JObject.Parse(response.Content.ReadAsStringAsync().Result);
        }

        static IEnumerable<string> Names(JObject result) => result["value"].Select(v => (string)v["Name"]);

        // oDataBaseController: separators are found before decoding, and nesting of parentheses is counted.
        [Theory]
        [InlineData("api/odatatest/Items?$filter=Name%20ne%20'A%26B'&$top=1", "Ann")]
        [InlineData("api/odatatest/Items?$filter=(startswith(Name,'B')%20or%20Name%20eq%20'x=y')&$top=3", "Bob")]
        public void QueryString_EncodedSeparatorOrNestedParentheses_KeepsTheOptions(string pathAndQuery, string expected)
        {
            Assert.Equal(new[] { expected }, Names(Get(new ItemsController(), pathAndQuery)));
        }

        // oDataBaseController: an explicit query string is used even when the request URI has none.
        [Fact]
        public void ExplicitQueryString_WithoutUriQuery_IsApplied()
        {
            Assert.Equal(new[] { "Ann" }, Names(Get(new ItemsController(), "api/odatatest/Items", "$top=1")));
        }

        // QueryProcessor: a $totalcount sent by the client does not collide with the one it adds.
        [Fact]
        public void TotalCountOption_FromTheClient_IsAccepted()
        {
            Assert.Equal(4, ((JArray)Get(new ItemsController(), "api/odatatest/Items?$totalcount=true")["value"]).Count);
        }

        // OrderByAction: a field after ", " and a secondary nested path both sort; a missing one sorts as null.
        [Theory]
        [InlineData("G,%20Id%20desc", new[] { 3, 1, 4, 2 })]
        [InlineData("G,Info/Rank", new[] { 3, 1, 2, 4 })]
        [InlineData("G,Missing", new[] { 1, 3, 2, 4 })]
        public void OrderBy_SecondaryKey_Sorts(string orderBy, int[] expected)
        {
            var result = Get(new RowsController(), "api/rowstest/Rows?$orderby=" + orderBy);
            Assert.Equal(expected, result["value"].Select(v => (int)v["Id"]));
        }

        // ResponseBuilder: function results without a result entity path are returned (no ids), and only the
        // leading model key is removed from a dynamic controller's context.
        [Fact]
        public void ResponseBuilder_FunctionWithoutResultEntityPath_AndDynamicContext()
        {
            Assert.Equal("a", (string)Get(new RowsController(), "api/rowstest/First()")["G"]);
            var all = Get(new RowsController(), "api/rowstest/All()");
            Assert.Equal(new[] { 1, 2 }, all["value"].Select(v => (int)v["Id"]));
            Assert.Null(all["value"][0]["@odata.id"]);
            Assert.Equal("http://localhost/api/dynamictest/Sales/$metadata#SalesItems", (string)Get(new DynamicSalesController(), "api/dynamictest/Sales/SalesItems")["@odata.context"]);
        }

        // InOperator: a JSON null field is not in the list. BinaryOperator: an array field on the
        // right is still matched item by item.
        [Theory]
        [InlineData("N%20in%20(1,2)", new[] { 1 })]
        [InlineData("'x'%20eq%20T", new[] { 1, 3 })]
        public void Filter_NullOrArrayField(string filter, int[] expected)
        {
            Assert.Equal(expected, Get(new RowsController(), "api/rowstest/Rows?$filter=" + filter)["value"].Select(v => (int)v["Id"]));
        }

        // oDataRoute / oDataCache: the cache key tells apart the query options and bodies whose hashes collide.
        [Fact]
        public void CachedRoute_DifferentQueryOrBody_IsNotServedTheOtherResponse()
        {
            var controller = new RowsController();
            Assert.Single(Get(controller, "api/rowstest/Pages?$top=1")["value"]);
            Assert.Equal(2, ((JArray)Get(controller, "api/rowstest/Pages?$top=2")["value"]).Count);

            Assert.Equal(-1, (int)Get(controller, "api/rowstest/Diff", body: JObject.Parse("{'x':1,'y':2}"))["value"]);
            Assert.Equal(1, (int)Get(controller, "api/rowstest/Diff", body: JObject.Parse("{'x':2,'y':1}"))["value"]);
        }
    }
}
