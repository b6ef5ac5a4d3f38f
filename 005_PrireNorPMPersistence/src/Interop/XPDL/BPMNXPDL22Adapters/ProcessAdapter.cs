/*
 * Converts each BPMN participant's process to an XPDL 2.2 ProcessType and back. Persist builds the
 * header, name, extended attributes and redefinable header. It then hands the flow elements to
 * FlowElementAdapter, which fills the activity-set and data input/output lists supplied to it.
 * Artifacts go to ArtifactAdapter, which appends them to package-level artifact and association
 * lists that the caller shares across all participants. Load finds the workflow process whose id
 * matches the participant's process, gathers its XPDL parts into one collection, and has
 * FlowElementAdapter rebuild the BPMN flow elements.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using PrireNor.PM.BusinessEntities.BPMN20;
using XPDLModel = PrireNor.PM.BusinessEntities.XPDL22;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters
{
    internal class ProcessAdapter
    {
        #region Attributes

        /// <summary>
        /// The extended attributes adapter
        /// </summary>
        private readonly ExtendedAttributesAdapter _extendedAttributesAdapter;

        /// <summary>
        /// The flow elements adapter
        /// </summary>
        private readonly FlowElementAdapter _flowElementAdapter;

        /// <summary>
        /// The artifacts adapter
        /// </summary>
        private readonly ArtifactAdapter _artifactAdapter;

        /// <summary>
        /// The redefinable header adapter
        /// </summary>
        private readonly RedefinableHeaderAdapter _redefinableHeaderAdapter;

        /// <summary>
        /// The element id adapter
        /// </summary>
        private readonly ElementIdAdapter _elementIdAdapter;

        #endregion

        #region Methods


        public ProcessAdapter(ExtendedAttributesAdapter extendedAttributesAdapter, 
                              FlowElementAdapter flowElementAdapter, 
                              ArtifactAdapter artifactAdapter,
                              RedefinableHeaderAdapter redefinableHeaderAdapter,
                              ElementIdAdapter elementIdAdapter)
        {
            _extendedAttributesAdapter = extendedAttributesAdapter;
            _flowElementAdapter = flowElementAdapter;
            _artifactAdapter = artifactAdapter;
            _redefinableHeaderAdapter = redefinableHeaderAdapter;
            _elementIdAdapter = elementIdAdapter;
        }

        public List<BusinessEntities.XPDL22.ProcessType> PersistList(List<Participant> participants, List<BusinessEntities.XPDL22.Association> xpdlAssociations, List<XPDLModel.Artifact> xpdlArtifacts)
        {
            // ConvertAll keeps the participant order and yields one ProcessType per participant,
            // while the same artifact and association lists gather entries from every process.
            return participants.ConvertAll(participant => Persist(participant, xpdlAssociations, xpdlArtifacts));
        }

        public BusinessEntities.XPDL22.ProcessType Persist(Participant participant, List<BusinessEntities.XPDL22.Association> xpdlAssociations, List<XPDLModel.Artifact> xpdlArtifacts)
        {
            BusinessEntities.XPDL22.ProcessType processType;
            XPDLModel.Created created = new XPDLModel.Created();
            // The Created stamp is the local time at persisting, so every save writes a new value.
            created.Value = XmlConvert.ToString(DateTime.Now, XmlDateTimeSerializationMode.Local);

            // The participant's documentation overwrites the process documentation on the input
            // model before it is written as the description.
            participant.Process.Documentation = participant.Documentation;
            XPDLModel.Description description = new XPDLModel.Description();
            description.Value = participant.Process.Documentation;

            XPDLModel.ProcessHeader processHeader = new XPDLModel.ProcessHeader();
            processHeader.Created = created;
            processHeader.Description = description;

            processType = new BusinessEntities.XPDL22.ProcessType();
            processType.Id = participant.Process.Id.ToString();
            // The process display name is used when present, otherwise the participant's; for
            // example, an empty process name with participant "Sales" gives "Sales".
            processType.Name = string.IsNullOrEmpty(participant.Process.DisplayName) ? participant.DisplayName : participant.Process.DisplayName;
            processType.ExtendedAttributes = _extendedAttributesAdapter.Persist(participant);
            processType.ProcessHeader = processHeader;
            processType.RedefinableHeader = _redefinableHeaderAdapter.Persist(string.Empty, string.Empty);

            List<XPDLModel.ActivitySet> activitySets = new List<XPDLModel.ActivitySet>();
            List<XPDLModel.DataInputOutput> dataInputs = new List<XPDLModel.DataInputOutput>();
            List<XPDLModel.DataInputOutput> dataOutputs = new List<XPDLModel.DataInputOutput>();
            // An empty process skips flow-element persistence, so the activity-set and data lists
            // stay empty.
            if (participant.Process.FlowElements.Count > 0)
            {
                BPMNXPDL22Adapters.FlowElements.Interfaces.XpdlPersistedFlowElementCollection xpdlFlowElements = _flowElementAdapter.PersistList(participant.Process);
                _flowElementAdapter.AddElementsToProcess(processType, xpdlFlowElements, activitySets, dataInputs, dataOutputs);
            }

            if (participant.Process.Artifacts.Count > 0)
            {
                // Artifacts are not stored on processType; they are appended to the caller's
                // package-level lists.
                _artifactAdapter.PersistList(participant.Process.Artifacts, xpdlArtifacts, xpdlAssociations);
            }

            // ActivitySets and DataInputOutputs are always assigned, even when their lists are
            // empty.
            processType.ActivitySets = new XPDLModel.ActivitySets();
            processType.ActivitySets.ActivitySet = activitySets;

            processType.DataInputOutputs = new XPDLModel.DataInputOutputs();
            processType.DataInputOutputs.DataInputs = dataInputs;
            processType.DataInputOutputs.DataOutputs = dataOutputs;

            return processType;
        }

        public void Load(Collaboration diagram, XPDLModel.PackageType packageType, Participant participant)
        {
            foreach (BusinessEntities.XPDL22.ProcessType processType in packageType.WorkflowProcesses.WorkflowProcess)
            {
                // GetId converts the XPDL id string into the BPMN id type so it can be compared
                // with the participant's process id.
                if (_elementIdAdapter.GetId(processType.Id).CompareTo(participant.Process.Id) == 0)
                {
                    participant.Process.DisplayName = processType.Name;
                    // Documentation becomes empty when the header or description is missing, and
                    // the participant gets the same value.
                    participant.Process.Documentation = processType.ProcessHeader == null || processType.ProcessHeader.Description == null ? string.Empty : processType.ProcessHeader.Description.Value;
                    participant.Documentation = participant.Process.Documentation;

                    BPMNXPDL22Adapters.FlowElements.Interfaces.XpdlPersistedFlowElementCollection collection = new BPMNXPDL22Adapters.FlowElements.Interfaces.XpdlPersistedFlowElementCollection();
 
                    // Each XPDL part is optional, so it is added only when both the wrapper and
                    // its inner list are present.
                    if (processType.DataObjects != null && processType.DataObjects.DataObject != null)
                    {
                        collection.DataObjects.AddRange(processType.DataObjects.DataObject);
                    }
                    if (processType.DataStoreReferences != null && processType.DataStoreReferences.DataStoreReference != null)
                    {
                        collection.DataStoreReferences.AddRange(processType.DataStoreReferences.DataStoreReference);
                    }
                    if (processType.Transitions != null && processType.Transitions.Transition != null)
                    {
                        collection.Transitions.AddRange(processType.Transitions.Transition);
                    }

                    // A fresh activity collection holds activities, activity sets, data
                    // inputs/outputs and data associations for FlowElementAdapter.
                    collection.ActivityElements = new BPMNXPDL22Adapters.FlowElements.FlowNodes.Interfaces.XpdlPersistedActivityCollection();

                    if (processType.Activities != null && processType.Activities.Activity != null)
                        collection.ActivityElements.XpdlActivities.AddRange(processType.Activities.Activity);
                    if (processType.ActivitySets != null && processType.ActivitySets.ActivitySet != null)
                        collection.ActivityElements.ActivitySets.AddRange(processType.ActivitySets.ActivitySet);
                    if (processType.DataInputOutputs != null)
                    {
                        if (processType.DataInputOutputs.DataInputs != null)
                            collection.ActivityElements.XpdlDataInputs.AddRange(processType.DataInputOutputs.DataInputs);
                        if (processType.DataInputOutputs.DataOutputs != null)
                            collection.ActivityElements.XpdlDataOutputs.AddRange(processType.DataInputOutputs.DataOutputs);
                    }
                    if (processType.DataAssociations != null)
                    {
                        collection.ActivityElements.XpdlDataAssociations.AddRange(processType.DataAssociations.Items);
                    }

                    // The loaded elements are added after any flow elements the process already
                    // holds; nothing is cleared first.
                    participant.Process.FlowElements.AddRange(_flowElementAdapter.LoadElements(diagram.Id, collection));
                    _extendedAttributesAdapter.Load(diagram.Id, participant, processType.ExtendedAttributes);
                    // Only the first matching process is loaded; later processes with the same id
                    // are ignored.
                    break;
                }
            }
        }

        #endregion
    }
}
