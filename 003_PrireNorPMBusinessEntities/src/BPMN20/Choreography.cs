using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessEntities.BPMN20
{  
	[XmlRoot("choreography", Namespace="http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable=false)]
	[GeneratedCode("xsd", "4.0.30319.1")]
	[Serializable()]
	[DebuggerStepThrough()]
	[DesignerCategory("code")]
	[XmlType(TypeName="tChoreography", Namespace="http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [XmlInclude(typeof(GlobalChoreographyTask))]
	public class Choreography : Collaboration
	{	
		private ElementCollection<FlowElement> _flowElements;

        public Choreography()
        {
            _flowElements = new ElementCollection<FlowElement>();
        }

        /// <summary>
        /// Collection of Flow Elements.
        /// </summary>
		
		[XmlElement("callActivity", typeof(CallActivity))]
		[XmlElement("eventBasedGateway", typeof(EventBasedGateway))]
		[XmlElement("receiveTask", typeof(ReceiveTask))]
		[XmlElement("exclusiveGateway", typeof(ExclusiveGateway))]
		[XmlElement("adHocSubProcess", typeof(AdHocSubProcess))]
		[XmlElement("serviceTask", typeof(ServiceTask))]
		[XmlElement("boundaryEvent", typeof(BoundaryEvent))]
		[XmlElement("startEvent", typeof(StartEvent))]
		[XmlElement("subChoreography", typeof(SubChoreography))]
		[XmlElement("businessRuleTask", typeof(BusinessRuleTask))]
		[XmlElement("scriptTask", typeof(ScriptTask))]
		[XmlElement("parallelGateway", typeof(ParallelGateway))]
		[XmlElement("sendTask", typeof(SendTask))]
		[XmlElement("intermediateThrowEvent", typeof(IntermediateThrowEvent))]
		[XmlElement("callChoreography", typeof(CallChoreography))]
		[XmlElement("choreographyTask", typeof(ChoreographyTask))]
		[XmlElement("transaction", typeof(Transaction))]
		[XmlElement("userTask", typeof(UserTask))]
		[XmlElement("subProcess", typeof(SubProcess))]
		[XmlElement("task", typeof(Task))]
		[XmlElement("sequenceFlow", typeof(SequenceFlow))]
		[XmlElement("dataObject", typeof(DataObject))]
		[XmlElement("dataObjectReference", typeof(DataObjectReference))]
		[XmlElement("dataStoreReference", typeof(DataStoreReference))]
		[XmlElement("endEvent", typeof(EndEvent))]
		[XmlElement("event", typeof(Event))]
		[XmlElement("complexGateway", typeof(ComplexGateway))]
		[XmlElement("flowElement", typeof(FlowElement))]
		[XmlElement("implicitThrowEvent", typeof(ImplicitThrowEvent))]
		[XmlElement("inclusiveGateway", typeof(InclusiveGateway))]
		[XmlElement("intermediateCatchEvent", typeof(IntermediateCatchEvent))]
		[XmlElement("manualTask", typeof(ManualTask))]
		public ElementCollection<FlowElement> FlowElements
        {
            get { return _flowElements; }
            set { _flowElements = CommonUtil.EnsureNotNull(value); }
        }

        public override ElementType ElementType
        {
            get { return ElementType.Choreography; }
        }
	}
}
