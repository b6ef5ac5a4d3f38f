/*
 * Checks how Templates picks an entity's template: the entity's own template from the catalog when
 * one is stored under it, else a default built from the entity's display attribute. Templates
 * reads three sources: catalog children of type Template, the metadata manager's entity and
 * attribute records, and a MetadataSerializer that parses the stored JSON. The first test reads
 * the xpaths and change time from a stored template. The second takes the default path, for both
 * the xpath list and the form JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Catalog;
using Prirenor.Catalog.Interfaces;
using Prirenor.Metadata.Entities;
using Prirenor.Metadata.Forms;
using Prirenor.Metadata.Interfaces;
using PrireNor.BL.EntityTemplates;
using Xunit;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// The entity templates the stakeholder and collection handlers show an entity's records by
    /// (072's EntityTemplateHelper): an entity's own template from the catalog, else its default one.
    /// </summary>
    public class EntityTemplatesTests
    {
        /// <summary>
        /// Fresh guids are used, so no lookup can match anything but these stubs.
        /// </summary>
        private static readonly Guid Order = Guid.NewGuid(), OrderTemplate = Guid.NewGuid(), Total = Guid.NewGuid();

        /// <summary>
        /// ModifiedDate is two minutes after the epoch, so the template's Timestamp is 120 seconds.
        /// The label has no xpath. "Customer.Name" appears twice, once nested under "xpath" and
        /// once as a plain string. "Total" is nested under "baxpath".
        /// </summary>
        private const string TemplateJson = @"{""type"":""template"",""ModifiedDate"":""1970-01-01T00:02:00"",""elements"":[
            {""type"":""layoutLabel"",""properties"":{""displayName"":""Order""}},
            {""type"":""layout"",""elements"":[
                {""type"":""layoutText"",""properties"":{""xpath"":{""xpath"":""Customer.Name""}}},
                {""type"":""layoutMoney"",""properties"":{""xpath"":{""baxpath"":{""xpath"":""Total""}}}},
                {""type"":""layoutText"",""properties"":{""xpath"":""Customer.Name""}}]}]}";

        private static ITemplates Templates(bool withTemplate)
        {
            // Only a Template lookup under Order finds the stored card, and only when withTemplate
            // is true; otherwise the catalog returns an empty list.
            var catalog = new Fake<ICatalogQLClientServices>().On("LoadByParent", a => (Objects)a[0] == Objects.Template && (Guid?)a[1] == Order && withTemplate
                ? new List<CatalogObject> { new CatalogObject(OrderTemplate, "OrderCard", Objects.Template) { ParentId = Order, Content = TemplateJson } }
                : new List<CatalogObject>());
            // Order resolves to an entity whose display attribute is Total, and any other guid
            // resolves to an attribute named "Total". That attribute name becomes the default
            // template's only xpath.
            var metadata = new Fake<IMetadataManager>().On("GetById", a => (Guid)a[0] == Order ? (object)new Prirenor.Metadata.Entities.Entity { DisplayAttribute = Total } : new Attrib { CatalogName = "Total" });
            return new Templates(catalog.Object, new MetadataSerializer(), metadata.Object);
        }

        [Fact]
        public void An_entitys_template_gives_the_xpaths_of_its_layout_controls_once_with_its_change_time()
        {
            var template = Templates(true).GetProcessEntityTemplateXPaths(Order, false, 7, TemplateType.All);

            Assert.False(template.IsDefaultTemplate);
            Assert.Equal(OrderTemplate, template.GuidTemplate);
            Assert.Equal(120, template.Timestamp);
            // Each xpath appears once with its control type: the repeated Customer.Name is kept
            // only once, and the label adds nothing.
            Assert.Equal(new[] { "Customer.Name Text", "Total Money" }, template.TemplateXPaths.Select(x => x.XPath + " " + x.ElementType));
        }

        [Fact]
        public void An_entity_without_a_template_shows_its_display_attribute()
        {
            var templates = Templates(false);

            var template = templates.GetProcessEntityTemplateXPaths(Order, false, 7, TemplateType.All);
            var form = templates.GetEntityTemplate(Order, false, 7, TemplateType.All, false);

            Assert.True(template.IsDefaultTemplate);
            Assert.Null(template.GuidTemplate);
            // The default template has no guid and lists just the display attribute's catalog
            // name.
            Assert.Equal(new[] { "Total" }, template.TemplateXPaths.Select(x => x.XPath));
            Assert.Contains("\"template\"", form.Json);
        }
    }
}
