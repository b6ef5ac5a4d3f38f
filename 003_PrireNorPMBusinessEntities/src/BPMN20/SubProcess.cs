/*
 * Models a BPMN subprocess as an activity that owns its own flow elements, artifacts and lane
 * sets. GraphicalElements merges the two private collections on every read, and both
 * GetGraphicalElement overloads search that merge. The subprocess answers two separate kind
 * questions: one through ISubProcessElement and one through a virtual property for subclasses.
 * Trigger event details and the BA-prefixed values are held only in memory and are never written
 * to BPMN XML; the nullable ones can stay unset.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [Serializable()]
    [XmlType(TypeName = "tSubProcess", Namespace = Namespaces.BPMN20)]
    [XmlRoot("subProcess", Namespace = Namespaces.BPMN20, IsNullable = false)]
    public class SubProcess : Activity, IFlowElementsContainer, IGraphicalElementContainer<GraphicalElementBase>, ISubProcessElement
    {
        /// <summary>
        /// Only callers holding an ISubProcessElement see this explicit implementation, which
        /// returns SubProcess. Because it is not virtual, a subclass that overrides the public
        /// SubProcessType below does not change it.
        /// </summary>
        SubProcessElementType ISubProcessElement.SubProcessType { get { return SubProcessElementType.SubProcess; } }
        /// <summary>
        /// Both backing fields start empty, so a new subprocess never exposes null collections.
        /// </summary>
        private ElementCollection<FlowElement> _flowElements = new ElementCollection<FlowElement>();
        private ElementCollection<Artifact> _artifacts = new ElementCollection<Artifact>();

        [XmlElement("laneSet")]
        public ElementCollection<LaneSet> LaneSets { get; set; } = new ElementCollection<LaneSet>();

        /// <summary>
        /// The flow elements and the artifacts drawn inside the subprocess.
        /// </summary>
        [XmlIgnore]
        public List<GraphicalElementBase> GraphicalElements
        {
            get
            {
                // This builds a fresh copy on each call, with flow elements first and then
                // artifacts; editing the result leaves the subprocess unchanged.
                var elements = new List<GraphicalElementBase>(this._flowElements);
                elements.AddRange(this._artifacts);
                return elements;
            }
        }

        public GraphicalElementBase GetGraphicalElement(string id)
        {
            // This matches BpmnId ordinally and returns the first hit, so a flow element shadows
            // an artifact with the same id; null means no match. Only direct members are searched,
            // not nested subprocesses.
            return this.GraphicalElements.Find(element => element.BpmnId == id);
        }

        public GraphicalElementBase GetGraphicalElement(Guid id)
        {
            return this.GraphicalElements.Find(element => element.Id == id);
        }

        /// <summary>
        /// The event definition of the start event that triggers an event subprocess.
        /// </summary>
        [XmlIgnore]
        public EventDefinitionType TriggerEventType { get; set; }

        /// <summary>
        /// This is set independently of TriggerEventType and of the start events in FlowElements;
        /// nothing here keeps them in step.
        /// </summary>
        [XmlIgnore]
        public bool IsParallelTriggerEvent { get; set; }

        /// <summary>
        /// This uses the same element mapping as Process, so a subProcess entry can nest another
        /// SubProcess to any depth.
        /// </summary>
        [XmlElement("adHocSubProcess", typeof(AdHocSubProcess))]
        [XmlElement("boundaryEvent", typeof(BoundaryEvent))]
        [XmlElement("businessRuleTask", typeof(BusinessRuleTask))]
        [XmlElement("callActivity", typeof(CallActivity))]
        [XmlElement("callChoreography", typeof(CallChoreography))]
        [XmlElement("complexGateway", typeof(ComplexGateway))]
        [XmlElement("dataObject", typeof(DataObject))]
        [XmlElement("dataObjectReference", typeof(DataObjectReference))]
        [XmlElement("dataStoreReference", typeof(DataStoreReference))]
        [XmlElement("endEvent", typeof(EndEvent))]
        [XmlElement("eventBasedGateway", typeof(EventBasedGateway))]
        [XmlElement("exclusiveGateway", typeof(ExclusiveGateway))]
        [XmlElement("implicitThrowEvent", typeof(ImplicitThrowEvent))]
        [XmlElement("inclusiveGateway", typeof(InclusiveGateway))]
        [XmlElement("intermediateCatchEvent", typeof(IntermediateCatchEvent))]
        [XmlElement("intermediateThrowEvent", typeof(IntermediateThrowEvent))]
        [XmlElement("manualTask", typeof(ManualTask))]
        [XmlElement("parallelGateway", typeof(ParallelGateway))]
        [XmlElement("receiveTask", typeof(ReceiveTask))]
        [XmlElement("scriptTask", typeof(ScriptTask))]
        [XmlElement("sendTask", typeof(SendTask))]
        [XmlElement("sequenceFlow", typeof(SequenceFlow))]
        [XmlElement("serviceTask", typeof(ServiceTask))]
        [XmlElement("startEvent", typeof(StartEvent))]
        [XmlElement("subChoreography", typeof(SubChoreography))]
        [XmlElement("subProcess", typeof(SubProcess))]
        [XmlElement("task", typeof(Task))]
        [XmlElement("transaction", typeof(Transaction))]
        [XmlElement("userTask", typeof(UserTask))]
        public ElementCollection<FlowElement> FlowElements
        {
            get { return _flowElements; }
            // The value is stored through CommonUtil.EnsureNotNull, as Artifacts is.
            set { _flowElements = CommonUtil.EnsureNotNull(value); }
        }

        [XmlElement("association", typeof(Association))]
        [XmlElement("group", typeof(Group))]
        [XmlElement("textAnnotation", typeof(TextAnnotation))]
        public ElementCollection<Artifact> Artifacts
        {
            get { return _artifacts; }
            set { _artifacts = CommonUtil.EnsureNotNull(value); }
        }

        /// <summary>
        /// Only this flag reaches XML, and only when it is true. TriggerEventType and
        /// IsParallelTriggerEvent are not restored by a read.
        /// </summary>
        [XmlAttribute(AttributeName = "triggeredByEvent"), DefaultValue(false)]
        public bool TriggeredByEvent { get; set; }

        [XmlIgnore]
        public override ActivityType ActivityType
        {
            get { return ActivityType.SubProcess; }
        }

        /// <summary>
        /// This is virtual so derived subprocess kinds can report another value. It is separate
        /// from the explicit ISubProcessElement.SubProcessType and uses a different enum.
        /// </summary>
        [XmlIgnore]
        public virtual SubProcessType SubProcessType
        {
            get { return SubProcessType.SubProcess; }
        }

        /// <summary>
        /// This is fixed to SubProcess here, as ActivityType is.
        /// </summary>
        [XmlIgnore]
        public override ElementType ElementType
        {
            get { return ElementType.SubProcess; }
        }

        /// <summary>
        /// SubWorkflowGuid (BA)
        /// </summary>
        [XmlIgnore]
        public Guid BASubWorkflowGuid { get; set; }

        /// <summary>
        /// SubProcessType (BA)
        /// </summary>
        [XmlIgnore]
        public int? BASubProcessType { get; set; }

        /// <summary>
        /// Version (BA)
        /// </summary>
        [XmlIgnore]
        public string BAVersion { get; set; }

        /// <summary>
        /// XPath (BA)
        /// </summary>
        [XmlIgnore]
        public string BAXPath { get; set; }

        /// <summary>
        /// GroupByAttribId (BA)
        /// </summary>
        [XmlIgnore]
        public int? BAGroupByAttribId { get; set; }

        /// <summary>
        /// InMappingType (BA)
        /// </summary>
        [XmlIgnore]
        public int BAInMappingType { get; set; }

        /// <summary>
        /// OutMappingType (BA)
        /// </summary>
        [XmlIgnore]
        public int BAOutMappingType { get; set; }

        /// <summary>
        /// ExitMode (BA)
        /// </summary>
        [XmlIgnore]
        public int? BAExitMode { get; set; }

        /// <summary>
        /// ExitRuleId (BA)
        /// </summary>
        [XmlIgnore]
        public int? BAExitRuleId { get; set; }

        /// <summary>
        /// Duration (BA)
        /// </summary>
        [XmlIgnore]
        public int? BADuration { get; set; }

        /// <summary>
        /// Cost (BA)
        /// </summary>
        [XmlIgnore]
        public int BACost { get; set; }

        /// <summary>
        /// Priority (BA)
        /// </summary>
        [XmlIgnore]
        public int BAPriority { get; set; }
    }
}
