using System;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessEntities.BPMN20 {
    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [XmlRoot("resourceParameterBinding", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [DesignerCategory("code")]
    [XmlType(TypeName = "tResourceParameterBinding", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    public class ResourceParameterBinding : BaseElement {
        [XmlElement("expression", typeof(Expression))]
        [XmlElement("formalExpression", typeof(FormalExpression))]
        public Expression Item { get; set; }

        [XmlAttribute(AttributeName = "parameterRef")]
        public XmlQualifiedName ParameterRef { get; set; }

        public override ElementType ElementType {
            get { return ElementType.Other; }
        }
    }
}
