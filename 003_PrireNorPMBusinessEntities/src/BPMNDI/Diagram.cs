using System;
using System.Xml.Serialization;
using System.ComponentModel;
using PrireNor.PM.BusinessEntities.XPDL22;

namespace PrireNor.PM.BusinessEntities.BPMNDI
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.omg.org/spec/DD/20100524/DI")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://www.omg.org/spec/DD/20100524/DI", IsNullable = false)]
    [System.Xml.Serialization.XmlInclude(typeof(BPMNDiagram))]
    public abstract partial class Diagram
    {
        protected Diagram()
            : base()
        {
            this.BpmnId = "Diagram_" + System.Guid.NewGuid().ToString();
        }

        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "name")]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "documentation")]
        public string Documentation { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "resolution")]
        public double Resolution { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ResolutionSpecified { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "ID", AttributeName = "id")]
		public string BpmnId  { get; set; }
    }
}
