/*
 * Maps the sequence flows of a process, the Transition elements inside a Transitions element, for
 * XmlSerializer. Each Transition names its source and target node Ids and can carry a condition,
 * description, connector graphics and extended attributes.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using ExtendedAttribute = PrireNor.PM.BusinessEntities.XPDL22.ExtendedAttribute;

namespace PrireNor.PM.BusinessEntities.XPDL
{
    // XPDL 2.1 sequence flows (array-shaped; no XML namespace, like the rest of this namespace).

    [Serializable()]
    [XmlRoot(IsNullable = false)]
    public class Transitions
    {
        /// <summary>
        /// Each array item becomes its own Transition element with no extra wrapper, and a null
        /// array writes none.
        /// </summary>
        [XmlElement("Transition")]
        public Transition[] Transition;

        [XmlAnyElement()]
        public XmlElement[] Any;

        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr;
    }

    [Serializable()]
    [XmlRoot(IsNullable = false)]
    public class Transition
    {
        public Condition Condition;

        public Description Description;

        public ConnectorGraphicsInfos ConnectorGraphicsInfos;

        [XmlArray(IsNullable = false)]
        [XmlArrayItem("ExtendedAttribute", IsNullable = false)]
        public ExtendedAttribute[] ExtendedAttributes;

        [XmlAnyElement()]
        public XmlElement[] Any;

        [XmlAttribute(DataType = "NMTOKEN")]
        public string Id;

        [XmlAttribute(DataType = "NMTOKEN")]
        public string From;

        [XmlAttribute(DataType = "NMTOKEN")]
        public string To;

        [XmlAttribute()]
        public string Name;

        /// <summary>
        /// A Quantity of 1 matches the DefaultValue and is left out on write, and the initializer
        /// gives an absent attribute the value 1 on read. A Quantity of 2 is written as
        /// Quantity="2".
        /// </summary>
        [XmlAttribute()]
        [System.ComponentModel.DefaultValue(1)]
        public int Quantity = 1;

        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr;
    }
}
