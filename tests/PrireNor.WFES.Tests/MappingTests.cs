using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using PrireNor.PAL;
using PrireNor.PAL.XPath;
using PrireNor.WFES.Util;
using PrireNor.WFES.Util.MapInfoService;
using PrireNor.WFES.Util.MapInfoService.Model;
using Prirenor.DependencyInjector;
using Xunit;

namespace PrireNor.WFES.Tests
{
    /// <summary>
    /// The JSON mapping of an interface (version 1.0): the request the engine builds from the case
    /// data, and the reply values it reads back into the case; with the services its module
    /// registers for the mapping namespace.
    /// </summary>
    public class MappingTests : IDisposable
    {
        private readonly SimpleInjectorImplementation _injector = new SimpleInjectorImplementation();

        public MappingTests()
        {
            _injector.RegisterDefaultInterfaceImplementations(typeof(CWorkItem).Assembly, "PrireNor.WFES.Util.MapInfoService");
        }

        public void Dispose()
        {
            _injector.Dispose();
        }

        private object Call(string service, string method, params object[] args)
        {
            var type = typeof(CWorkItem).Assembly.GetType("PrireNor.WFES.Util.MapInfoService." + service);
            var member = type.GetMethods().Single(m => m.Name == method && m.GetParameters().Length == args.Length
                && m.GetParameters().Zip(args, (p, a) => a == null || p.ParameterType.IsInstanceOfType(a)).All(ok => ok));
            try
            {
                return member.Invoke(_injector.Resolve(type), args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        private static JObject Link(string fromXpath, string toValue, string fieldType) => JObject.Parse(
            "{ fromdatasource: 'model', fromfield: { modelxpath: { xpath: { baxpath: { xpath: '" + fromXpath + "', contextentity: '" + Guid.Empty + "' } } }, fieldtype: '" + fieldType + "' }," +
            "  todatasource: 'rest', tofield: { literalxpath: { value: '" + toValue + "' }, fieldtype: '" + fieldType + "' } }");

        // A request with the case's twelve order lines sends them in their order: the keys used
        // to sort as text, so line 10 came before line 2 (and its values went into line 1).
        [Fact]
        public void TwelveCaseLinesAreSentInTheirOrder()
        {
            var scope = new Fake<IScopeable>().On("getXPath", a => (string)a[0] == "Lines"
                ? new ArrayList(Enumerable.Range(1, 12).ToList()) : (object)("C" + ((string)a[0]).Split('[', ']')[1]));
            var mapping = new JObject(new JProperty("mapping", new JObject(
                new JProperty("datasources", JArray.Parse("[ { name: 'model', title: 'Case', type: 'PrirenorModel', sections: [] }, { name: 'rest', title: 'Request', type: 'ExternSystem', sections: [] } ]")),
                new JProperty("links", new JArray(Link("Lines", "lines", "Array"), Link("Lines.Code", "lines.code", "Value"))))));

            var request = (JObject)Call("IMapInfoProviderService", "GetBusinessDataFromMapInfo", scope.Object, string.Empty, mapping.ToString());

            Assert.Equal(Enumerable.Range(1, 12).Select(i => "C" + i), request["lines"].Select(line => (string)line["code"]));
        }

        // A reply's list of plain values gives each value, and a reply that is itself the one
        // record gives its fields: the value's path equal to the list's path, and a list path
        // that selects the whole reply, used to throw.
        [Fact]
        public void PlainValueListsAndAReplyThatIsTheRecordAreRead()
        {
            var reply = JObject.Parse("{ tags: [ 'red', 'blue' ], code: 'A7' }");
            var tags = new DataSourceElement { Field = new DataSourceElementFieldLiteralXpath { Value = "tags", FieldType = DataSourceElementType.Array } };
            var whole = new DataSourceElement { Field = new DataSourceElementFieldLiteralXpath { Value = string.Empty, FieldType = DataSourceElementType.Array } };

            var tagValues = Call("IMappingFieldResolverService", "GetArrayValues", reply, tags);
            Assert.Equal("blue", Call("IMappingFieldResolverService", "ResolveArrayValue", reply, tagValues, 1, new DataSourceElementFieldLiteralXpath { Value = "tags" }));

            var records = Call("IMappingFieldResolverService", "GetArrayValues", reply, whole);
            Assert.Equal(1, ((IDataSourceArrayValue)records).Count);
            Assert.Equal("A7", Call("IMappingFieldResolverService", "ResolveArrayValue", reply, records, 0, new DataSourceElementFieldLiteralXpath { Value = "code" }));
        }

        // Reply values with a double quote or a backslash reach the case as they are, a plain
        // value and a list item alike: each went into constant("...") unescaped, so the
        // expression ended at the quote.
        [Fact]
        public void ReplyValuesWithQuotesReachTheCaseAsTheyAre()
        {
            var read = new List<object>();
            var scope = new Fake<IScopeable>();
            scope.On("getXPath", a => ((string)a[0]).StartsWith("constant(") ? Add(read, XPathUtil.evaluateXPath(scope.Object, (string)a[0])) : null);
            var entities = new Fake<IEntityManagerFacade>().On("IsDirectAttribute", a => true);
            var reply = JObject.Parse(@"{ name: 'Say ""hi"" to C:\\temp', contacts: [ { name: 'O""Neil \\ Co' } ] }");
            var mapping = JObject.Parse("{ mapping: { datasources: [ { name: 'rest', title: 'Reply', type: 'ExternSystem', sections: [] }, { name: 'model', title: 'Case', type: 'PrirenorModel', sections: [] } ], links: [" +
                string.Join(",", new[] { "name Name Value Value", "contacts Contacts Array ArrayAppend", "contacts.name Contacts.Name Value Value" }.Select(l => l.Split(' ')).Select(l =>
                    "{ fromdatasource: 'rest', fromfield: { literalxpath: { value: '" + l[0] + "' }, fieldtype: '" + l[2] + "' }, todatasource: 'model', tofield: { modelxpath: { xpath: { baxpath: { xpath: '" + l[1] + "', contextentity: '" + Guid.Empty + "' } } }, fieldtype: '" + l[3] + "' } }")) + "] } }");
            var type = typeof(CWorkItem).Assembly.GetType("PrireNor.WFES.Util.MapInfoService.StoreInfoProviderService");
            var service = (IStoreInfoProviderService)Activator.CreateInstance(type, _injector.Resolve<IFromJsonToMappingService>(), _injector.Resolve<IMappingFieldResolverService>(),
                _injector.Resolve<IDataSourceProcessorFactory>(), _injector.Resolve<IDataSourceFieldFactory>(), entities.Object);

            service.SetBusinessDataFromMapInfo(scope.Object, string.Empty, reply, mapping);

            Assert.Equal(new object[] { "O\"Neil \\ Co", "Say \"hi\" to C:\\temp" }, read);
        }

        private static object Add(List<object> list, object value)
        {
            list.Add(value);
            return value;
        }

        // A grid in a document: each row's paragraph reset used to come after the alignment and
        // clear it, and braces in a cell or a column name went into the RTF unescaped.
        [Fact]
        public void GridCellsKeepTheirAlignmentAndTheirBraces()
        {
            var grid = new DataTable();
            grid.Columns.Add("Total {USD}");
            grid.Rows.Add("{12}");
            var helper = new CRTFTableHelper();
            helper.SetProperties("HeaderStyle=\"Align:center\" BodyStyle=\"Align:right\"");

            var rtf = helper.GetTableRTF(grid);

            Assert.Contains(@"\pard\intbl \qc", rtf);
            Assert.Contains(@"\pard\qr", rtf);
            Assert.Contains(@"Total \'7bUSD\'7d", rtf);
            Assert.Contains(@"\'7b12\'7d", rtf);
        }
    }
}
