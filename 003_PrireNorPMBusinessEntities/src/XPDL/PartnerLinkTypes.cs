using System.Xml;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.XPDL
{
    /// <remarks/>
    [XmlRoot(IsNullable = false)]
    public class PartnerLinkTypes
    {
        /// <remarks/>
        [XmlElement("PartnerLinkType")]
        public PartnerLinkType[] PartnerLinkType;

        /// <remarks/>
        [XmlAnyElement]
        public XmlElement[] Any;

        /// <remarks/>
        [XmlAnyAttribute]
        public XmlAttribute[] AnyAttr;
    }
}
