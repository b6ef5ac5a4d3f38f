namespace PrireNor.PM.BusinessEntities.XPDL {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.Xml.Serialization.XmlRoot(IsNullable=false)]
    public partial class TypeDeclarations {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TypeDeclaration")]
        public TypeDeclaration[] TypeDeclaration;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
    
}
