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
    /// This is the abstract super class for Choreography Tasks and Sub-Choreographies.
    /// </summary>
    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(TypeName="tChoreographyActivity", Namespace="http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [XmlInclude(typeof(ChoreographyTask))]
    [XmlInclude(typeof(CallChoreography))]
    [XmlInclude(typeof(SubChoreography))]
    [XmlRootAttribute("choreographyActivity", Namespace="http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable=false)]
    public abstract class ChoreographyActivity : FlowNode {
        private ElementCollection<CorrelationKey> _correlationKeys;

        public ChoreographyActivity() {
            this.LoopType = ChoreographyLoopType.None;
            _correlationKeys = new ElementCollection<CorrelationKey>();
        }

        /// <remarks/>
        [XmlElement("participantRef")]
        public System.Xml.XmlQualifiedName[] ParticipantRef { get; set; }

        /// <remarks/>
        [XmlElement("correlationKey")]
        public ElementCollection<CorrelationKey> CorrelationKeys {
            get { return _correlationKeys; }
            set { _correlationKeys = CommonUtil.EnsureNotNull(value); }
        }

        /// <remarks/>
        [XmlAttribute(AttributeName="initiatingParticipantRef")]
        public System.Xml.XmlQualifiedName InitiatingParticipantRef { get; set; }

        /// <remarks/>
        [XmlAttribute(AttributeName="loopType")]
        [DefaultValue(ChoreographyLoopType.None)] 
        public ChoreographyLoopType LoopType { get; set; }

        /// <remarks/>
        [XmlIgnore]
        public override FlowNodeType FlowNodeType {
            get { return FlowNodeType.Activity; }
        }
    }
}
