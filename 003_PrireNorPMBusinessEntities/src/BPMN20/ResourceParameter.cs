using System;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Diagnostics;
using System.CodeDom.Compiler;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [XmlType(TypeName = "tResourceParameter", Namespace = Namespaces.BPMN20)]
    [XmlRoot("resourceParameter", Namespace = Namespaces.BPMN20, IsNullable = false)]
    [DesignerCategory("code")]
    [DebuggerStepThrough()]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [Serializable]
    public class ResourceParameter : BaseElement
    {
        [XmlAttribute(AttributeName = "name")]        
        public override string DisplayName { get; set; }

        [XmlAttribute(AttributeName = "type")]
        public XmlQualifiedName Type { get; set; }

        [XmlAttribute(AttributeName = "isRequired")]
        public bool IsRequired { get; set; }

        [XmlIgnore]
        public bool IsRequiredSpecified { get; set; }

        public override ElementType ElementType
        {
            get { return ElementType.Other; }
        }
    }
}
