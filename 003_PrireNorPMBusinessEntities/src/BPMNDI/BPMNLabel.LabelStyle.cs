using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;


namespace PrireNor.PM.BusinessEntities.BPMNDI
{
    /// <remarks/>
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DesignerCategory("code")]
    [XmlType(Namespace = Namespaces.BPMNDI)]
    [XmlRoot(Namespace = Namespaces.BPMNDI, IsNullable = false)]
    [Serializable]
    public class BPMNLabel : Label
    {
        /// <remarks/>
        [XmlAttribute(AttributeName = "labelStyle")]
        public XmlQualifiedName LabelStyle { get; set; }

        [XmlIgnore()]
        public BPMNLabelStyle BPMNLabelStyle { get; set; }
    }
}
