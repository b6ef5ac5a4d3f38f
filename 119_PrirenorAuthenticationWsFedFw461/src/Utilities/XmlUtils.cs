/*
 * Holds shared XML helpers for the metadata reader and the token validator. Load parses text into
 * a document, and Child and FirstChildElement walk one level of children, skipping text and
 * whitespace nodes.
 */
using System.IO;
using System.Xml;

namespace Prirenor.Authentication.WsFed.Fw461.Utilities
{
    internal static class XmlUtils
    {
        /// <summary>
        /// Loads XML keeping whitespace (a signed token must be read exactly as it was signed),
        /// without DTDs or external resolution.
        /// </summary>
        public static XmlDocument Load(string xml)
        {
            var document = new XmlDocument { PreserveWhitespace = true, XmlResolver = null };
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            using (var reader = XmlReader.Create(new StringReader(xml), settings))
            {
                document.Load(reader);
            }
            return document;
        }

        /// <summary>
        /// Returns the first direct child with the given local name. A null namespaceUri matches
        /// any namespace, and a null parent returns null, so lookups can chain as Child(Child(a,
        /// "x", ns), "y", ns).
        /// </summary>
        public static XmlElement Child(XmlElement parent, string localName, string namespaceUri)
        {
            if (parent == null)
            {
                return null;
            }
            foreach (XmlNode node in parent.ChildNodes)
            {
                if (node is XmlElement element && element.LocalName == localName && (namespaceUri == null || element.NamespaceURI == namespaceUri))
                {
                    return element;
                }
            }
            return null;
        }

        /// <summary>
        /// The parent must not be null; the method returns null when the parent has no element
        /// children.
        /// </summary>
        public static XmlElement FirstChildElement(XmlElement parent)
        {
            foreach (XmlNode node in parent.ChildNodes)
            {
                if (node is XmlElement element)
                {
                    return element;
                }
            }
            return null;
        }
    }
}
