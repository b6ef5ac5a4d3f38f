/*
 * Wraps BPMN 2.0 text that may mix plain text and markup: Any keeps the raw nodes for the XML
 * round trip, while Content reads and writes them as one string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [Serializable()]
    [XmlType(TypeName = "tText", Namespace = Namespaces.BPMN20)]
    public class Text
    {
        [XmlText]
        [XmlAnyElement]
        public XmlNode[] Any { get; set; }

        /// <summary>
        /// The text content
        /// </summary>
        [XmlIgnore]
        public string Content
        {
            get
            {
                // With no nodes the result is null, but an empty array gives an empty string.
                if (Any == null)
                    return null;
                string content = string.Empty;
                foreach (XmlNode node in Any)
                    content += node is XmlCharacterData ? node.Value : node.OuterXml;
                return content;
            }
            set
            {
                Any = value == null ? null : new XmlNode[] { new XmlDocument().CreateTextNode(value) };
            }
        }

        public Text Clone()
        {
            // MemberwiseClone shares the Any array with the copy, and assigning Content on either
            // one replaces only that instance's array.
            return (Text)this.MemberwiseClone();
        }
    }
}
