using System;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="tSubChoreography", Namespace = Namespaces.BPMN20)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("subChoreography", Namespace = Namespaces.BPMN20, IsNullable=false)]
    public class SubChoreography : ChoreographyActivity
    {		
        ElementCollection<FlowElement> _flowElements;
        ElementCollection<Artifact> _artifacts;

        public SubChoreography()  : base()
        {
            _flowElements = new ElementCollection<FlowElement>();
            _artifacts = new ElementCollection<Artifact>();
        }

        [System.Xml.Serialization.XmlElementAttribute("sequenceFlow", typeof(SequenceFlow))]
        [System.Xml.Serialization.XmlElementAttribute("intermediateCatchEvent", typeof(IntermediateCatchEvent))]
        [System.Xml.Serialization.XmlElementAttribute("startEvent", typeof(StartEvent))]
        [System.Xml.Serialization.XmlElementAttribute("subChoreography", typeof(SubChoreography))]
        [System.Xml.Serialization.XmlElementAttribute("adHocSubProcess", typeof(AdHocSubProcess))]
        [System.Xml.Serialization.XmlElementAttribute("boundaryEvent", typeof(BoundaryEvent))]
        [System.Xml.Serialization.XmlElementAttribute("businessRuleTask", typeof(BusinessRuleTask))]
        [System.Xml.Serialization.XmlElementAttribute("callActivity", typeof(CallActivity))]
        [System.Xml.Serialization.XmlElementAttribute("callChoreography", typeof(CallChoreography))]
        [System.Xml.Serialization.XmlElementAttribute("choreographyTask", typeof(ChoreographyTask))]
        [System.Xml.Serialization.XmlElementAttribute("complexGateway", typeof(ComplexGateway))]
        [System.Xml.Serialization.XmlElementAttribute("sendTask", typeof(SendTask))]
        [System.Xml.Serialization.XmlElementAttribute("manualTask", typeof(ManualTask))]
        [System.Xml.Serialization.XmlElementAttribute("implicitThrowEvent", typeof(ImplicitThrowEvent))]
        [System.Xml.Serialization.XmlElementAttribute("subProcess", typeof(SubProcess))]
        [System.Xml.Serialization.XmlElementAttribute("task", typeof(Task))]
        [System.Xml.Serialization.XmlElementAttribute("transaction", typeof(Transaction))]
        [System.Xml.Serialization.XmlElementAttribute("userTask", typeof(UserTask))]
        [System.Xml.Serialization.XmlElementAttribute("intermediateThrowEvent", typeof(IntermediateThrowEvent))]
        [System.Xml.Serialization.XmlElementAttribute("parallelGateway", typeof(ParallelGateway))]
        [System.Xml.Serialization.XmlElementAttribute("receiveTask", typeof(ReceiveTask))]
        [System.Xml.Serialization.XmlElementAttribute("scriptTask", typeof(ScriptTask))]
        [System.Xml.Serialization.XmlElementAttribute("serviceTask", typeof(ServiceTask))]
        [System.Xml.Serialization.XmlElementAttribute("inclusiveGateway", typeof(InclusiveGateway))]
        [System.Xml.Serialization.XmlElementAttribute("dataObject", typeof(DataObject))]
        [System.Xml.Serialization.XmlElementAttribute("dataObjectReference", typeof(DataObjectReference))]
        [System.Xml.Serialization.XmlElementAttribute("dataStoreReference", typeof(DataStoreReference))]
        [System.Xml.Serialization.XmlElementAttribute("endEvent", typeof(EndEvent))]
        [System.Xml.Serialization.XmlElementAttribute("event", typeof(Event))]
        [System.Xml.Serialization.XmlElementAttribute("eventBasedGateway", typeof(EventBasedGateway))]
        [System.Xml.Serialization.XmlElementAttribute("exclusiveGateway", typeof(ExclusiveGateway))]
        [System.Xml.Serialization.XmlElementAttribute("flowElement", typeof(FlowElement))]
        public ElementCollection<FlowElement> FlowElements
        {
            get { return _flowElements; }
            set { _flowElements = CommonUtil.EnsureNotNull(value); }
        }

        [System.Xml.Serialization.XmlElementAttribute("group", typeof(Group))]
        [System.Xml.Serialization.XmlElementAttribute("textAnnotation", typeof(TextAnnotation))]
        [System.Xml.Serialization.XmlElementAttribute("association", typeof(Association))]
        [System.Xml.Serialization.XmlElementAttribute("artifact", typeof(Artifact))]
        public ElementCollection<Artifact> Artifacts
        {
            get { return _artifacts; }
            set { _artifacts = CommonUtil.EnsureNotNull(value); }
        }

        public override ElementType ElementType
        {
            get { return ElementType.SubChoreography;}
        }
    }
}
