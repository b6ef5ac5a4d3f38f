/*
 * Compares two XML strings after loading and re-saving both through XmlDocument, so formatting
 * that loading discards does not count. The final comparison ignores case, so "<A/>" equals
 * "<a/>". Invalid XML makes LoadXml throw XmlException.
 */
using System.IO;
using System.Xml;

namespace Prirenor.MD.PersistenceServices.Catalog.Serialization
{
    internal static class XmlUtil
    {
        public static bool XmlAreEquals(string xml, string xmlResult)
        {
            var xmlDoc = new XmlDocument();
            var xmlResultDoc = new XmlDocument();

            xmlDoc.LoadXml(xml);
            using (StringWriter sw = new StringWriter())
            {
                xmlDoc.Save(sw);
                xml = sw.ToString();
            }

            xmlResultDoc.LoadXml(xmlResult);
            using (StringWriter sw = new StringWriter())
            {
                xmlResultDoc.Save(sw);
                xmlResult = sw.ToString();
            }

            return string.Compare(xml, xmlResult, true) == 0;
        }
    }
}
