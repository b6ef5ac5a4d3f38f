using System;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BPMNDI
{
    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "4.0.30319.1")]
    [System.ComponentModel.DesignerCategory("code")]
    [XmlType(Namespace = "http://www.omg.org/spec/BPMN/20100524/DI")]
    [XmlRoot(Namespace = "http://www.omg.org/spec/BPMN/20100524/DI", IsNullable = false)]
    public class BPMNEdge : LabeledEdge
    {
        public BPMNLabel BPMNLabel { get; set; }

        [XmlAttribute(AttributeName = "bpmnElement")]
        public System.Xml.XmlQualifiedName BPMNElement { get; set; }

        [XmlAttribute(AttributeName = "sourceElement")]
        public System.Xml.XmlQualifiedName SourceElement { get; set; }

        [XmlAttribute(AttributeName = "targetElement")]
        public System.Xml.XmlQualifiedName TargetElement { get; set; }

        [XmlAttribute(AttributeName = "messageVisibleKind")]
        public MessageVisibleKind MessageVisibleKind { get; set; }

        [XmlIgnore]
        public bool MessageVisibleKindSpecified { get; set; }
    }
}
