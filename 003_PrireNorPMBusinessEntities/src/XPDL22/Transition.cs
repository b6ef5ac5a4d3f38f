/*
 * Maps an XPDL 2.2 Transition to and from XML through XmlSerializer. Condition, description and
 * connector graphics are child elements, while Id, From, To, Name and Quantity are attributes.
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
    public class Transition
    {
        [XmlElement("Condition")]
        public Condition Condition;

        [XmlElement("Description")]
        public Description Description;

        [XmlElement("ConnectorGraphicsInfos")]
        public ConnectorGraphicsInfos ConnectorGraphicsInfos;

        [XmlAttribute("Id")]
        public string Id;

        [XmlAttribute("From")]
        public string From;

        [XmlAttribute("To")]
        public string To;

        [XmlAttribute("Name")]
        public string Name;

        /// <summary>
        /// DefaultValue(1) makes XmlSerializer leave the attribute out when Quantity is 1, and the
        /// initializer restores 1 when it is missing on read.
        /// </summary>
        [XmlAttribute("Quantity"), System.ComponentModel.DefaultValue(1)]
        public int Quantity = 1;

        /// <summary>
        /// Collects child elements no field matches, so they can be written back.
        /// </summary>
        [XmlAnyElement()]
        public XmlElement[] Any;

        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr;

        /// <summary>
        /// Written as an ExtendedAttributes wrapper element holding one ExtendedAttribute element
        /// per item.
        /// </summary>
        [XmlArray("ExtendedAttributes")]
        [XmlArrayItem("ExtendedAttribute", IsNullable = false)]
        public System.Collections.Generic.List<ExtendedAttribute> ExtendedAttributes;
    }
}
