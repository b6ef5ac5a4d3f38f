/*
 * Maps an XPDL 2.2 Participant: its type, description and external reference are child elements,
 * Id and Name are attributes, and unmapped content is kept in Any and AnyAttr.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using ParticipantType = PrireNor.PM.BusinessEntities.XPDL.ParticipantType;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    /// <summary>
    /// A participant (performer) of an XPDL 2.2 package.
    /// </summary>
    [System.Serializable()]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRoot(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    public class Participant
    {
        public ParticipantType ParticipantType;

        public Description Description;

        public ExternalReference ExternalReference;

        /// <summary>
        /// Without an XmlArray attribute the wrapper element takes the field name,
        /// ExtendedAttributes, around one ExtendedAttribute element per item; starting as an empty
        /// list, it is never null on a new participant.
        /// </summary>
        [XmlArrayItem("ExtendedAttribute", IsNullable = false)]
        public List<ExtendedAttribute> ExtendedAttributes = new List<ExtendedAttribute>();

        [XmlAnyElement]
        public XmlElement[] Any;

        [XmlAttribute(DataType = "NMTOKEN")]
        public string Id;

        [XmlAttribute]
        public string Name;

        [XmlAnyAttribute]
        public XmlAttribute[] AnyAttr;
    }
}
