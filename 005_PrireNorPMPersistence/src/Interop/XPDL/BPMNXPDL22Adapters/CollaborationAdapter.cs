using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Exceptions;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.BusinessEntities.XPDL22;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.Util;
using XpdlActivity = PrireNor.PM.BusinessEntities.XPDL22.Activity;
using XpdlArtifact = PrireNor.PM.BusinessEntities.XPDL22.Artifact;
using XpdlEvent = PrireNor.PM.BusinessEntities.XPDL22.Event;
using XPDL = PrireNor.PM.BusinessEntities.XPDL22;
using ExternalPackages = PrireNor.PM.BusinessEntities.XPDL.ExternalPackages;

using Participant = PrireNor.PM.BusinessEntities.BPMN20.Participant;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters
{
    /// <summary>
    /// Maps a Collaboration to an XPDL PackageType and back, delegating each part of the package to
    /// a dedicated adapter supplied through the constructor.
    /// </summary>
    class CollaborationAdapter
    {
        /// <summary>
        /// When false, Persist and PersistPackageHeader write extra non-standard fields
        /// (OnlyOneProcess, CreationVersion, Version, Modifications) that a plain XPDL reader would
        /// not expect.
        /// </summary>
        private readonly XpdlCompliantFlag _xpdlCompliant;
        private readonly ParticipantAdapter _participantAdapter;
        private readonly ProcessAdapter _processAdapter;
        private readonly RedefinableHeaderAdapter _redefinableHeaderAdapter;
        private readonly ExtendedAttributesAdapter _extendedAttributesAdapter;
        private readonly DataStoreAdapter _dataStoreAdapter;
        private readonly MessageFlowAdapter _messageFlowAdapter;
        private readonly ArtifactAdapter _artifactAdapter;
        private readonly ModificationAdapter _modificationAdapter;
        private readonly PerformerAdapter _performerAdapter;
        private readonly ElementIdAdapter _elementIdAdapter;
        private readonly DataStoreReferenceAdapter _dataStoreReferenceAdapter;

        /// <summary>
        /// Initializes a new instance of the <see cref="CollaborationAdapter" /> class.
        /// </summary>
        /// <param name="xpdlCompliant">The XPDL compliant flag.</param>
        /// <param name="participantAdapter">The participant adapter.</param>
        /// <param name="processAdapter">The process adapter.</param>
        /// <param name="redefinableHeaderAdapter">The redefinable header adapter.</param>
        /// <param name="extendedAttributesAdapter">The extended attributes adapter.</param>
        /// <param name="dataStoreAdapter">The data store adapter.</param>
        /// <param name="messageFlowAdapter">The message flow adapter.</param>
        /// <param name="artifactAdapter">The artifact adapter.</param>
        /// <param name="modificationAdapter">The modification adapter.</param>
        /// <param name="performerAdapter">The performer adapter.</param>
        /// <param name="elementIdAdapter">The element id adapter.</param>
        /// <param name="dataStoreReferenceAdapter">The data store reference adapter.</param>
        public CollaborationAdapter(XpdlCompliantFlag xpdlCompliant, ParticipantAdapter participantAdapter,
            ProcessAdapter processAdapter, RedefinableHeaderAdapter redefinableHeaderAdapter,
            ExtendedAttributesAdapter extendedAttributesAdapter, DataStoreAdapter dataStoreAdapter,
            MessageFlowAdapter messageFlowAdapter, ArtifactAdapter artifactAdapter,
            ModificationAdapter modificationAdapter, PerformerAdapter performerAdapter,
            ElementIdAdapter elementIdAdapter, DataStoreReferenceAdapter dataStoreReferenceAdapter)
        {
            _xpdlCompliant = xpdlCompliant;
            _participantAdapter = participantAdapter;
            _processAdapter = processAdapter;
            _redefinableHeaderAdapter = redefinableHeaderAdapter;
            _extendedAttributesAdapter = extendedAttributesAdapter;
            _dataStoreAdapter = dataStoreAdapter;
            _messageFlowAdapter = messageFlowAdapter;
            _artifactAdapter = artifactAdapter;
            _modificationAdapter = modificationAdapter;
            _performerAdapter = performerAdapter;
            _elementIdAdapter = elementIdAdapter;
            _dataStoreReferenceAdapter = dataStoreReferenceAdapter;
        }


        /// <summary>
        /// Persists the specified collaboration.
        /// </summary>
        /// <param name="diagram">The collaboration.</param>
        /// <param name="resources">The resources.</param>
        /// <returns>A PackageType instance representing the collaboration in XPDL</returns>
        public PackageType Persist(Collaboration diagram, List<Resource> resources)
        {

            // A null diagram yields an empty PackageType rather than an exception, so callers
            // always get a non-null package back.
            PackageType packageType = new PackageType();
            if (diagram != null)
            {

                packageType.Id = diagram.Id.ToString();
                packageType.Name = diagram.DisplayName;

                packageType.PackageHeader = PersistPackageHeader(diagram);

                packageType.RedefinableHeader = _redefinableHeaderAdapter.Persist(diagram.Author, diagram.Version);

                packageType.ExternalPackages = new ExternalPackages();

                // Pools
                packageType.Pools = new Pools();
                // Pools are written before processes; each participant becomes one pool and its
                // process is written separately into WorkflowProcesses.
                packageType.Pools.Pool = _participantAdapter.PersistList(diagram.Participants, resources);

                // Do the processes
                List<PrireNor.PM.BusinessEntities.XPDL22.Association> xpdlAssociations =
                    new List<PrireNor.PM.BusinessEntities.XPDL22.Association>();
                // These two lists are filled by the process adapter while it walks each process,
                // then by the artifact adapter, so both must exist before either call.
                List<XpdlArtifact> xpdlArtifacts = new List<XpdlArtifact>();
                packageType.WorkflowProcesses = new WorkflowProcesses();
                packageType.WorkflowProcesses.WorkflowProcess = _processAdapter.PersistList(diagram.Participants,
                                                                                            xpdlAssociations,
                                                                                            xpdlArtifacts);
                // Set the associations and pools
                packageType.Associations = new Associations();
                // The lists are attached by reference before the diagram-level artifacts are added
                // below, so those later additions still end up in the package.
                packageType.Associations.Association = xpdlAssociations;

                packageType.Artifacts = new Artifacts();
                packageType.Artifacts.Artifact = xpdlArtifacts;

                // Diagram-level artifacts are appended to the same lists the processes already
                // filled, after the process artifacts.
                if (diagram.Artifacts.Count > 0) _artifactAdapter.PersistList(diagram.Artifacts, xpdlArtifacts, xpdlAssociations);

                // Data store (repositories in BPMN)
                if (diagram.DataStore.Count > 0)
                {
                    packageType.DataStores = new DataStores();
                    packageType.DataStores.DataStore = _dataStoreAdapter.PersistList(diagram.DataStore);
                }

                // Do the message flows
                if (diagram.MessageFlows.Count > 0)
                {
                    packageType.MessageFlows = new MessageFlows();
                    packageType.MessageFlows.MessageFlow = _messageFlowAdapter.PersistList(diagram.MessageFlows);
                }

                // Extended attributes (at the end  - just in case)
                packageType.ExtendedAttributes = _extendedAttributesAdapter.Persist(diagram);

                // Persist performers
                if (resources.Count > 0)
                {
                    // Performers are written only when resources is non-empty; a null resources
                    // list throws here, not an empty package.
                    packageType.Participants = _performerAdapter.PersistList(resources);
                }

                // Special attributes for interoperability (not XPDL compliant)
                if (!_xpdlCompliant)
                {
                    // OnlyOneProcessSpecified must be set too, otherwise the serializer omits
                    // OnlyOneProcess and the flag is lost on reload.
                    packageType.OnlyOneProcess = diagram.IsOnlyOneProcess;
                    packageType.OnlyOneProcessSpecified = true;
                }
            }

            return packageType;
        }

        /// <summary>
        /// Persists the package header.
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        /// <returns></returns>
        private PackageHeader PersistPackageHeader(Collaboration diagram)
        {
            PackageHeader packageHeader = new PackageHeader();

            packageHeader.XPDLVersion = new XPDLVersion();
            packageHeader.XPDLVersion.Value = "2.2";

            packageHeader.Vendor = new Vendor();
            packageHeader.Vendor.Value = "Prirenor Process Modeler.";

            packageHeader.Created = new Created();
            // Written in local time; LoadPackageHeader reads it back with the same Local mode as a
            // fallback.
            packageHeader.Created.Value = System.Xml.XmlConvert.ToString
                (diagram.CreationDate,
                    System.Xml.XmlDateTimeSerializationMode.Local);

            if (diagram.ModificationDate.Count > 0)
            {
                // Only the last entry of ModificationDate is saved, so a round trip keeps one
                // modification date instead of the full history.
                DateTime lastModification = diagram.ModificationDate[diagram.ModificationDate.Count - 1];
                packageHeader.ModificationDate = new ModificationDate();
                packageHeader.ModificationDate.Value = System.Xml.XmlConvert.ToString
                    (lastModification,
                        System.Xml.XmlDateTimeSerializationMode.Local);
            }

            packageHeader.Description = new Description();
            packageHeader.Description.Value = diagram.DisplayName;

            packageHeader.Documentation = new BusinessEntities.XPDL.Documentation();
            packageHeader.Documentation.Value = diagram.Documentation;

            // Special Use for keeping track of created version
            if (!_xpdlCompliant)
            {
                packageHeader.CreationVersion = diagram.CreationVersion;
                // Load falls back to this same value when CreationVersion is missing or empty.
                packageHeader.Version = "2.5.1.1";
                packageHeader.Modifications = new BusinessEntities.XPDL22.Modifications();
                packageHeader.Modifications.Modification = _modificationAdapter.PersistList(diagram.Modifications);
            }

            return packageHeader;
        }

        /// <summary>
        /// Load an XPDL file into a <c>collaboration</c>
        /// </summary>
        /// <param name="packageType">The XPDL obtained from deserialization.</param>
        /// <param name="resources">An empty List</param>
        /// <returns>A collaboration diagram.</returns>
        public Collaboration Load(PackageType packageType, List<Resource> resources)
        {
            // Load throws on a null package or on a package with no workflow process; every other
            // section is optional.
            Collaboration diagram = new Collaboration();
            if (packageType == null)
            {
                throw new CannotLoadPackageException();
            }
            if (packageType.WorkflowProcesses == null || packageType.WorkflowProcesses.WorkflowProcess == null || packageType.WorkflowProcesses.WorkflowProcess.Count == 0)
            {
                throw new EmptyDocumentException();
            }

            // The header must be read first because it sets diagram.Id, which the extended
            // attribute loads below depend on.
            LoadPackageHeader(diagram, packageType);

            //FIX: Performers that are not assigned to any activity will not
            //be loaded nor will they appear in the loaded model. This is a problem
            //because finally the Performers with no association win. To overcome with
            //this we add the performers that are loaded from XPDL and
            //are not currently in the model.
            List<Resource> rolesLoaded = _performerAdapter.LoadList(packageType);
            // Performers are merged by Id into the caller's list, so the list passed in is changed
            // and duplicates by Id are skipped.
            foreach (Resource rolLoaded in rolesLoaded)
            {
                // Roles missing from resources are added so that performers not assigned to any
                // activity are still kept in the loaded model.
                if (!resources.Exists(value => value.Id.CompareTo(rolLoaded.Id) == 0))
                {
                    resources.Add(rolLoaded);
                }
            }
            

            // Load the pools into diagram.Participants
            _participantAdapter.LoadList(diagram, packageType, resources);

            // Load the artifacts
            if (packageType.Artifacts != null && packageType.Artifacts.Artifact != null)
            {
                List<PrireNor.PM.BusinessEntities.BPMN20.Artifact> loadedArtifacts =
                    _artifactAdapter.LoadList(packageType.Artifacts.Artifact);

                foreach (PrireNor.PM.BusinessEntities.BPMN20.Artifact artifact in loadedArtifacts)
                {
                    // An artifact that fits in no pool and has no main participant is silently
                    // dropped from the processes.
                    AddElementToContainer(diagram, artifact);
                }
            }

            // Load the Artifact Groups
            if (packageType.Artifacts != null && packageType.Artifacts.Artifact != null)
            {
                // This replaces diagram.Artifacts, so it must run after the loop above, which only
                // adds to participant processes.
                diagram.Artifacts = _artifactAdapter.LoadGroups(packageType.Artifacts.Artifact);
            }

            // Load the DataStore
            if (packageType.DataStores != null && packageType.DataStores.DataStore != null)
            {
                diagram.DataStore = _dataStoreAdapter.LoadList(packageType.DataStores.DataStore);
            }

            //Create a list to hold all of the graphical elements, starting with the ones on the pool.
            List<GraphicalElementBase> graphicalElements = new List<GraphicalElementBase>();

            // The order here matters: data stores first, then process elements, then nested
            // sub-process contents, then associations.
            graphicalElements.AddRange(diagram.DataStore.ConvertAll(dataStore => (GraphicalElementBase)dataStore));
            
            //Add all the graphical elements from the process inside each participant
            diagram.Participants.ForEach(participant =>
                graphicalElements.AddRange(participant.Process.GraphicalElements.ConvertAll(delegate(GraphicalElementBase graphicalElement) { return graphicalElement; })));

            // Recurse through Gateways in SubProcesses (which can only contain FlowElements)
            diagram.Participants.ForEach(delegate(Participant participant)
                                             {
                                                 participant.Process.FlowElements.ForEach(
                                                     delegate(FlowElement flowElement)
                                                         {
                                                             // Only sub-processes add anything; their inner
                                                             // elements are not on the process's
                                                             // GraphicalElements list.
                                                             this.AddGraphicalElement(flowElement, graphicalElements);
                                                         }
                                                     );
                                             }
                );

            //Asociate the loaded data stores to their repective tasks
            _dataStoreReferenceAdapter.AssociateDataStoreReferences(graphicalElements);

            // Message flows are loaded after all pools and elements exist, so their endpoints can
            // be resolved.
            _messageFlowAdapter.Load(diagram, packageType);
            if (packageType.Associations != null && packageType.Associations.Association != null)
            {
                List<PrireNor.PM.BusinessEntities.BPMN20.Artifact> loadedAssociations
                    = _artifactAdapter.LoadList(packageType.Associations.Association);

                foreach (var association in loadedAssociations)
                {
                    AddElementToContainer(diagram, association);

                    // Associations are added to the list so that associations pointing at other
                    // associations can be resolved.
                    if (!graphicalElements.Contains(association))
                        graphicalElements.Add(association);

                    // Extended attributes are matched by Id as a string; an association without a
                    // matching XPDL entry keeps its defaults.
                    var foundXpdlAssociation = packageType.Associations.Association.Find(
                        xpdlAssociation => xpdlAssociation.Id.CompareTo(association.Id.ToString()) == 0);

                    if (foundXpdlAssociation != null)
                    {
                        _extendedAttributesAdapter.Load(diagram.Id, association, foundXpdlAssociation.ExtendedAttributes);
                    }
                }

                // Runs once after every association is in the list, so sources and targets can
                // point at any loaded element.
                _artifactAdapter.SetAssociationSourceAndTarget(graphicalElements);
            }

            //Taking advantage that the Collaboration implements IHeaderContainer
            //We evaluate the GraphicalElements to find the header elements
            //and we initialize the references to the Header .
            foreach (GraphicalElementBase graphicalElement in 
                BPMN20ModelUtil.GetElements(diagram))
            {
                // Header artifacts need a back reference to the diagram to show its header data;
                // it is not stored in XPDL.
                if (graphicalElement.ElementType == ElementType.Header)
                {
                    ((HeaderArtifact)graphicalElement).Diagram = diagram;
                }
            }

            //Loading extended attributes after processing it's children elements
            this._extendedAttributesAdapter.Load(diagram.Id, diagram, packageType.ExtendedAttributes);

            // Diagram-level extended attributes are loaded last so they apply after all child
            // elements exist.
            return diagram;
        }

        /// <summary>
        /// If applies it adds the FlowElement representing a sub-process to the list according 
        /// to correct visual order
        /// </summary>
        /// <param name="flowElement">The flow element to process.</param>
        /// <param name="graphicalElements">The list of graphical elements already processed.</param>
        private void AddGraphicalElement(FlowElement flowElement, List<GraphicalElementBase> graphicalElements)
        {
            // Recurses only through sub-processes, adding each level's flow elements in
            // depth-first order after their parent's.
            if (flowElement.ElementType == ElementType.SubProcess)
            {
                SubProcess subProcess = (SubProcess)flowElement;

                List<GraphicalElementBase> subProcessGraphicalElements = subProcess.FlowElements.ConvertAll(
                    subProcessFlowElement => (GraphicalElementBase)subProcessFlowElement);

                graphicalElements.AddRange(subProcessGraphicalElements);

                foreach (var subProcessGraphicalElement in subProcessGraphicalElements)
                {
                    if (subProcessGraphicalElement.ElementType == ElementType.SubProcess)
                    {
                        AddGraphicalElement((FlowElement)subProcessGraphicalElement, graphicalElements);
                    }
                }
            }
        }

        /// <summary>
        /// Loads the package header.
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        /// <param name="packageType">Type of the package.</param>
        private void LoadPackageHeader(Collaboration diagram, PackageType packageType)
        {
            // PackageHeader is dereferenced below without a null check; the surrounding try blocks
            // absorb that for the dates only.
            diagram.Id = _elementIdAdapter.GetId(packageType.Id);
            diagram.DisplayName = packageType.Name;

            // Reset the modification dates
            diagram.Modifications.Clear();
            if (packageType.PackageHeader != null && packageType.PackageHeader.Modifications != null)
            {
                diagram.Modifications.AddRange(_modificationAdapter.LoadList(packageType.PackageHeader.Modifications.Modification));
            }

            // Get the created date
            try
            {
                // First tries the current culture's date parsing, then the XML format in local
                // time; if both fail the current time is used, so loading never fails here.
                diagram.CreationDate = Convert.ToDateTime(packageType.PackageHeader.Created.Value);
            }
            catch
            {
                try
                {
                    diagram.CreationDate = System.Xml.XmlConvert.ToDateTime(
                        packageType.PackageHeader.Created.Value,
                        System.Xml.XmlDateTimeSerializationMode.Local);
                }
                catch
                {
                    diagram.CreationDate = DateTime.Now;
                }
            }

            // Get the modification date
            try
            {
                // Any parse failure is ignored and ModificationDate is left unchanged.
                if (packageType.PackageHeader.ModificationDate != null && packageType.PackageHeader.ModificationDate.Value != null)
                {
                    DateTime lastModification = System.Xml.XmlConvert.ToDateTime(packageType.PackageHeader.ModificationDate.Value,
                        System.Xml.XmlDateTimeSerializationMode.Local);
                    diagram.ModificationDate.Add(lastModification);
                }
            }
            catch
            {
            }

            //Load documentation and creation version
            if (packageType.PackageHeader != null)
            {
                if (packageType.PackageHeader.Documentation != null)
                {
                    diagram.Documentation = packageType.PackageHeader.Documentation.Value;
                }

                diagram.CreationVersion = packageType.PackageHeader.CreationVersion == null ||
                    packageType.PackageHeader.CreationVersion.Length == 0
                        ? "2.5.1.1"
                        : packageType.PackageHeader.CreationVersion;
            }

            // Get the author 
            diagram.Author = diagram.Version = string.Empty;
            // Author and Version are reset to empty first, so a missing RedefinableHeader never
            // leaves them null.
            if (packageType.RedefinableHeader != null)
            {
                if (packageType.RedefinableHeader.Author != null)
                {
                    diagram.Author = packageType.RedefinableHeader.Author.Value;
                }

                if (packageType.RedefinableHeader.Version != null)
                {
                    diagram.Version = packageType.RedefinableHeader.Version.Value;
                }
            }

            // Set up the Process (SubProcess that became process) properties
            if (packageType.OnlyOneProcessSpecified && packageType.OnlyOneProcess)
            {
                // The flag is only ever set to true here, never cleared, so a diagram already
                // marked keeps the mark.
                diagram.IsOnlyOneProcess = true;
            }

        }

        /// <summary>
        /// Adds the element to a participant that coontains the reference Point 
        /// (usually the referenc is the center of an entity).
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        /// <param name="element">The element to add.</param>
        /// <returns>Returns a participant containing the element.</returns>
        private Participant AddElementToContainer(Collaboration diagram, PrireNor.PM.BusinessEntities.BPMN20.Artifact element)
        {
            // Only the first non-main participant whose rectangle holds the element's center
            // receives it.
            Participant mainParticipant = null;
            Participant participantContainer = null;

            // Search for the participant which contains the element
            foreach (Participant participant in diagram.Participants)
            {
                // The main participant is only remembered as a fallback; its own rectangle is
                // never tested.
                if (participant.IsMainParticipant)
                {
                    // The Black-Box pool will serve as the default pool to place the element if the
                    // element does not fit inside the other pools
                    mainParticipant = participant;
                }
                else if (participant.GraphicalProperties.IsPointInRectangle(
                    element.GraphicalProperties.Center))
                {
                    // The element belongs to the white-box pool to be added to that process 
                    participant.Process.Artifacts.Add(element);
                    participantContainer = participant;
                    return participantContainer; // Stop searching
                }
            }

            // If not found and there's a default pool, place it on the default pool
            if (participantContainer == null && mainParticipant != null)
            {
                mainParticipant.Process.Artifacts.Add(element);
                // The main participant is used only when no other pool holds the center point.
                return mainParticipant;
            }

            // Impossible to determine the participant containing the element
            return null;
        }
    }
}
