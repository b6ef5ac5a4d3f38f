using System;
using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.ComponentModel;

namespace PrireNor.PM.BusinessEntities.BPMNDI { 
    /// <remarks/>
    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [SerializableAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace="http://www.omg.org/spec/DD/20100524/DI")]
    [XmlRootAttribute(Namespace = "http://www.omg.org/spec/DD/20100524/DI", IsNullable = false)]
    public partial class Label : Node {
        /// <remarks/>
        [XmlElementAttribute(Namespace="http://www.omg.org/spec/DD/20100524/DC")]
        public Bounds Bounds { get; set; }
    }
}
