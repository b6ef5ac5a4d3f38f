/*
 * Maps the node and connector graphics containers and a connector's drawing details: coordinates,
 * formatting, visibility, page, colours, ports and label box.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.XPDL
{
    // XPDL 2.1 graphics containers, array-shaped as the 2.1 adapter builds and reads them. Like the other
    // classes of this namespace they carry no XML namespace (the 2.1 readers strip the XPDL 2.1 xmlns).

    [Serializable()]
    [XmlRoot(IsNullable = false)]
    public class NodeGraphicsInfos
    {
        /// <summary>
        /// Each NodeGraphicsInfo is its own element directly under the container, and a null array
        /// writes nothing.
        /// </summary>
        [XmlElement("NodeGraphicsInfo")]
        public NodeGraphicsInfo[] NodeGraphicsInfo;

        [XmlAnyElement()]
        public XmlElement[] Any;

        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr;
    }

    [Serializable()]
    [XmlRoot(IsNullable = false)]
    public class ConnectorGraphicsInfos
    {
        [XmlElement("ConnectorGraphicsInfo")]
        public ConnectorGraphicsInfo[] ConnectorGraphicsInfo;

        [XmlAnyElement()]
        public XmlElement[] Any;

        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr;
    }

    [Serializable()]
    [XmlRoot(IsNullable = false)]
    public class ConnectorGraphicsInfo
    {
        /// <summary>
        /// Coordinates repeat directly under the connector, one element per array entry, in array
        /// order.
        /// </summary>
        [XmlElement("Coordinates")]
        public Coordinates[] Coordinates;

        /// <summary>
        /// Serialized as a Formatting element of the XPDL 2.2 Font type.
        /// </summary>
        public XPDL22.Font Formatting;

        [XmlAnyElement()]
        public XmlElement[] Any;

        [XmlAttribute(DataType = "NMTOKEN")]
        public string ToolId;

        /// <summary>
        /// Initialized to true and given no DefaultValue, so it is always written, and a missing
        /// attribute leaves it true.
        /// </summary>
        [XmlAttribute()]
        public bool IsVisible = true;

        [XmlAttribute(DataType = "NMTOKEN")]
        public string Page;

        [XmlAttribute(DataType = "NMTOKEN")]
        public string PageId;

        [XmlAttribute()]
        public string Style;

        [XmlAttribute()]
        public string BorderColor;

        [XmlAttribute()]
        public string FillColor;

        [XmlAttribute()]
        public string FromPort;

        [XmlAttribute()]
        public string ToPort;

        /// <summary>
        /// The label position and size are kept as raw strings, so nothing here parses them as
        /// numbers on read.
        /// </summary>
        [XmlAttribute()]
        public string TextX;

        [XmlAttribute()]
        public string TextY;

        [XmlAttribute()]
        public string TextWidth;

        [XmlAttribute()]
        public string TextHeight;

        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr;
    }
}
