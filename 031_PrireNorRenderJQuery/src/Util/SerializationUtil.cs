using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using PrireNor.Render.JQuery.Trace;

namespace PrireNor.Render.JQuery.Util
{
    /// <summary>
    /// Exposes serialization utility methods for encapsulating all serialization tasks needed into the render.
    /// </summary>
    public class SerializationUtil
    {
        private static RenderTrace _log = new RenderTrace(typeof(SerializationUtil));

        /// <summary>
        /// Gets a byte array from a string
        /// </summary>
        /// <param name="pXmlString"></param>
        /// <remarks>
        /// <para>This method gets the UTF-8 byte array from the Xml string</para>
        /// </remarks>
        /// <returns></returns>
        public static byte[] StringToUTF8ByteArray(String pXmlString)
        {
            _log.LogParameters("StringToUTF8ByteArray", pXmlString);
            return new UTF8Encoding().GetBytes(pXmlString);
        }

        /// <summary>
        /// This method converts an xml string into a C# object of the given type
        /// </summary>
        /// <param name="type">Destination object type</param>
        /// <param name="xml">Xml info</param>
        /// <returns>C# object with xml info data</returns>
        public static Object DeserializeXML(Type type, string xml)
        {
            _log.LogParameters("DeserializeXML", type, xml);
            Object returnValue = null;
            try
            {
                // This is the method to deserialize an string xml.
                XmlSerializer xmlSerializer = new XmlSerializer(type);
                // The string is encoded to UTF-8 bytes before reading, so the reader decodes it as
                // UTF-8.
                MemoryStream memoryStream = new MemoryStream(SerializationUtil.StringToUTF8ByteArray(xml));

                XmlReaderSettings settings = new XmlReaderSettings();
                // DTDs are skipped and no resolver is set, so external entities in the XML are
                // never fetched or expanded.
                settings.DtdProcessing = DtdProcessing.Ignore;
                settings.XmlResolver = null;
                XmlReader reader = XmlReader.Create(memoryStream, settings);

                // Sets object value
                returnValue = xmlSerializer.Deserialize(reader);
            }
            catch (Exception e)
            {
                // Any parse or type failure is rethrown as BaseException carrying the type name,
                // message and full XML; the inner exception itself is not kept.
                throw new PrireNor.Render.JQuery.ExceptionManagement.BaseException("Unable to convert xml information into the given type: " + type.Name + ". Unable to parse render XML: Exception:" + e.Message + " XML:" + xml);
            }
            _log.LogReturnValue("DeserializeXML", returnValue);
            return returnValue;
        }
    }
}
