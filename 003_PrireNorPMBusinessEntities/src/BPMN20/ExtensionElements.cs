/*
 * Holds the raw XML of an extensionElements block. XmlAnyElement keeps every child element as an
 * XmlElement, so extensions with no typed mapping are read and written back unchanged.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [Serializable()]
    [XmlType(TypeName = "tExtensionElements", Namespace = Namespaces.BPMN20)]
    [XmlRoot("extensionElements", Namespace = Namespaces.BPMN20, IsNullable = false)]
    public class ExtensionElements
    {
        [XmlAnyElement()]
        public XmlElement[] AnyElements { get; set; }
    }
}
