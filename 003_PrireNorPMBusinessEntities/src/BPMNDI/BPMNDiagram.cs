using System.Xml.Serialization;
using System.Collections.Generic;

namespace PrireNor.PM.BusinessEntities.BPMNDI
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://www.omg.org/spec/BPMN/20100524/DI", IsNullable = false)]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.omg.org/spec/BPMN/20100524/DI")]
    public partial class BPMNDiagram : Diagram
    {
        private BPMNPlane _bpmnPlaneField;
        private List<BPMNLabelStyle> _bpmnLabelStyleField;

        /// <summary>
        /// Initializes a new instance of the <see cref="BPMNDiagram"/> class.
        /// </summary>
        public BPMNDiagram()
        {
            _bpmnLabelStyleField = new List<BPMNLabelStyle>();
            _bpmnPlaneField = new BPMNPlane();
        }

        /// <summary>
        /// Gets or sets the BPMN plane.
        /// </summary>
        /// <value>The BPMN plane.</value>
        public BPMNPlane BPMNPlane
        {
            get { return _bpmnPlaneField; }
            set { _bpmnPlaneField = value; }
        }

        /// <summary>
        /// Gets or sets the BPMN label style.
        /// </summary>
        /// <value>The BPMN label style.</value>
        [XmlElement("BPMNLabelStyle")]
        public List<BPMNLabelStyle> BPMNLabelStyle
        {
            get { return _bpmnLabelStyleField; }
            set { _bpmnLabelStyleField = value; }
        }
    }
}
