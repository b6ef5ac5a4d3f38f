/*
 * Each test builds a mapping JSON, either an XSLT stylesheet or visual links with optional
 * function nodes, and resolves IMappingController from a new injector in which faked catalog,
 * resource, entity and event-log services sit beside the module's own registrations. The catalog
 * fake returns that JSON only for the test's own guid, and the test then calls Transform,
 * StoreInPrirenor or GetVersion on the controller. One test resolves the JSON loader directly and
 * inspects the model it builds. Outputs are compared with JToken.DeepEquals, so property order and
 * whitespace do not matter, and the raw output is passed as the failure message.
 */
using System;
using System.Text;
using Newtonsoft.Json.Linq;
using Prirenor.DependencyInjector;
using Prirenor.MD.BusinessEntities.Common;
using Prirenor.MD.Services.Common;
using Prirenor.UtilCommon.Logger.EventLogCore;
using PrireNor.MappingComponent;
using PrireNor.MappingComponent.DataSources;
using PrireNor.Web.Interfaces.MappingComponent;
using PrireNor.Web.Interfaces.MappingComponent.DataSources;
using PrireNor.Web.Interfaces.MappingComponent.Model;
using PrireNor.WFES.Interfaces.DataServices;
using PrireNor.WFES.Util.MapInfoService;
using Xunit;

namespace PrireNor.MappingComponent.Tests
{
    /// <summary>
    /// The mapping component's job: a connector (039/017) asks IMappingController, registered by
    /// MappingControllerModule, to turn one system's JSON into another's with a mapping kept in the
    /// catalog (IMappingServices, faked; 017's JSONConvertService as 017 registers it).
    /// </summary>
    public class TransformTests
    {
        /// <summary>
        /// Matches the root element named order, so the input JSON's top-level "order" object
        /// becomes the XML document element; id and customer become invoice/number and
        /// invoice/client.
        /// </summary>
        private const string Xslt =
            "<xsl:stylesheet version=\"1.0\" xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\">" +
            "<xsl:template match=\"/order\"><invoice><number><xsl:value-of select=\"id\"/></number>" +
            "<client><xsl:value-of select=\"customer\"/></client></invoice></xsl:template></xsl:stylesheet>";

        /// <summary>
        /// Fakes are registered first and the module second; the optional callback runs last, so a
        /// test can add a service the module leaves out, such as the data source factory in the
        /// store test.
        /// </summary>
        private static IMappingController Controller(Guid mappingGuid, string mappingJson, Action<SimpleInjectorImplementation> register = null)
        {
            // Any other guid gets null, so the mapping is found only under the guid the test
            // passes to Transform or GetVersion.
            var mappings = new Fake<IMappingServices>().On("GetById", a => (Guid)a[0] == mappingGuid ? new Mapping { Json = mappingJson } : null);
            var injector = new SimpleInjectorImplementation();
            injector.RegisterInstance<IMappingServices>(mappings.Object);
            injector.RegisterInstance<IMappingResourceServices>(new Fake<IMappingResourceServices>().Object);
            injector.RegisterInstance<IEntityManagerFacade>(new Fake<IEntityManagerFacade>().Object);
            // Answering null lets a logged error return normally instead of failing inside the
            // fake.
            injector.RegisterInstance<IEventLogService>(new Fake<IEventLogService>().On("WriteErrorInEventLog", a => null).Object);
            // The real JSON converter is registered by type, so the JSON and XML conversions
            // around the stylesheet are real.
            injector.RegisterType<IJSONConvertService, JSONConvertService>();
            new MappingControllerModule().Configure(injector);
            register?.Invoke(injector);
            return injector.Resolve<IMappingController>();
        }

        /// <summary>
        /// The three trace queries answer false; other tracer members keep the fake's defaults.
        /// </summary>
        private static IMappingTracer NoTrace()
        {
            return new Fake<IMappingTracer>()
                .On("ShouldTraceOnMetadataLoadTransformation", a => false)
                .On("ShouldTraceOnBeforeTransformation", a => false)
                .On("ShouldTraceOnAfterTransformation", a => false).Object;
        }

        /// <summary>
        /// Both data sources are ExternSystem entries titled Shop and Billing, with no links. The
        /// version key is written only when given, so a null leaves it absent.
        /// </summary>
        private static string XsltMapping(string version = null, string xslt = Xslt)
        {
            var mapping = new JObject
            {
                ["mapping"] = new JObject
                {
                    ["datasources"] = new JArray(new JObject { ["type"] = "ExternSystem", ["title"] = "Shop" }, new JObject { ["type"] = "ExternSystem", ["title"] = "Billing" }),
                    // The designer stores the stylesheet as Base64 of its UTF-16 text.
                    ["advance"] = new JObject { ["xsl"] = new JObject { ["value"] = Convert.ToBase64String(Encoding.Unicode.GetBytes(xslt)) } },
                },
            };
            // An absent version is read as Version01 in the version theory below.
            if (version != null) mapping["version"] = version;
            return mapping.ToString();
        }

        [Fact]
        public void AdvancedMappingTransformsTheInputJson()
        {
            Guid mappingGuid = Guid.NewGuid();

            // The input's order object becomes the stylesheet's /order match; for example, id 7
            // and customer Ada come out as invoice.number 7 and invoice.client Ada.
            string output = Controller(mappingGuid, XsltMapping()).Transform(mappingGuid, "{\"order\":{\"id\":\"7\",\"customer\":\"Ada\"}}", NoTrace());

            Assert.True(JToken.DeepEquals(JObject.Parse("{\"invoice\":{\"number\":\"7\",\"client\":\"Ada\"}}"), JObject.Parse(output)), output);
        }

        // What is stored into Prirenor carries a file as its fileName and data side by side, after any
        // other member of the same object; the data source receives the file as one File element.
        [Fact]
        public void StoringTurnsAFileNameAndItsDataIntoOneFile()
        {
            // The stylesheet puts title, fileName and data side by side under Scan, in that order.
            Guid mappingGuid = Guid.NewGuid();
            const string xslt =
                "<xsl:stylesheet version=\"1.0\" xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\">" +
                "<xsl:template match=\"/scan\"><Invoice><Scan><title><xsl:value-of select=\"title\"/></title>" +
                "<fileName><xsl:value-of select=\"name\"/></fileName><data><xsl:value-of select=\"content\"/></data></Scan></Invoice>" +
                "</xsl:template></xsl:stylesheet>";
            string stored = null;
            // StoreByXsd's fourth argument is captured as the text the data source receives;
            // returning null completes the call.
            var dataSource = new Fake<IDataSource>().On("StoreByXsd", a => { stored = (string)a[3]; return null; }).Object;
            // Every GetInstance call returns the same data source fake, whatever it is asked for.
            var factory = new Fake<IDataSourceFactory>().On("GetInstance", a => dataSource).Object;

            // The factory is added through the callback, after the module's registrations.
            Controller(mappingGuid, XsltMapping(xslt: xslt), injector => injector.RegisterInstance(factory))
                .StoreInPrirenor(null, "", Guid.NewGuid(), mappingGuid, "{\"scan\":{\"title\":\"March\",\"name\":\"a.pdf\",\"content\":\"QUJD\"}}", NoTrace());

            Assert.Equal("<Invoice><Scan><File fileName=\"a.pdf\">QUJD</File></Scan></Invoice>", stored);
        }

        /// <summary>
        /// Both ends are Value fields addressed by a literal path; a dotted path such as order.id
        /// is passed through exactly as written.
        /// </summary>
        private static JObject Link(string fromSource, string fromField, string toSource, string toField)
        {
            return new JObject
            {
                ["fromdatasource"] = fromSource,
                ["fromfield"] = new JObject { ["fieldtype"] = "Value", ["literalxpath"] = new JObject { ["value"] = fromField } },
                ["todatasource"] = toSource,
                ["tofield"] = new JObject { ["fieldtype"] = "Value", ["literalxpath"] = new JObject { ["value"] = toField } },
            };
        }

        /// <summary>
        /// Arguments come in from/to pairs, each becoming a link from shop to billing; an odd count
        /// makes fromTo[i + 1] throw IndexOutOfRangeException.
        /// </summary>
        private static string VisualMapping(params string[] fromTo)
        {
            var links = new JArray();
            for (int i = 0; i < fromTo.Length; i += 2)
            {
                links.Add(Link("shop", fromTo[i], "billing", fromTo[i + 1]));
            }
            // Links refer to data sources by name (shop, billing), while the output is wrapped in
            // the target's title, Billing.
            return new JObject
            {
                ["mapping"] = new JObject
                {
                    ["datasources"] = new JArray(
                        new JObject { ["name"] = "shop", ["type"] = "ExternSystem", ["title"] = "Shop", ["sections"] = new JArray() },
                        new JObject { ["name"] = "billing", ["type"] = "ExternSystem", ["title"] = "Billing", ["sections"] = new JArray() }),
                    ["links"] = links,
                },
            }.ToString();
        }

        [Fact]
        public void VisualMappingMovesTheLinkedValues()
        {
            Guid mappingGuid = Guid.NewGuid();

            string output = Controller(mappingGuid, VisualMapping("order.id", "invoice.number", "order.customer", "invoice.client"))
                .Transform(mappingGuid, "{\"order\":{\"id\":\"7\",\"customer\":\"Ada\"}}", NoTrace());

            // A target that is not the Prirenor model is wrapped in its title.
            Assert.True(JToken.DeepEquals(JObject.Parse("{\"Billing\":{\"invoice\":{\"number\":\"7\",\"client\":\"Ada\"}}}"), JObject.Parse(output)), output);
        }

        // A linked path may cross a property whose own name holds dots ("ship.to"); a missing path
        // whose segment only starts such a name ("ship" beside "shipping.date") leaves its target out.
        [Theory]
        [InlineData("{\"order\":{\"id\":\"7\",\"ship.to\":{\"city\":\"Paris\"}}}", "order.ship.to.city", "{\"Billing\":{\"invoice\":{\"number\":\"7\",\"client\":\"Paris\"}}}")]
        [InlineData("{\"order\":{\"id\":\"7\",\"shipping.date\":\"2020-01-02\"}}", "order.ship", "{\"Billing\":{\"invoice\":{\"number\":\"7\"}}}")]
        public void VisualMappingReadsPathsAcrossPropertyNamesWithDots(string input, string clientPath, string expected)
        {
            Guid mappingGuid = Guid.NewGuid();

            // Only the second link's source path varies; the first still maps order.id to
            // invoice.number, which appears in both expected outputs.
            string output = Controller(mappingGuid, VisualMapping("order.id", "invoice.number", clientPath, "invoice.client"))
                .Transform(mappingGuid, input, NoTrace());

            Assert.True(JToken.DeepEquals(JObject.Parse(expected), JObject.Parse(output)), output);
        }

        /// <summary>
        /// Three data sources in order: shop, the function node and billing. The function's name is
        /// also its title and is what links use as their source or target, with port names such as
        /// param1, param2, string, start and result.
        /// </summary>
        private static string FunctionMapping(string function, params JObject[] links)
        {
            return new JObject
            {
                ["mapping"] = new JObject
                {
                    ["datasources"] = new JArray(
                        new JObject { ["name"] = "shop", ["type"] = "ExternSystem", ["title"] = "Shop", ["sections"] = new JArray() },
                        new JObject { ["name"] = function, ["type"] = "Function", ["title"] = function, ["sections"] = new JArray() },
                        new JObject { ["name"] = "billing", ["type"] = "ExternSystem", ["title"] = "Billing", ["sections"] = new JArray() }),
                    ["links"] = new JArray(links),
                },
            }.ToString();
        }

        // A value with backslashes (a folder) keeps them, whether it is linked on its own or
        // joined with another value by a Concat function.
        [Fact]
        public void BackslashesInLinkedValuesAreKept()
        {
            Guid mappingGuid = Guid.NewGuid();
            // scan.folder is linked twice, once into the Concat and once directly to
            // invoice.folder, so both paths must keep the backslashes.
            string mapping = FunctionMapping("Concat1",
                Link("shop", "scan.folder", "Concat1", "param1"),
                Link("shop", "scan.name", "Concat1", "param2"),
                Link("Concat1", "result", "billing", "invoice.file"),
                Link("shop", "scan.folder", "billing", "invoice.folder"));

            // In this JSON, folder is C:\in\2020 and name is \a.pdf; concatenated they give
            // C:\in\2020\a.pdf.
            string output = Controller(mappingGuid, mapping)
                .Transform(mappingGuid, @"{""scan"":{""folder"":""C:\\in\\2020"",""name"":""\\a.pdf""}}", NoTrace());

            Assert.True(JToken.DeepEquals(JObject.Parse(@"{""Billing"":{""invoice"":{""file"":""C:\\in\\2020\\a.pdf"",""folder"":""C:\\in\\2020""}}}"), JObject.Parse(output)), output);
        }

        // A Substring whose length is not linked takes the rest of the text, in whatever order its
        // links were drawn.
        [Fact]
        public void ASubstringWithoutLengthTakesTheRest()
        {
            Guid mappingGuid = Guid.NewGuid();
            // The result link is drawn before the input links, so the function must be wired
            // regardless of link order.
            string mapping = FunctionMapping("Substring1",
                Link("Substring1", "result", "billing", "invoice.year"),
                Link("shop", "scan.code", "Substring1", "string"),
                Link("shop", "scan.skip", "Substring1", "start"));

            // skip is a JSON number. Starting at zero-based index 4 of INV-2020-A, with no length,
            // leaves 2020-A.
            string output = Controller(mappingGuid, mapping)
                .Transform(mappingGuid, @"{""scan"":{""code"":""INV-2020-A"",""skip"":4}}", NoTrace());

            Assert.True(JToken.DeepEquals(JObject.Parse(@"{""Billing"":{""invoice"":{""year"":""2020-A""}}}"), JObject.Parse(output)), output);
        }

        // A visual mapping kept before its first link was drawn (version 3, no links) maps nothing.
        [Fact]
        public void AVisualMappingWithoutLinksMapsNothing()
        {
            Guid mappingGuid = Guid.NewGuid();
            // With no pairs given, VisualMapping yields an empty links array; the next line
            // removes even that key.
            JObject mapping = JObject.Parse(VisualMapping());
            ((JObject)mapping["mapping"]).Remove("links");
            mapping["version"] = "3";

            string output = Controller(mappingGuid, mapping.ToString()).Transform(mappingGuid, "{\"order\":{\"id\":\"7\"}}", NoTrace());

            // The target wrapper is still written under its title, only empty.
            Assert.True(JToken.DeepEquals(JObject.Parse("{\"Billing\":{}}"), JObject.Parse(output)), output);
        }

        // A process model value drawn to an array of the other system is loaded as an array copy
        // of that model field.
        [Fact]
        public void AModelValueLinkedToAnArrayLoadsAsAnArrayOfTheModelField()
        {
            // Only the module is configured, with no fakes, since loading a mapping into the model
            // is resolved without the controller.
            var injector = new SimpleInjectorImplementation();
            new MappingControllerModule().Configure(injector);
            JObject mapping = JObject.Parse(VisualMapping());
            // The first data source, shop, becomes a PrirenorModel source, and the new link reads
            // a model xpath from it.
            mapping["mapping"]["datasources"][0]["type"] = "PrirenorModel";
            ((JArray)mapping["mapping"]["links"]).Add(new JObject
            {
                ["fromdatasource"] = "shop",
                ["fromfield"] = new JObject { ["fieldtype"] = "Value", ["modelxpath"] = new JObject { ["xpath"] = new JObject { ["baxpath"] = new JObject { ["xpath"] = "Order.Id", ["contextentity"] = Guid.NewGuid() } } } },
                ["todatasource"] = "billing",
                ["tofield"] = new JObject { ["fieldtype"] = "Array", ["literalxpath"] = new JObject { ["value"] = "invoice.numbers" } },
            });

            var loaded = injector.Resolve<Services.IFromJsonToMappingService>().Load(mapping, false);

            // The single element of the last source, billing, carries a source field that keeps
            // the model xpath and takes the Array type of the target field.
            var field = Assert.IsType<Model.DataSourceElementFieldModelXpath>(Assert.Single(loaded.LastSource.Elements).PortFromElement.Field);
            Assert.Equal("Order.Id", field.PrirenorXpath.Xpath);
            Assert.Equal(Model.DataSourceElementType.Array, field.FieldType);
        }

        /// <summary>
        /// A version the reader does not know, such as 9, falls back to Version01, just as an
        /// absent one does.
        /// </summary>
        [Theory]
        [InlineData(null, MappingVersion.Version01)]
        [InlineData("2", MappingVersion.Version02)]
        [InlineData("3", MappingVersion.Version03)]
        [InlineData("9", MappingVersion.Version01)]
        public void VersionIsReadFromTheMapping(string version, MappingVersion expected)
        {
            Guid mappingGuid = Guid.NewGuid();

            Assert.Equal(expected, Controller(mappingGuid, XsltMapping(version)).GetVersion(mappingGuid));
        }

        // An input that is no JSON stops the transformation with the message of its section
        // (Vision.Resources' Mapping texts), which the tracer also receives.
        [Fact]
        public void AnInputThatIsNoJsonIsRefusedWithItsSectionsMessage()
        {
            Guid mappingGuid = Guid.NewGuid();
            string traced = null;
            // ShouldTraceOnAfterTransformation is left at the fake's default, since the parse
            // fails before any transformation result exists.
            var tracer = new Fake<IMappingTracer>()
                .On("ShouldTraceOnMetadataLoadTransformation", a => false)
                .On("ShouldTraceOnBeforeTransformation", a => false)
                .On("OnMappingError", a => { traced = (string)a[0]; return null; }).Object;

            // The malformed input reaches parsing, which throws ApplicationException rather than
            // the JSON library's own exception.
            var ex = Assert.Throws<ApplicationException>(() => Controller(mappingGuid, XsltMapping()).Transform(mappingGuid, "{ not json", tracer));

            Assert.Equal("The input JSON could not be parsed.", ex.Message);
            // The tracer's OnMappingError receives the same text the caller sees as its first
            // argument.
            Assert.Equal(ex.Message, traced);
        }
    }
}
