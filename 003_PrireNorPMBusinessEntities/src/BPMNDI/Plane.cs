using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.ComponentModel;

namespace PrireNor.PM.BusinessEntities.BPMNDI { 
    /// <remarks/>
    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [SerializableAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace="http://www.omg.org/spec/DD/20100524/DI")]
    [XmlIncludeAttribute(typeof(BPMNPlane))]
    [XmlRootAttribute(Namespace = "http://www.omg.org/spec/DD/20100524/DI", IsNullable = false)]
    public abstract class Plane : Node {
        private List<DiagramElement> _diagramElementField;

        /// <remarks/>
        [XmlElement("DiagramElement")]
        [XmlElement("BPMNShape", typeof(BPMNShape), Namespace = "http://www.omg.org/spec/BPMN/20100524/DI")]
        [XmlElement("BPMNEdge", typeof(BPMNEdge), Namespace = "http://www.omg.org/spec/BPMN/20100524/DI")]
        public List<DiagramElement> DiagramElement {
            get {
                return this._diagramElementField;
            }
            set {
                this._diagramElementField = value;
            }
        }
    }
}
