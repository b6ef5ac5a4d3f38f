using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.XPDL
{
    /// <remarks/>
    public class ApplicationTypeForm
    {
        /// <remarks/>
        public ApplicationTypeFormFormLayout FormLayout;

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
    
    /// <remarks/>
    public class ApplicationTypeFormFormLayout
    {

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
}
