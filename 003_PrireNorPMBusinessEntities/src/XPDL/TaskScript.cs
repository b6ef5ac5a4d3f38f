using ExpressionType = PrireNor.PM.BusinessEntities.XPDL22.ExpressionType;
namespace PrireNor.PM.BusinessEntities.XPDL {
    
    using System.Xml.Serialization;

    /// <remarks/>
    [System.Xml.Serialization.XmlRootAttribute(IsNullable=false)]
    public class TaskScript {
        /// <remarks/>
        public ExpressionType Script;

        /// <remarks/>
        [XmlAnyElement()]
        public System.Xml.XmlElement[] Any;

        /// <remarks/>
        [XmlAnyAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
}
