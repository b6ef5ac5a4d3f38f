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
    [XmlIncludeAttribute(typeof(BPMNShape))]
    [XmlRootAttribute(Namespace = "http://www.omg.org/spec/DD/20100524/DI", IsNullable = false)]
    [XmlIncludeAttribute(typeof(LabeledShape))]
    public abstract class Shape : Node {
        private Bounds _boundsField;

        /// <remarks/>
        [XmlElement(Namespace="http://www.omg.org/spec/DD/20100524/DC")]
        public Bounds Bounds {
            get {
                return this._boundsField;
            }
            set {
                this._boundsField = value;
            }
        }
    }
}
