/*
 * Renders one Text control whose label and value are both centred, taking it from the XML control
 * factory straight into a fresh context with no engine. The buffer therefore holds only that Text
 * element, and its LabelAlign and ValueAlign must both read "center".
 */
using System.Xml.Linq;
using Prirenor.BusinessEntities.Forms;
using PrireNor.Render.Controls;
using PrireNor.Render.View.Xml;
using Xunit;

namespace PrireNor.Render.View.Tests
{
    public class XmlControlAlignmentTests
    {
        // XMLControl: a centred label and value are written as centred.
        [Fact]
        public void CentredLabelAndValue_AreRenderedCentred()
        {
            var context = new XMLRenderContext();

            XMLControlFactory.Instance.GetControl(new Text { Xpath = "Order.Name", LabelAlign = DisplayAlign.Center, ValueAlign = DisplayAlign.Center }).Render(context);

            XElement text = XElement.Parse(context.GetBuffer());
            Assert.Equal("center", (string)text.Attribute("LabelAlign"));
            Assert.Equal("center", (string)text.Attribute("ValueAlign"));
        }
    }
}
