using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [Serializable()]
    [XmlType(TypeName = "tFlowNode", Namespace = Namespaces.BPMN20)]
    public abstract class FlowNode : FlowElement
    {
        private List<SequenceFlow> _incoming = new List<SequenceFlow>();
        private List<SequenceFlow> _outgoing = new List<SequenceFlow>();

        [XmlElement("incoming")]
        public System.Xml.XmlQualifiedName[] Incoming { get; set; }

        [XmlElement("outgoing")]
        public System.Xml.XmlQualifiedName[] Outgoing { get; set; }

        // A private setter, as CloneUtil copies only properties it can read and write: a clone keeps the
        // node's flows (in its own list, the setter not being public).
        [XmlIgnore]
        public List<SequenceFlow> IncomingSequenceFlows
        {
            get { return _incoming; }
            private set { _incoming = value; }
        }

        [XmlIgnore]
        public List<SequenceFlow> OutgoingSequenceFlows
        {
            get { return _outgoing; }
            private set { _outgoing = value; }
        }

        [XmlIgnore]
        public abstract FlowNodeType FlowNodeType { get; }
    }
}
