#pragma warning disable 1591

namespace PrireNor.PM.BusinessEntities.XPDL {
    
    /// <remarks/>
    [System.Xml.Serialization.XmlRootAttribute(IsNullable=false)]
    public class Pools {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Pool")]
        public Pool[] Pool;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
}

#pragma warning restore 1591
