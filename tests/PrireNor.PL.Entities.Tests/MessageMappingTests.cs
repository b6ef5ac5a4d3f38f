using System.Collections.Generic;
using System.Xml;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.Commons;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XMLMapping;
using Xunit;

namespace PrireNor.PL.Entities.Tests
{
    public class MessageMappingTests
    {
        // Message mapping job: a constant "R&D" mapped into a message field is saved as a mapping
        // document that XmlDocument reads back, and saving does not rewrite the mapping object.
        [Fact]
        public void MessageMapping_LiteralWithAmpersand_IsSavedAsReadableXml()
        {
            var functions = new List<Functions> { new Functions(7, "Concat") };
            var mappings = new List<Mapping>
            {
                new Mapping(new MapFunctionField("1RI", "\"R&D\"", 7), new MapMessageField("out", "Dept", "Order")),
            };
            var vo = new MessageXMLMappingVO(false, false, mappings, "<Layout />", null, null, functions);

            string xml = new XMLMappingParser().GenerateXML(vo);

            var doc = new XmlDocument();
            doc.LoadXml(xml);
            XmlNode map = doc.SelectSingleNode("//Map");
            Assert.Equal("1RI:\"R&D\"", map.Attributes["fromField"].Value);
            Assert.Equal("7", map.Attributes["fromId"].Value);
            Assert.Equal("out:Order.Dept", map.Attributes["toField"].Value);
            Assert.Equal("\"R&D\"", ((MapFunctionField)vo.Mappings[0].FromField).OutFunction);
        }
    }
}
