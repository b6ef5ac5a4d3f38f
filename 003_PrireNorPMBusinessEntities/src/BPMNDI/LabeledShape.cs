#pragma warning disable 1591

namespace PrireNor.PM.BusinessEntities.BPMNDI {
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.omg.org/spec/DD/20100524/DI")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BPMNShape))]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.omg.org/spec/DD/20100524/DI", IsNullable=false)]
    public abstract class LabeledShape : Shape {
    }
}

#pragma warning restore 1591
