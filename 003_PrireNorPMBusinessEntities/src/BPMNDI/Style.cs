using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BPMNDI
{
    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [SerializableAttribute]
    [DesignerCategoryAttribute("code")]
    [XmlIncludeAttribute(typeof(BPMNLabelStyle))]
    [XmlTypeAttribute(Namespace = "http://www.omg.org/spec/DD/20100524/DI")]
    [XmlRootAttribute(Namespace = "http://www.omg.org/spec/DD/20100524/DI", IsNullable = false)]
    public abstract class Style
    {

        public Style()
        {
            this.BpmnId = "Style_" + Guid.NewGuid().ToString();
        }

        [XmlAttributeAttribute(AttributeName = "id", DataType = "ID")]
        public string BpmnId { get; set; }
    }

}
