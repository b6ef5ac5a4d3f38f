using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Util;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("escalationEventDefinition", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [Serializable()]
    [XmlType(TypeName = "tEscalationEventDefinition", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    public class EscalationEventDefinition : EventDefinition
    {
        [XmlAttribute(AttributeName = "escalationRef")]
        public XmlQualifiedName EscalationRef { get; set; }

        [XmlIgnore]
        public Escalation Escalation { get; set; }

        public override ElementType ElementType
        {
            get
            {
                return ElementType.Other;
            }
        }

        public override EventDefinitionType EventDefinitionType
        {
            get
            {
                return EventDefinitionType.Escalation;
            }
        }
    }
}
