using System.Xml;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.XPDL
{
    /// <remarks/>
    public class PartnerLinkTypeRole
    {
        /// <remarks/>
        [XmlAnyElement]
        public XmlElement[] Any;

        /// <remarks/>
        [XmlAttribute]
        public string portType;

        /// <remarks/>
        [XmlAttribute]
        public string Name;

        /// <remarks/>
        [XmlAnyAttribute]
        public XmlAttribute[] AnyAttr;
    }
}
