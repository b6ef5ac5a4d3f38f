namespace PrireNor.PM.BusinessEntities.XPDL {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.Xml.Serialization.XmlRoot(IsNullable=false)]
    public partial class Modification {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttribute()]
        public string Date;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttribute()]
        public string UserName;
    }
}
