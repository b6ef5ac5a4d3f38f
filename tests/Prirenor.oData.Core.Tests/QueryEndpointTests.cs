/*
 * Calls the catch-all GetData endpoint of a small controller whose descriptor declares an Items
 * collection of entities keyed by Id, and checks the response built from its four fixed items. Get
 * sets the request URL first and passes GetData only the path, so the query options are read from
 * the request; the response content is then parsed as JSON. The tests cover paging, ordering,
 * selection, the $filter and $search grammars, and the routing errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization;
using System.Web.Http;
using Newtonsoft.Json.Linq;
using Prirenor.oData.Controllers;
using Prirenor.oData.Core.Exceptions;
using Prirenor.oData.Core.Routing;
using Xunit;

namespace Prirenor.oData.Core.Tests
{
    /// <summary>A minimal concrete controller as the web start would declare one.</summary>
    [RoutePrefix("api/odatatest")]
    public class ItemsController : oDataController
    {
        internal const string Descriptor =
            "{ 'root': { 'Items': { 'type': 'collection', 'ref': 'Item' } }," +
            "  'Item': { 'Id': { 'type': 'property', 'ref': 'int', 'key': true }, 'Name': { 'type': 'property', 'ref': 'string' } } }";

        /// <summary>
        /// Counts raises of UnregisterIsODataFromOperationalCache; the constructor hooks the
        /// increment.
        /// </summary>
        public int Unregistered;

        public ItemsController()
        {
            UnregisterIsODataFromOperationalCache += () => Unregistered++;
        }

        protected override string MetadataDescriptor => Descriptor;

        /// <summary>
        /// Both callbacks do nothing, so the tests see only what GetData returns or throws.
        /// </summary>
        public override void CallBackResponse(string url, JObject querystring, JObject body, JToken data) { }

        public override void CallBackError(string message, string status = null) { }

        [oDataRoute("Items")]
        public JToken GetItems()
        {
            return JArray.Parse("[{'Id':1,'Name':'Ann'},{'Id':2,'Name':'Bob'},{'Id':3,'Name':'Cid'},{'Id':4,'Name':'Dee'}]");
        }
    }

    /// <summary>The catch-all GetData endpoint, as Web API calls it.</summary>
    public class QueryEndpointTests
    {
        static JObject Get(ItemsController controller, string pathAndQuery)
        {
            controller.Request = new HttpRequestMessage(HttpMethod.Get, "http://localhost/api/odatatest/" + pathAndQuery);
            var url = pathAndQuery.Split('?')[0];
            // Waiting through GetAwaiter().GetResult() passes on the original exception rather
            // than an AggregateException, which the error tests rely on.
            var response = controller.GetData(url, null).GetAwaiter().GetResult();
            return JObject.Parse(response.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void GetData_AppliesOrderBySkipTopSelect_AndWrapsODataCollection()
        {
            // Ordered by Name descending, the ids run 4, 3, 2, 1. Skipping one and taking two
            // leaves ids 3 and 2, so the count is 2 against a total of 4, and the next link skips
            // 1 + 2 = 3.
            var result = Get(new ItemsController(), "Items?$orderby=Name%20desc&$skip=1&$top=2&$select=Id,Name&$count=true");

            Assert.Equal("http://localhost/api/odatatest/$metadata#Items", (string)result["@odata.context"]);
            Assert.Equal(4, (int)result["@odata.totalCount"]);
            Assert.Equal(2, (int)result["@odata.count"]);
            Assert.Equal(new[] { "Cid", "Bob" }, result["value"].Select(v => (string)v["Name"]));
            // The entity id is built from the key property, which is 3 for the first returned
            // item.
            Assert.Equal("http://localhost/api/odatatest/Items(3)", (string)result["value"][0]["@odata.id"]);
            Assert.StartsWith("http://localhost/api/odatatest/Items?", (string)result["@odata.nextLink"]);
            Assert.Contains("$skip=3", (string)result["@odata.nextLink"]);
        }

        [Fact]
        public void GetData_FiltersAndSearchesThroughTheGrammars()
        {
            // and binds tighter than or: Id above 1 with a name starting with B gives id 2, and
            // the exact-name match gives id 4.
            var filtered = Get(new ItemsController(), "Items?$filter=Id%20gt%201%20and%20startswith(Name,'B')%20or%20Name%20eq%20'Dee'");
            var searched = Get(new ItemsController(), "Items?$search=ann%20OR%20(Cid%20AND%20NOT%20Bob)");

            Assert.Equal(new[] { "Bob", "Dee" }, filtered["value"].Select(v => (string)v["Name"]));
            Assert.Equal(new[] { "Ann", "Cid" }, searched["value"].Select(v => (string)v["Name"]));
        }

        [Fact]
        public void GetData_FilterWithASyntaxError_IsRejected()
        {
            var ex = Record.Exception(() => Get(new ItemsController(), "Items?$filter=Id%20gt"));

            Assert.IsType<oDataParsingInvalidExpressionException>(ex);
        }

        [Theory]
        [InlineData("Items?$top=abc", typeof(oDataRouteInvalidQueryOptionArgument))]
        [InlineData("Items?$skip=x", typeof(oDataRouteInvalidQueryOptionArgument))]
        [InlineData("Nothing", typeof(oDataRouteNotFoundException))]
        [InlineData("Items?flag={bad", typeof(oDataRouteInvalidJsonInQueryStringException))]
        public void GetData_BadRequest_ThrowsRoutingError_AndStillUnregisters(string pathAndQuery, Type expected)
        {
            var controller = new ItemsController();

            var ex = Record.Exception(() => Get(controller, pathAndQuery));

            Assert.IsType(expected, ex);
            // The unregister event fires exactly once, even when the request fails.
            Assert.Equal(1, controller.Unregistered);
        }

        [Fact]
        public void GetData_SelectOfMissingField_GivesNull_AndItemsWithoutKeyGetNoId()
        {
            var result = Get(new ItemsController(), "Items?$select=Name,Age");

            Assert.Equal(4, ((JArray)result["value"]).Count);
            // A selected field the item lacks comes back as an explicit null. Because the key is
            // not selected, no entity id is written, and without $count there is no total.
            Assert.Equal(JTokenType.Null, result["value"][0]["Age"].Type);
            Assert.Null(result["value"][0]["@odata.id"]);
            Assert.Null(result["@odata.totalCount"]);
        }
    }
}
