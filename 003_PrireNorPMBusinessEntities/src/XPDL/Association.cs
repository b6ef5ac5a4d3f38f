/*
 * XML form of an XPDL association that links a source id to a target id, with its graphics, name,
 * direction and extended attributes.
 */
using System.Xml.Serialization;
using ExtendedAttribute = PrireNor.PM.BusinessEntities.XPDL22.ExtendedAttribute;

namespace PrireNor.PM.BusinessEntities.XPDL
{
    [XmlRoot(IsNullable = false)]
    public class Association
    {
        public Object Object;

        public ConnectorGraphicsInfos ConnectorGraphicsInfos;

        /// <summary>
        /// Collects child elements that no other field matches, so they are written back on save.
        /// </summary>
        [XmlAnyElement]
        public System.Xml.XmlElement[] Any;

        [XmlAttribute(DataType = "NMTOKEN")]
        public string Id;

        [XmlAttribute(DataType = "NMTOKEN")]
        public string Source;

        [XmlAttribute(DataType = "NMTOKEN")]
        public string Target;

        [XmlAttribute]
        public string Name;

        /// <summary>
        /// The serializer leaves the attribute out when the direction equals None.
        /// </summary>
        [XmlAttribute]
        [System.ComponentModel.DefaultValue(AssociationDirection.None)]
        public AssociationDirection AssociationDirection;

        [XmlAttribute]
        public string ActivitySetId;

        [XmlAnyAttribute]
        public System.Xml.XmlAttribute[] AnyAttr;

        [XmlArrayItem(IsNullable = false)]
        public ExtendedAttribute[] ExtendedAttributes;
    }
}
