/*
 * Converts schema objects to XML text and back with XmlSerializer. The two methods share no state,
 * so a string written by SerializeToXmlString reads back through DeserializeFromXmlString with the
 * same type argument.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace PrireNor.Saml2.Util
{
    /// <summary>
    /// XmlSerializer round trips of the schema classes. DTDs and external entities are refused.
    /// </summary>
    public static class Serialization
    {
        public static T DeserializeFromXmlString<T>(string xml)
        {
            // Input that carries a DOCTYPE fails with an XmlException before any deserializing
            // starts.
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            using (XmlReader reader = XmlReader.Create(new StringReader(xml), settings))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }

        public static string SerializeToXmlString<T>(T item)
        {
            StringBuilder xml = new StringBuilder();
            // The output begins at the root element, with no XML declaration in front of it.
            using (XmlWriter writer = XmlWriter.Create(xml, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                new XmlSerializer(typeof(T)).Serialize(writer, item);
            }
            return xml.ToString();
        }
    }
}
