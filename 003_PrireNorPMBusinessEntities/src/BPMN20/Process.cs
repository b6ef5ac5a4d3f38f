/*
 * Models a BPMN process as a root element that serializes its lanes, flow elements, artifacts,
 * resource roles, properties and attributes. The flow elements and artifacts live in two private
 * collections. GraphicalElements merges them on each read, and both GetGraphicalElement overloads
 * search that merge, so a lookup always reflects the collections as they are at call time.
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
    [XmlType(TypeName = "tProcess", Namespace = Namespaces.BPMN20)]
    [XmlRoot("process", Namespace = Namespaces.BPMN20, IsNullable = false)]
    public class Process : RootElement, IFlowElementsContainer, IGraphicalElementContainer<GraphicalElementBase>
    {
        /// <summary>
        /// Both backing fields start empty, so a new process has empty collections rather than
        /// null.
        /// </summary>
        private ElementCollection<FlowElement> _flowElements = new ElementCollection<FlowElement>();
        private ElementCollection<Artifact> _artifacts = new ElementCollection<Artifact>();

        [XmlElement("laneSet")]
        public ElementCollection<LaneSet> LaneSets { get; set; } = new ElementCollection<LaneSet>();

        /// <summary>
        /// The flow elements and the artifacts drawn in the process.
        /// </summary>
        [XmlIgnore]
        public List<GraphicalElementBase> GraphicalElements
        {
            get
            {
                // This builds a fresh list on each call, with flow elements first and then
                // artifacts. Adding to or removing from the result does not change the process,
                // and every lookup pays for the copy.
                var elements = new List<GraphicalElementBase>(this._flowElements);
                elements.AddRange(this._artifacts);
                return elements;
            }
        }

        public GraphicalElementBase GetGraphicalElement(string id)
        {
            // This compares BpmnId with ordinal string equality and returns the first match, so a
            // flow element wins over an artifact with the same id. It returns null when nothing
            // matches.
            return this.GraphicalElements.Find(element => element.BpmnId == id);
        }

        public GraphicalElementBase GetGraphicalElement(Guid id)
        {
            // This runs the same search on the Guid Id and returns null when no element has that
            // Id.
            return this.GraphicalElements.Find(element => element.Id == id);
        }



        /// <summary>
        /// Each item is written under the name listed for its exact runtime type, and reading maps
        /// each name back to that type. Sequence flows are stored here alongside the nodes they
        /// connect.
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
            // The setter passes the value through CommonUtil.EnsureNotNull before storing it, and
            // GraphicalElements reads this field directly.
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

        [XmlElement("humanPerformer", typeof(HumanPerformer))]
        [XmlElement("performer", typeof(Performer))]
        [XmlElement("potentialOwner", typeof(PotentialOwner))]
        public Common.ElementCollection<ResourceRole> ResourceRoles { get; set; } = new Common.ElementCollection<ResourceRole>();

        [XmlElement("property")]
        public ElementCollection<Property> Properties { get; set; } = new ElementCollection<Property>();

        [XmlAttribute(AttributeName = "name")]
        public override string DisplayName { get; set; }

        /// <summary>
        /// This default matches DefaultValue, as does isClosed's false, so each attribute is
        /// written only when it differs.
        /// </summary>
        [XmlAttribute(AttributeName = "processType"), DefaultValue(ProcessType.None)]
        public ProcessType ProcessType { get; set; } = ProcessType.None;

        [XmlAttribute(AttributeName = "isClosed"), DefaultValue(false)]
        public bool IsClosed { get; set; }

        /// <summary>
        /// IsExecutable has no default. XmlSerializer writes it only while IsExecutableSpecified is
        /// true and sets that flag when the attribute is read, so a value set in code is dropped on
        /// write unless the flag is also set.
        /// </summary>
        [XmlAttribute(AttributeName = "isExecutable")]
        public bool IsExecutable { get; set; }

        [XmlIgnore]
        public bool IsExecutableSpecified { get; set; }

        [XmlIgnore]
        public override ElementType ElementType
        {
            get { return ElementType.Process; }
        }
    }
}
