/*
 * Maps XPDL 2.1 Artifacts and MessageFlows with their items. The XPDL 2.2 types named by the
 * aliases and by qualified names supply the groups, data objects, extended attributes and marker
 * visibility.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using ExtendedAttribute = PrireNor.PM.BusinessEntities.XPDL22.ExtendedAttribute;
using MessageFlowMarkerVisible = PrireNor.PM.BusinessEntities.XPDL22.MessageFlowMarkerVisible;

namespace PrireNor.PM.BusinessEntities.XPDL
{
    // XPDL 2.1 artifacts and message flows of a package (array-shaped; no XML namespace, like the rest of this namespace).

    [Serializable()]
    [XmlRoot(IsNullable = false)]
    public class Artifacts
    {
        /// <summary>
        /// Written as repeated Artifact elements with no wrapper element, and a null array writes
        /// none.
        /// </summary>
        [XmlElement("Artifact")]
        public Artifact[] Artifact;

        /// <summary>
        /// Unknown child elements and attributes land in Any and AnyAttr on read and are written
        /// back, so data this class does not model survives a round trip.
        /// </summary>
        [XmlAnyElement()]
        public XmlElement[] Any;

        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr;
    }

    [Serializable()]
    [XmlRoot(IsNullable = false)]
    public class Artifact
    {
        public Object Object;

        public XPDL22.Group Group;

        public XPDL22.DataObject DataObject;

        public NodeGraphicsInfos NodeGraphicsInfos;

        public Documentation Documentation;

        [XmlAnyElement()]
        public XmlElement[] Any;

        [XmlAttribute(DataType = "NMTOKEN")]
        public string Id;

        [XmlAttribute()]
        public string Name;

        /// <summary>
        /// Has no Specified flag and no DefaultValue, so it is always written, as the enum's zero
        /// value if never set.
        /// </summary>
        [XmlAttribute()]
        public ArtifactType ArtifactType;

        [XmlAttribute()]
        public string TextAnnotation;

        [XmlAttribute()]
        public string ActivitySetId;

        [XmlAttribute()]
        public string GroupName;

        [XmlAttribute()]
        public string CustomArtifactTypeId;

        [XmlAttribute()]
        public PrireNorArtifactType PrireNorArtifactType;

        /// <summary>
        /// The serializer writes the attribute above only while this is true, and it sets this to
        /// true when that attribute was read.
        /// </summary>
        [XmlIgnore()]
        public bool PrireNorArtifactTypeSpecified;

        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr;
    }

    [Serializable()]
    [XmlRoot(IsNullable = false)]
    public class MessageFlows
    {
        [XmlElement("MessageFlow")]
        public MessageFlow[] MessageFlow;

        [XmlAnyElement()]
        public XmlElement[] Any;

        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr;
    }

    [Serializable()]
    [XmlRoot(IsNullable = false)]
    public class MessageFlow
    {
        public MessageType Message;

        public Object Object;

        public ConnectorGraphicsInfos ConnectorGraphicsInfos;

        /// <summary>
        /// Written inside an ExtendedAttributes wrapper with one ExtendedAttribute element per
        /// item, and a null array leaves out the wrapper entirely.
        /// </summary>
        [XmlArray(IsNullable = false)]
        [XmlArrayItem("ExtendedAttribute", IsNullable = false)]
        public ExtendedAttribute[] ExtendedAttributes;

        [XmlAnyElement()]
        public XmlElement[] Any;

        [XmlAttribute(DataType = "NMTOKEN")]
        public string Id;

        [XmlAttribute()]
        public string Name;

        [XmlAttribute(DataType = "NMTOKEN")]
        public string Source;

        [XmlAttribute(DataType = "NMTOKEN")]
        public string Target;

        [XmlAttribute()]
        public MessageFlowMarkerVisible MarkerVisible;

        /// <summary>
        /// The same pattern applies: MarkerVisible is written only while this flag is true.
        /// </summary>
        [XmlIgnore()]
        public bool MarkerVisibleSpecified;

        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr;
    }
}
