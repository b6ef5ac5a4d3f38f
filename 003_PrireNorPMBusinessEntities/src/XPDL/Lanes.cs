/*
 * Maps the lanes of a pool and the participant and performer lists, each a flat array of items.
 * Each lane holds graphics, performers, documentation, nested lanes and extended attributes.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using ExtendedAttribute = PrireNor.PM.BusinessEntities.XPDL22.ExtendedAttribute;
using LaneNestedLane = PrireNor.PM.BusinessEntities.XPDL22.LaneNestedLane;
using LaneOrientation = PrireNor.PM.BusinessEntities.XPDL22.LaneOrientation;

namespace PrireNor.PM.BusinessEntities.XPDL
{
    // XPDL 2.1 lanes of a pool (array-shaped; no XML namespace, like the rest of this namespace).

    [Serializable()]
    [XmlRoot(IsNullable = false)]
    public class Lanes
    {
        [XmlElement("Lane")]
        public Lane[] Lane;

        [XmlAnyElement()]
        public XmlElement[] Any;

        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr;
    }

    [Serializable()]
    [XmlRoot(IsNullable = false)]
    public class Lane
    {
        public Object Object;

        /// <summary>
        /// Nested lanes use the XPDL 2.2 LaneNestedLane type and repeat directly under the lane,
        /// without a wrapper.
        /// </summary>
        [XmlElement("NestedLane")]
        public LaneNestedLane[] NestedLane;

        public NodeGraphicsInfos NodeGraphicsInfos;

        public Performers Performers;

        public Documentation Documentation;

        /// <summary>
        /// Written under one ExtendedAttributes wrapper, and a null array writes no wrapper at all.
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

        /// <summary>
        /// ParentLane and ParentPool hold id tokens as plain strings, and nothing here checks that
        /// they match an existing lane or pool.
        /// </summary>
        [XmlAttribute(DataType = "NMTOKEN")]
        public string ParentLane;

        [XmlAttribute(DataType = "NMTOKEN")]
        public string ParentPool;

        [XmlAttribute()]
        public LaneOrientation Orientation;

        /// <summary>
        /// Orientation is written only while this is true, and reading the attribute sets it to
        /// true.
        /// </summary>
        [XmlIgnore()]
        public bool OrientationSpecified;

        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr;
    }

    [Serializable()]
    [XmlRoot(IsNullable = false)]
    public class Performers
    {
        /// <summary>
        /// Performer items use the XPDL 2.2 type, named by its qualified name, and repeat with no
        /// wrapper.
        /// </summary>
        [XmlElement("Performer")]
        public XPDL22.Performer[] Performer;

        [XmlAnyElement()]
        public XmlElement[] Any;

        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr;
    }

    [Serializable()]
    [XmlRoot(IsNullable = false)]
    public class Participants
    {
        [XmlElement("Participant")]
        public Participant[] Participant;

        [XmlAnyElement()]
        public XmlElement[] Any;

        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr;
    }
}
