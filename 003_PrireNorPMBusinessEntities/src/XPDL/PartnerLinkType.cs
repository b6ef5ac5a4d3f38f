using System.Xml;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.XPDL
{
    /// <remarks/>
    [XmlRoot(IsNullable = false)]
    public class PartnerLinkType
    {
        /// <remarks/>
        [XmlElement("Role")]
        public PartnerLinkTypeRole[] Role;

        /// <remarks/>
        [XmlAnyElement]
        public XmlElement[] Any;

        /// <remarks/>
        [XmlAttribute(DataType = "NMTOKEN")]
        public string Id;

        /// <remarks/>
        [XmlAttribute]
        public string name;

        /// <remarks/>
        [XmlAnyAttribute]
        public XmlAttribute[] AnyAttr;
    }
}
