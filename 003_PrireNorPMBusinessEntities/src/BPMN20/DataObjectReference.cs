using System;
using System.Xml;
using PrireNor.PM.BusinessEntities.Common;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [Serializable()]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "4.0.30319.1")]
    [System.Xml.Serialization.XmlType(TypeName = "tDataObjectReference", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [System.Xml.Serialization.XmlRoot("dataObjectReference", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    public class DataObjectReference : FlowElement, IItemAwareElement, IElement
    {
        [System.Xml.Serialization.XmlElement("dataState")]
        public DataState DataState { get; set; }

        [System.Xml.Serialization.XmlAttribute(AttributeName="itemSubjectRef")]
        public XmlQualifiedName ItemSubjectRefId { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public ItemDefinition ItemSubjectRef { get; set; }

        [System.Xml.Serialization.XmlAttribute(DataType = "IDREF", AttributeName = "dataObjectRef")]
        public string DataObjectRef { get; set; }

        public override ElementType ElementType
        {
            get { return ElementType.DataObjectReference; }
        }
	}
}
