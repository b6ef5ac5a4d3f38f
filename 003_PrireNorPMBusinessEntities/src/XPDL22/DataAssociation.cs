/*
 * Maps an association that links a data item to an activity through the From and To Ids. It can
 * carry a transformation expression, assignments, connector graphics, a description and extended
 * attributes, while unmapped XML is kept in Any and AnyAttr.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [Serializable()]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRoot(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    public class DataAssociation
    {
        [XmlElement("Transformation")]
        public ExpressionType Transformation;

        [XmlElement("Assignments")]
        public Assignments Assignments;

        [XmlElement("Object")]
        public Object Object;

        [XmlElement("ConnectorGraphicsInfos")]
        public ConnectorGraphicsInfos ConnectorGraphicsInfos;

        [XmlAttribute("Id")]
        public string Id;

        /// <summary>
        /// From and To are plain strings with no NMTOKEN type check, unlike the Transition Ids.
        /// </summary>
        [XmlAttribute("From")]
        public string From;

        [XmlAttribute("To")]
        public string To;

        [XmlAttribute("Name")]
        public string Name;

        [XmlAnyElement()]
        public XmlElement[] Any;

        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr;

        [XmlElement("Description")]
        public Description Description;

        /// <summary>
        /// The list is wrapped in one ExtendedAttributes element and is left out entirely when it
        /// is null; items that are null are not written.
        /// </summary>
        [XmlArray("ExtendedAttributes")]
        [XmlArrayItem("ExtendedAttribute", IsNullable = false)]
        public List<ExtendedAttribute> ExtendedAttributes;
    }
}
