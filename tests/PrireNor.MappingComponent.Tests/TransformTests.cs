using System;
using System.Text;
using Newtonsoft.Json.Linq;
using Prirenor.DependencyInjector;
using Prirenor.MD.BusinessEntities.Common;
using Prirenor.MD.Services.Common;
using Prirenor.UtilCommon.Logger.EventLogCore;
using PrireNor.MappingComponent;
using PrireNor.Web.Interfaces.MappingComponent;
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
        private const string Xslt =
            "<xsl:stylesheet version=\"1.0\" xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\">" +
            "<xsl:template match=\"/order\"><invoice><number><xsl:value-of select=\"id\"/></number>" +
            "<client><xsl:value-of select=\"customer\"/></client></invoice></xsl:template></xsl:stylesheet>";

        private static IMappingController Controller(Guid mappingGuid, string mappingJson)
        {
            var mappings = new Fake<IMappingServices>().On("GetById", a => (Guid)a[0] == mappingGuid ? new Mapping { Json = mappingJson } : null);
            var injector = new SimpleInjectorImplementation();
            injector.RegisterInstance<IMappingServices>(mappings.Object);
            injector.RegisterInstance<IMappingResourceServices>(new Fake<IMappingResourceServices>().Object);
            injector.RegisterInstance<IEntityManagerFacade>(new Fake<IEntityManagerFacade>().Object);
            injector.RegisterInstance<IEventLogService>(new Fake<IEventLogService>().On("WriteErrorInEventLog", a => null).Object);
            injector.RegisterType<IJSONConvertService, JSONConvertService>();
            new MappingControllerModule().Configure(injector);
            return injector.Resolve<IMappingController>();
        }

        private static IMappingTracer NoTrace()
        {
            return new Fake<IMappingTracer>()
                .On("ShouldTraceOnMetadataLoadTransformation", a => false)
                .On("ShouldTraceOnBeforeTransformation", a => false)
                .On("ShouldTraceOnAfterTransformation", a => false).Object;
        }

        private static string XsltMapping(string version = null)
        {
            var mapping = new JObject
            {
                ["mapping"] = new JObject
                {
                    ["datasources"] = new JArray(new JObject { ["type"] = "ExternSystem", ["title"] = "Shop" }, new JObject { ["type"] = "ExternSystem", ["title"] = "Billing" }),
                    // The designer stores the stylesheet as Base64 of its UTF-16 text.
                    ["advance"] = new JObject { ["xsl"] = new JObject { ["value"] = Convert.ToBase64String(Encoding.Unicode.GetBytes(Xslt)) } },
                },
            };
            if (version != null) mapping["version"] = version;
            return mapping.ToString();
        }

        [Fact]
        public void AdvancedMappingTransformsTheInputJson()
        {
            Guid mappingGuid = Guid.NewGuid();

            string output = Controller(mappingGuid, XsltMapping()).Transform(mappingGuid, "{\"order\":{\"id\":\"7\",\"customer\":\"Ada\"}}", NoTrace());

            Assert.True(JToken.DeepEquals(JObject.Parse("{\"invoice\":{\"number\":\"7\",\"client\":\"Ada\"}}"), JObject.Parse(output)), output);
        }

        private static string VisualMapping(params string[] fromTo)
        {
            var links = new JArray();
            for (int i = 0; i < fromTo.Length; i += 2)
            {
                links.Add(new JObject
                {
                    ["fromdatasource"] = "shop",
                    ["fromfield"] = new JObject { ["fieldtype"] = "Value", ["literalxpath"] = new JObject { ["value"] = fromTo[i] } },
                    ["todatasource"] = "billing",
                    ["tofield"] = new JObject { ["fieldtype"] = "Value", ["literalxpath"] = new JObject { ["value"] = fromTo[i + 1] } },
                });
            }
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
            var tracer = new Fake<IMappingTracer>()
                .On("ShouldTraceOnMetadataLoadTransformation", a => false)
                .On("ShouldTraceOnBeforeTransformation", a => false)
                .On("OnMappingError", a => { traced = (string)a[0]; return null; }).Object;

            var ex = Assert.Throws<ApplicationException>(() => Controller(mappingGuid, XsltMapping()).Transform(mappingGuid, "{ not json", tracer));

            Assert.Equal("The input JSON could not be parsed.", ex.Message);
            Assert.Equal(ex.Message, traced);
        }
    }
}
