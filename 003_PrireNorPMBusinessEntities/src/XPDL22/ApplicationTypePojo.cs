using ApplicationTypePojoClass = PrireNor.PM.BusinessEntities.XPDL.ApplicationTypePojoClass;
using ApplicationTypePojoMethod = PrireNor.PM.BusinessEntities.XPDL.ApplicationTypePojoMethod;
namespace PrireNor.PM.BusinessEntities.XPDL22 {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Xml.Schema;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.wfmc.org/2009/XPDL2.2")]
    public partial class ApplicationTypePojo {
        
        /// <remarks/>
        public ApplicationTypePojoClass Class;
        
        /// <remarks/>
        public ApplicationTypePojoMethod Method;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
}
