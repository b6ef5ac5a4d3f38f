using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Defs.Metadata;
using PrireNor.Render.JQuery.Metadata;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Web.Interfaces.Render;
using Prirenor.DependencyInjector;
using Prirenor.Injection.ServiceLocator;
using RenderDefinition = Prirenor.MD.BusinessEntities.Rendering.RenderDefinition;
using Prirenor.MD.Services.Rendering;
using Prirenor.Metadata.Forms;
using RenderType = Prirenor.BusinessEntities.Forms.RenderType;
using Xunit;

namespace PrireNor.Render.JQuery.Tests
{
    /// <summary>
    /// J21 (render forms): MetadataService turns a stored form's JSON into the control tree the renderer fills; the
    /// control definitions come from the rendering facade (the catalog).
    /// </summary>
    [Collection("ServiceLocator")]
    public class MetadataServiceTests : IDisposable
    {
        private static readonly Guid FormId = new Guid("0f9d3c2e-1b5a-4f0e-9a77-3c1d2e4b5a60");
        private static readonly Guid TextId = new Guid("5a1c7e0d-2b3f-4c8a-9d6e-7f1a2b3c4d5e");
        private readonly SimpleInjectorImplementation _injector = new SimpleInjectorImplementation();

        public MetadataServiceTests()
        {
            var definitions = new List<RenderDefinition>
            {
                new RenderDefinition { Name = "form", Definition = "{\"runtime\":{\"properties\":[]}}" },
                new RenderDefinition { Name = "text", Definition = "{\"runtime\":{\"properties\":[]}}" }
            };
            _injector.RegisterInstance<IRenderingFacade>(new Fake<IRenderingFacade>().On("GetAllRenderDefinition", args => definitions).Object);
            ServiceLocatorInstance.Instance.Injector = _injector;
        }

        public void Dispose()
        {
            ServiceLocatorInstance.Instance.Injector = null;
            _injector.Dispose();
        }

        private static MetadataService ServiceFor(string json)
        {
            var strategy = new Fake<IMetadataStrategy>().On("GetForm", args => new Form { Id = FormId, Json = json });
            return new MetadataService(strategy.Object);
        }

        private static string FormWith(string type, string elements)
        {
            return "{\"type\":\"" + type + "\",\"guid\":\"" + FormId + "\",\"properties\":{},\"elements\":[" + elements + "]}";
        }

        [Fact]
        public void AFormsJsonBecomesAPageControlWithAControlPerElement()
        {
            ContainerControl control = ServiceFor(FormWith("form", "{\"type\":\"text\",\"guid\":\"" + TextId + "\",\"properties\":{}}"))
                .GetForm<FormDefinition>();

            Assert.IsType<PageControl>(control);
            Assert.Equal(new[] { TextId.ToString() }, control.ChildControls.Select(c => ((RenderControl)c).GuidRender.ToLower()));
        }

        [Fact]
        public void AnElementWithoutAControlDefinitionIsDrawnAsAnErrorLabel()
        {
            ContainerControl control = ServiceFor(FormWith("form", "{\"type\":\"mystery\",\"guid\":\"" + TextId + "\",\"properties\":{}}"))
                .GetForm<FormDefinition>();

            var label = (RenderControl)Assert.Single(control.ChildControls);
            Assert.Equal(TextId.ToString(), label.GuidRender.ToLower());
            Assert.Equal(RenderType.Label, label.RenderType);
            Assert.StartsWith(" ***ERROR***:The control definition was not found for the control of type 'mystery",
                label.XmlDefinition.Properties.Single(p => p.Name == "displayName").MetaValue);
        }

        [Fact]
        public void AJsonThatIsNoFormIsRejected()
        {
            var error = Assert.Throws<Exception>(() => ServiceFor(FormWith("grid", "")).GetForm<FormDefinition>());

            Assert.Equal("Generating the runtime form type is not a form or searchform", error.Message);
        }

        [Fact]
        public void NoStoredFormGivesNoControl()
        {
            var strategy = new Fake<IMetadataStrategy>().On("GetForm", args => null);

            Assert.Null(new MetadataService(strategy.Object).GetForm<FormDefinition>());
        }
    }
}
