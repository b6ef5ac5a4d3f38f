using System;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;
using System.Xml.Schema;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [Serializable]
    [System.ComponentModel.DesignerCategory("code")]
    [XmlRoot("conditionalEventDefinition", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "4.0.30319.1")]
    [XmlType(TypeName = "tConditionalEventDefinition", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    public class ConditionalEventDefinition : EventDefinition
    {
        public ConditionalEventDefinition()
        {
            this.Condition = new Expression();
        }

        [XmlElement("condition")]
        public Expression Condition { get; set; }


        public override ElementType ElementType { get { return ElementType.Other; } }
        public override EventDefinitionType EventDefinitionType { get { return EventDefinitionType.Conditional; } }
    }
}
