using System;
using System.Xml.Serialization;
using System.ComponentModel;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessEntities.BPMN20 {
    [Serializable]
    [XmlType(TypeName = "tEventDefinition", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [XmlRoot("eventDefinition", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [DesignerCategory("code")]
    [XmlInclude(typeof(TimerEventDefinition))]
    [XmlInclude(typeof(TerminateEventDefinition))]
    [XmlInclude(typeof(SignalEventDefinition))]
    [XmlInclude(typeof(MessageEventDefinition))]
    [XmlInclude(typeof(LinkEventDefinition))]
    [XmlInclude(typeof(EscalationEventDefinition))]
    [XmlInclude(typeof(ErrorEventDefinition))]
    [XmlInclude(typeof(ConditionalEventDefinition))]
    [XmlInclude(typeof(CompensateEventDefinition))]
    [XmlInclude(typeof(CancelEventDefinition))]
    public abstract class EventDefinition : RootElement {
        public abstract EventDefinitionType EventDefinitionType { get; }
    }
}
