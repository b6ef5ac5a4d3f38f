/*
 * Maps one XPDL 2.2 Association element for XmlSerializer: the untagged fields become child
 * elements in declaration order, the fields marked XmlAttribute become attributes, and Any and
 * AnyAttr catch whatever child elements and attributes match no field, so vendor content survives
 * a read followed by a write.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using AssociationDirection = PrireNor.PM.BusinessEntities.XPDL.AssociationDirection;
using Object = PrireNor.PM.BusinessEntities.XPDL.Object;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    /// <summary>
    /// An XPDL 2.2 association between an artifact and a flow object. Id, Source and Target must
    /// be NMTOKEN values; AssociationDirection is left out when it equals None.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRoot(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    public class Association
    {
        public Object Object;

        public ConnectorGraphicsInfos ConnectorGraphicsInfos;

        /// <summary>
        /// Written as an ExtendedAttributes wrapper element with one ExtendedAttribute child per
        /// item; the list exists from construction, so callers can add to it without a null check.
        /// </summary>
        [XmlArrayItem("ExtendedAttribute", IsNullable = false)]
        public List<ExtendedAttribute> ExtendedAttributes = new List<ExtendedAttribute>();

        [XmlAnyElement]
        public XmlElement[] Any;

        [XmlAttribute(DataType = "NMTOKEN")]
        public string Id;

        [XmlAttribute(DataType = "NMTOKEN")]
        public string Source;

        [XmlAttribute(DataType = "NMTOKEN")]
        public string Target;

        [XmlAttribute]
        public string Name;

        [XmlAttribute]
        [DefaultValue(AssociationDirection.None)]
        public AssociationDirection AssociationDirection;

        [XmlAttribute]
        public string ActivitySetId;

        [XmlAnyAttribute]
        public XmlAttribute[] AnyAttr;
    }
}
