using PrireNor.PM.BusinessEntities.Common;
using System.Xml.Serialization;
using System;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(TypeName = "tResourceAssignmentExpression", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [XmlRoot("resourceAssignmentExpression", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    public class ResourceAssignmentExpression : BaseElement
    {
        [System.Xml.Serialization.XmlElementAttribute("expression", typeof(Expression))]
        [System.Xml.Serialization.XmlElementAttribute("formalExpression", typeof(FormalExpression))]
        public Expression Item
        {
            get;
            set;
        }

        public override ElementType ElementType
        {
            get { return ElementType.Other; }
        }
    }
}
