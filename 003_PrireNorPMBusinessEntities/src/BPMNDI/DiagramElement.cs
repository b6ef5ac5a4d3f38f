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
    [XmlIncludeAttribute(typeof(LabeledEdge))]
    [XmlIncludeAttribute(typeof(BPMNEdge))]
    [XmlIncludeAttribute(typeof(Node))]
    [XmlIncludeAttribute(typeof(Plane))]
    [XmlIncludeAttribute(typeof(BPMNPlane))]
    [XmlIncludeAttribute(typeof(Label))]
    [XmlIncludeAttribute(typeof(BPMNLabel))]
    [XmlIncludeAttribute(typeof(Shape))]
    [XmlIncludeAttribute(typeof(LabeledShape))]
    [XmlIncludeAttribute(typeof(BPMNShape))]
    [XmlIncludeAttribute(typeof(Edge))]
    [XmlRootAttribute(Namespace = "http://www.omg.org/spec/DD/20100524/DI", IsNullable = false)]
    public abstract class DiagramElement {
        private DiagramElementExtension _extensionField;

        public DiagramElement() {
            _extensionField = new DiagramElementExtension();
            this.BpmnId = "DiagramElement_" + Guid.NewGuid().ToString();
        }
        /// <remarks/>
        [XmlElement(ElementName="extension")]
        public DiagramElementExtension Extension {
            get {
                return this._extensionField;
            }
            set {
                this._extensionField = value;
            }
        }
        
        /// <remarks/>
        [XmlAttribute(AttributeName="id", DataType="ID")]
        public string BpmnId { get; set; }
    }
}
