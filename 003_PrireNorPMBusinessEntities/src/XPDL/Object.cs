namespace PrireNor.PM.BusinessEntities.XPDL {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.Xml.Serialization.XmlRoot(IsNullable=false)]
    public partial class Object {
        
        /// <remarks/>
        public Categories Categories;
        
        /// <remarks/>
        public Documentation Documentation;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttribute(DataType="NMTOKEN")]
        public string Id;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttribute()]
        public string Name;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
}
