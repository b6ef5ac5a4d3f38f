using System;
using System.Xml;
using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN20 { 
    /// <summary>
    /// CatchEvents represent events that catch a trigger.
    /// </summary>
    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(TypeName="tCatchEvent", Namespace="http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [XmlInclude(typeof(StartEvent))]
    [XmlInclude(typeof(IntermediateCatchEvent))]
    [XmlInclude(typeof(BoundaryEvent))]
    [XmlRootAttribute("catchEvent", Namespace="http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable=false)]
    public abstract class CatchEvent : Event, IFlowNodeWithDataOutputs {
        private ElementCollection<DataOutput> _dataOutputs;
        private ElementCollection<DataOutputAssociation> _dataOutputAssociations; 

        public CatchEvent() {
            this.IsParallelMultiple = false;
            _dataOutputs = new ElementCollection<DataOutput>();
            _dataOutputAssociations = new ElementCollection<DataOutputAssociation>();
        }

        /// <remarks/>
        [XmlElement("dataOutput")]
        public ElementCollection<DataOutput> DataOutputs {
            get { return _dataOutputs; }
            set { _dataOutputs = CommonUtil.EnsureNotNull(value); }
        }

        /// <remarks/>
        [XmlElement("dataOutputAssociation")]
        public ElementCollection<DataOutputAssociation> DataOutputAssociations {
            get { return _dataOutputAssociations; }
            set { _dataOutputAssociations = CommonUtil.EnsureNotNull(value); }
        }

        /// <remarks/>
        [XmlElement("outputSet")]
        public OutputSet OutputSet { get; set; }
        
        /// <remarks/>
        [XmlElement("eventDefinition", typeof(EventDefinition))]
        [XmlElement("linkEventDefinition", typeof(LinkEventDefinition))]
        [XmlElement("messageEventDefinition", typeof(MessageEventDefinition))]
        [XmlElement("cancelEventDefinition", typeof(CancelEventDefinition))]
        [XmlElement("conditionalEventDefinition", typeof(ConditionalEventDefinition))]
        [XmlElement("timerEventDefinition", typeof(TimerEventDefinition))]
        [XmlElement("errorEventDefinition", typeof(ErrorEventDefinition))]
        [XmlElement("escalationEventDefinition", typeof(EscalationEventDefinition))]
        [XmlElement("terminateEventDefinition", typeof(TerminateEventDefinition))]
        [XmlElement("compensateEventDefinition", typeof(CompensateEventDefinition))]
        [XmlElement("signalEventDefinition", typeof(SignalEventDefinition))]
        public override EventDefinitionCollection EventDefinitions {
            get {return base.EventDefinitions;}
            set {base.EventDefinitions = value;}
        }

        /// <remarks/>
        [XmlElement("eventDefinitionRef")]
        public System.Xml.XmlQualifiedName[] EventDefinitionRef { get; set; }
        
        /// <remarks/>
        [XmlAttribute(AttributeName="parallelMultiple")]
        [DefaultValue(false)]
        public bool IsParallelMultiple { get; set; }

        [XmlIgnore]
        public override bool IsThrow {
            get { return false; }
        }

        [XmlIgnore]
        public abstract override EventType EventType { get; }
    }
}
