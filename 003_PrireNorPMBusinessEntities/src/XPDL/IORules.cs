using ExpressionType = PrireNor.PM.BusinessEntities.XPDL22.ExpressionType;
namespace PrireNor.PM.BusinessEntities.XPDL {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.Xml.Serialization.XmlRoot(IsNullable=false)]
    public partial class IORules {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Expression")]
        public ExpressionType[] Expression;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
}
