/*
 * Groups static helpers: a null guard, color parsing, BinaryFormatter conversion of objects to and
 * from bytes, and conversion of loose XML elements and attributes to and from strings. The XML
 * helpers come in pairs, so an XmlElement array can be stored in a SerializationInfo as a string
 * array under AnyElementsTexts and rebuilt later; SerializeXmlElements and DeserializeXmlElements
 * must agree on that key. Turning texts back into nodes wraps them in a temporary root named after
 * a nested holder class and lets XmlSerializer collect them.
 */
using System;
using System.Drawing;
using System.Text;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using PrireNor.Commons;

namespace PrireNor.PM.BusinessEntities.Util
{
    public class CommonUtil : UtilCommon
    {
        public static T EnsureNotNull<T>(T value)
            where T : class
        {
            if (value == null) throw new ArgumentNullException();
            return value;
        }

        /// <summary>
        /// Convierte un color con formato RVB (n1,n2,n3) o un Entero Ej: 255,255,255 o 666666
        /// en un Color indicar false para forecolor y true para backgroud
        /// </summary>
        /// <param name="color"></param>
        /// <param name="bg"></param>
        /// <returns></returns>
        public static Color GetColor(string color, bool bg)
        {
            try
            {
                // Null gives White for a background and Black for a foreground, the same fallback
                // the catch returns for text that cannot be parsed.
                if (color == null)
                    if (bg) return Color.White; else return Color.Black;

                // Text without a comma is read as one integer and handed to Color.FromArgb(int),
                // which takes it as packed bits: alpha in the top byte, then red, green and blue.
                if (color.Contains(","))
                {
                    string[] nums = color.Split(',');
                    // Example: 255,0,128 gives red 255, green 0 and blue 128 at full alpha. Fewer
                    // than three parts, a non-number, or a part outside 0 to 255 throws into the
                    // catch, and parts after the third are ignored.
                    return Color.FromArgb(Convert.ToInt32(nums[0]), Convert.ToInt32(nums[1]), Convert.ToInt32(nums[2]));
                }
                else
                    return Color.FromArgb(Convert.ToInt32(color));
            }
            catch
            {
                if (bg) return Color.White; else return Color.Black;
            }
        }

        /// <summary>
        /// Serialize object with .NET BinaryFormatter
        /// </summary>
        /// <param name="data">The object we want to serialize</param>
        /// <returns></returns>
        public static byte[] SerializeData(object data)
        {
            byte[] serializedData;

            BinaryFormatter formatter = new BinaryFormatter();
            using (MemoryStream memoryStream = new MemoryStream())
            {
                formatter.Serialize(memoryStream, data);
                serializedData = memoryStream.GetBuffer();
            }

            return serializedData;
        }

        /// <summary>
        /// Deserialize an object serialized with .NET BinaryFormatter
        /// </summary>
        /// <param name="serializedData"></param>
        /// <returns></returns>
        public static object DeserializeData(byte[] serializedData)
        {
            object data = null;

            // Null input returns null without creating a formatter.
            if (serializedData != null)
            {
                using (MemoryStream memoryStream = new MemoryStream(serializedData))
                {
                    BinaryFormatter formatter = new BinaryFormatter();
                    data = formatter.Deserialize(memoryStream);
                }
            }

            return data;
        }

        public static XmlElement[] DeserializeXmlElements(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            // GetValue throws when there is no AnyElementsTexts entry, so this only reads data
            // written under that key.
            string[] anyElementsTexts = (string[])info.GetValue("AnyElementsTexts", typeof(string[]));

            XmlElement[] anyElements = XmlTextsToXmlElements(anyElementsTexts);
            return anyElements;
        }

        public static void SerializeXmlElements(XmlElement[] anyElements, SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            string[] anyTexts;
            anyTexts = XmlElementsToXmlTexts(anyElements);
            // Null or empty input is stored as an empty array, never null, because
            // XmlElementsToXmlTexts returns a new empty array in both cases.
            info.AddValue("AnyElementsTexts", anyTexts, typeof(string[]));
        }

        public static XmlElement[] XmlTextsToXmlElements(string[] elementsTexts)
        {
            if (elementsTexts == null || elementsTexts.Length == 0)
                return new XmlElement[0];
            // Example: the texts <a/> and <b x='1'/> are joined by a newline inside
            // <DummyAnyXmlElementRoot>...</DummyAnyXmlElementRoot>, and the any-element field
            // receives a and b in that order. A text that is not well-formed makes Deserialize
            // throw out of this method.
            StringBuilder sb = new StringBuilder();

            //Write root tag for the xml document built with node elements
            sb.AppendFormat("<{0}>", typeof(DummyAnyXmlElementRoot).Name);
            //Write each element for the xml element collection.
            sb.Append(String.Join("\n", elementsTexts));
            //Write final tag for xml root element.
            sb.AppendFormat("</{0}>", typeof(DummyAnyXmlElementRoot).Name);

            //Deserialize Xml element collection.
            XmlSerializer srAnyElements = new XmlSerializer(typeof(DummyAnyXmlElementRoot));
            StringReader reader = new StringReader(sb.ToString());
            DummyAnyXmlElementRoot dummyAnyElementsRoot = (DummyAnyXmlElementRoot)srAnyElements.Deserialize(reader);

            XmlElement[] anyElements = null;
            if (dummyAnyElementsRoot.Elements != null)
            {
                anyElements = dummyAnyElementsRoot.Elements;
                dummyAnyElementsRoot.Elements = null;
            }

            // Returns an empty array, never null, when the root held no elements.
            return anyElements ?? new XmlElement[0];
        }

        public static string[] XmlElementsToXmlTexts(XmlElement[] anyElements)
        {
            if (anyElements == null || anyElements.Length == 0)
                return new string[0];

            string[] anyTexts = new string[anyElements.Length];
            for (int i = 0; i < anyElements.Length; i++)
            {
                // OuterXml carries the element's tag, attributes and children, so each string can
                // be fed back to XmlTextsToXmlElements.
                anyTexts[i] = anyElements[i].OuterXml;
            }

            return anyTexts;
        }

        public static XmlAttribute[] XmlTextsToXmlAttributes(string[] attributesTexts)
        {
            if (attributesTexts == null || attributesTexts.Length == 0)
                return new XmlAttribute[0];
            // Example: the texts a='1' and b='2' become <DummyAnyXmlAttributeRoot a='1' b='2' />,
            // and the any-attribute field collects both. A repeated name, or a text that is not a
            // name='value' pair, makes the tag malformed and Deserialize throws.
            StringBuilder sb = new StringBuilder();

            //Write root tag for the xml document built with node elements
            sb.AppendFormat("<{0} ", typeof(DummyAnyXmlAttributeRoot).Name);
            //Write each element for the xml element collection.
            sb.Append(String.Join(" ", attributesTexts));
            //Write final tag for xml root element.
            sb.Append(" />");

            //Deserialize Xml element collection.
            XmlSerializer srAnyAttributes = new XmlSerializer(typeof(DummyAnyXmlAttributeRoot));
            StringReader reader = new StringReader(sb.ToString());
            DummyAnyXmlAttributeRoot dummyAnyAttributesRoot = (DummyAnyXmlAttributeRoot)srAnyAttributes.Deserialize(reader);

            XmlAttribute[] anyAttributes = null;
            if (dummyAnyAttributesRoot.Attributes != null)
            {
                anyAttributes = dummyAnyAttributesRoot.Attributes;
                dummyAnyAttributesRoot.Attributes = null;
            }

            return anyAttributes ?? new XmlAttribute[0];
        }

        public static string[] XmlAttributesToXmlTexts(XmlAttribute[] anyAttributes)
        {
            if (anyAttributes == null || anyAttributes.Length == 0)
                return new string[0];

            string[] anyTexts = new string[anyAttributes.Length];
            for (int i = 0; i < anyAttributes.Length; i++)
            {
                anyTexts[i] = anyAttributes[i].OuterXml;
            }

            return anyTexts;
        }

        /// <summary>
        /// XmlRoot without a name makes the root element take the class name, which is why the
        /// builders write typeof(...).Name as the tag.
        /// </summary>
        [XmlRoot]
        public class DummyAnyXmlElementRoot
        {
            [XmlAnyElement]
            public XmlElement[] Elements;
        }

        [XmlRoot]
        public class DummyAnyXmlAttributeRoot
        {
            [XmlAnyAttribute]
            public XmlAttribute[] Attributes;
        }
    }
}
