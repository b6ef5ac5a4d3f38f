/*
 * Exercises the XML render engine and its helpers. A small page is rendered: a form holding a text
 * control with two validations and a group containing a check. The written XML is then checked,
 * along with the engine's xpath table. Other tests cover the errors for a control with no XML
 * renderer and for an unknown render type, and when validation expressions gain a parent path. The
 * rest cover how the context skips and trims values, and how XMLUtil formats values by data type.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Prirenor.DA.Defs;
using PrireNor.Defs;
using PrireNor.Render.Controls;
using PrireNor.Render.Model;
using PrireNor.Render.View;
using PrireNor.Render.View.Xml;
using Xunit;

namespace PrireNor.Render.View.Tests
{
    /// <summary>
    /// The XML render engine (RenderEngine) writing a task page to XML.
    /// </summary>
    public class XmlRenderEngineTests
    {
        /// <summary>
        /// The validations are added with id 2 before id 1, so sorted output can be told apart from
        /// insertion order. The display name is padded so that trimming shows. The text control is
        /// handed back for the caller.
        /// </summary>
        private static ResponseInfo SmallForm(out Text name)
        {
            name = new Text { Id = 7, Xpath = "Order.Customer.Name", DisplayName = " Name ", Editable = true, Value = "Ann", MaxLength = 40 };
            // Phone is not rendered on the form, so this expression is expected to keep its bare
            // field name.
            name.ClientValidations.Add(new ValidationExpression { Id = 2, Message = "second", Expression = "Phone = \"\"" });
            name.ClientValidations.Add(new ValidationExpression { Id = 1, Message = "first", Expression = "Name = \"\"" });

            var group = new Container { Id = 3, ContainerType = EContainerType.Group, DisplayName = "Customer" };
            group.Controls.Add(new Check { Id = 8, Xpath = "Order.Customer.Vip", Value = true });

            var form = new FormControl { Id = 5, Editable = true };
            form.Controls.Add(name);
            form.Controls.Add(group);

            var page = new BasicPage { IdCase = 10, IdWorkitem = 20 };
            page.Controls.Add(form);
            return new ResponseInfo { Page = page };
        }

        [Fact]
        public void RenderEngine_WritesTheFormGroupsAndControlsAsXml()
        {
            Text name;
            XMLRenderContext context = new ContextFactory().GetXMLContext(new RequestInfo { IdCase = 10 }, SmallForm(out name));

            new RenderEngine(RenderingType.XML).Render(context);

            XElement root = XElement.Parse(context.GetBuffer());
            Assert.Equal("PrireNorResponse", root.Name.LocalName);
            XElement form = root.Element("Form");
            Assert.Equal("5", (string)form.Attribute("RenderId"));
            // No confirmation was asked of the form, so the attribute is left out entirely.
            Assert.Null(form.Attribute("ConfirmationRequired"));

            XElement text = form.Element("Text");
            // The padded " Name " comes out trimmed.
            Assert.Equal("Name", (string)text.Attribute("DisplayName"));
            Assert.Equal("Order.Customer.Name", (string)text.Attribute("XPath"));
            Assert.Equal("Ann", (string)text.Attribute("Value"));
            // Description was never set, and null values are not written as attributes.
            Assert.Null(text.Attribute("Description"));
            // Validations go out sorted by id; a field rendered on the form gets the parent path,
            // one that is not rendered stays as written.
            var validations = text.Element("ClientValidations").Elements("ClientValidation").ToList();
            Assert.Equal(new[] { "first", "second" }, validations.Select(v => (string)v.Attribute("Message")));
            Assert.Contains("Order.Customer.Name", validations[0].Element("Expression").Value);
            // Name is a rendered field and gets the parent path; Phone is not, so it is never
            // written as Order.Customer.Phone.
            Assert.DoesNotContain("Order.Customer.Phone", validations[1].Element("Expression").Value);

            XElement group = form.Element("Group");
            Assert.Equal("3", (string)group.Attribute("IdGroup"));
            // The check's value is written as "True" here, while XMLUtil.FormatToXML(true) gives
            // "true".
            Assert.Equal("True", (string)group.Element("Check").Attribute("Value"));

            // The context's xpath table holds every leaf control, nested groups included.
            Assert.Equal(new[] { "Order.Customer.Name", "Order.Customer.Vip" }, context.HtRenderXpaths.Keys.OrderBy(k => k));
        }

        [Fact]
        public void RenderEngine_ControlWithoutXmlRenderer_ThrowsNotRendereable()
        {
            var context = new XMLRenderContext();
            // A List shown as a combo box has no XML renderer.
            var list = new List { Xpath = "Order.State", RenderType = EComboType.ComboBox };

            var ex = Assert.Throws<NotRendereableException>(() => new RenderEngine(RenderingType.XML).Render(context, list));

            Assert.Equal("Cannot render this type of render XML", ex.Message);
            // codError carries the RenderException error number.
            Assert.Equal((int)BaseApplicationException.ENumberError.RenderException, ex.codError);
        }

        [Fact]
        public void RenderFactory_UnknownRenderType_Throws()
        {
            // 3 matches none of the render types; the message includes the raw number.
            var ex = Assert.Throws<ApplicationException>(() => RenderFactory.Instance.GetControlFactory((RenderingType)3));
            Assert.Equal("Invalid Render Type:3", ex.Message);
        }

        [Fact]
        public void Model_ActionOtherThanLoadTask_IsNotSupported()
        {
            // A Model built with no arguments throws from ProcessRequest.
            Assert.Throws<NotSupportedException>(() => new PrireNor.Render.View.Model().ProcessRequest());
        }

        /// <summary>
        /// A.Other is registered, yet neither the two-part path nor the one-part path rewrites
        /// Other. Compare the three-part Order.Customer.Name above, whose validation does gain the
        /// parent path.
        /// </summary>
        [Theory]
        [InlineData("A.b")]
        [InlineData("Name")]
        public void Validation_ShortOrTopLevelXpath_KeepsTheExpression(string xpath)
        {
            var text = new Text { Xpath = xpath };
            text.ClientValidations.Add(new ValidationExpression { Id = 1, Message = "m", Expression = "Other > 3" });
            var context = new XMLRenderContext();
            context.HtRenderXpaths.Add("A.Other", "A.Other");

            XMLControlFactory.Instance.GetControl(text).Render(context);

            Assert.Equal("Other > 3", XElement.Parse(context.GetBuffer()).Element("ClientValidations").Element("ClientValidation").Element("Expression").Value);
        }

        [Fact]
        public void XmlRenderContext_SkipsBlankValuesAndTrims()
        {
            var context = new XMLRenderContext();
            context.StartElement("E");
            context.WriteAttribute("Blank", "   ");
            context.WriteAttribute("Null", null);
            context.WriteAttribute("Kept", "  a b ");
            context.WriteSingleElement("Empty", " ");
            context.WriteSingleElement("Child", " x ");
            context.EndElement();

            // Null and whitespace-only values produce neither an attribute nor an element. Kept
            // values are trimmed at both ends, and their inner spaces stay.
            Assert.Equal("<E Kept=\"a b\"><Child>x</Child></E>", context.GetBuffer());
        }

        [Theory]
        [InlineData(null, EDataType.Int, "")]
        [InlineData(5, EDataType.Int, "5")]
        [InlineData("abc", EDataType.Text, "abc")]
        [InlineData(true, EDataType.Boolean, null)]
        public void FormatToXml_ByDataType(object value, EDataType type, string expected)
        {
            Assert.Equal(expected, XMLUtil.FormatToXML(value, type));
        }

        [Fact]
        public void FormatToXml_DatesAndBooleansAreCultureFree()
        {
            var date = new System.DateTime(2020, 1, 2, 3, 4, 5);
            // Dates are written through XmlConvert, so the result does not depend on the current
            // culture.
            Assert.Equal(System.Xml.XmlConvert.ToString(date), XMLUtil.FormatToXML(date, EDataType.DateTime));
            // Without a data type only the start is compared, because the text after the seconds
            // may differ from the typed form.
            Assert.StartsWith("2020-01-02T03:04:05", XMLUtil.FormatToXML(date));
            Assert.Equal("true", XMLUtil.FormatToXML(true));
            Assert.Equal("", XMLUtil.FormatToXML(null));
        }
    }
}
