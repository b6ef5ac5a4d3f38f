using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Xml;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(TypeName = "tConversationNode", Namespace = Namespaces.BPMN20)]
    [XmlRoot("conversationNode", Namespace = Namespaces.BPMN20, IsNullable = false)]
    [XmlInclude(typeof(Conversation))]
    [XmlInclude(typeof(CallConversation))]
    [XmlInclude(typeof(SubConversation))]
    [Serializable]
    public abstract class ConversationNode : GraphicalElementBase
    {
        private ElementCollection<CorrelationKey> _correlationKeys;
        public ConversationNode()
            : base()
        {
            this._correlationKeys = new ElementCollection<CorrelationKey>();
        }
 
        /// <remarks/>
        [XmlElement("participantRef")]
        public XmlQualifiedName[] ParticipantRef { get; set; }

        /// <remarks/>
        [XmlElement("messageFlowRef")]
        public XmlQualifiedName[] MessageFlowRef { get; set; }

        /// <remarks/>
        [XmlElement("correlationKey")]
        public ElementCollection<CorrelationKey> CorrelationKey
        {
            get { return this._correlationKeys; }
            set { this._correlationKeys = CommonUtil.EnsureNotNull(value); }
        }

        /// <remarks/>
        [XmlAttribute(AttributeName = "name")]
        public override string DisplayName { get; set; }
    }

}
