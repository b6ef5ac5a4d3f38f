/*
 * Converts between the application's BPMN diagram model and an XPDL package model, in both
 * directions. Export starts at CreateXPDLPackageFromBPMNDiagram. It builds the headers and pools,
 * then walks each pool's process through createProcesses, createProcess and createElements. Those
 * helpers append message flows, associations and artifacts to ArrayList buffers owned by the
 * export call, which become typed arrays only after every process and the groups are written.
 * Import goes through CreateBPMNDiagramFromXPDLPackage, which validates the package and then runs
 * a fixed sequence of steps on one diagram. The XpdlCompliant flag, set before a call, decides
 * whether tool-specific data such as fonts, milestones and header versions are written.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BackwardCompatibility.CustomProperties;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Exceptions;
using PrireNor.PM.BusinessEntities.XPDL;
using PrireNor.PM.Resources;

namespace PrireNor.PM.Persistence.BackwardCompatibility
{
    using BPMN = PrireNor.PM.BusinessEntities.BPMN;
    using XPDL = PrireNor.PM.BusinessEntities.XPDL;
    using ApplicationType = PrireNor.PM.BusinessEntities.ApplicationType;
    using ProcessType = PrireNor.PM.BusinessEntities.XPDL.ProcessType;
    using ActivitySet = PrireNor.PM.BusinessEntities.XPDL22.ActivitySet;
    using ActivitySets = PrireNor.PM.BusinessEntities.XPDL22.ActivitySets;
    using Artifacts = PrireNor.PM.BusinessEntities.XPDL22.Artifacts;
    using Created = PrireNor.PM.BusinessEntities.XPDL22.Created;
    using Lanes = PrireNor.PM.BusinessEntities.XPDL22.Lanes;
    using MessageFlows = PrireNor.PM.BusinessEntities.XPDL22.MessageFlows;
    using NodeGraphicsInfo = PrireNor.PM.BusinessEntities.XPDL22.NodeGraphicsInfo;
    using NodeGraphicsInfos = PrireNor.PM.BusinessEntities.XPDL22.NodeGraphicsInfos;
    using Participants = PrireNor.PM.BusinessEntities.XPDL22.Participants;
    using Performer = PrireNor.PM.BusinessEntities.XPDL22.Performer;
    using Performers = PrireNor.PM.BusinessEntities.XPDL22.Performers;
    using Transition = PrireNor.PM.BusinessEntities.XPDL22.Transition;
    using Transitions = PrireNor.PM.BusinessEntities.XPDL22.Transitions;

    public partial class BPMNXPDLAdapter
    {
        #region Properties

        /// <summary>
        /// Written into every exported package header as the XPDL version value, whatever format
        /// the diagram was first loaded from.
        /// </summary>
        public const string XpdlVersion = "2.1";
        /// <summary>
        /// Written as the country key of every redefinable header, at both package and process
        /// level.
        /// </summary>
        public const string CountryKey = "CO";
        /// <summary>
        /// Stamped as the ToolId on the graphics info of each exported pool.
        /// </summary>
        public const string PrireNorToolId = "PrireNor_Process_Modeler";
        public const string PrireNorFormerToolId = "PrireNor_BP_Modeler";
        /// <summary>
        /// Written as the vendor value of each exported package header.
        /// </summary>
        public const string PrireNorVendor = "Prirenor Process Modeler.";

        public const string TIBCOTooldId = "XPD";
        public const string FujitsuToolId = "Interstage Business Process Manager";

        private Dictionary<string, Guid> _relationId = null;
        private List<BPMN.Participant> _participantList = null;
        private CustomPropertyManager _customProperties = null;
        /// <summary>
        /// When false, which is the default, export adds data that plain XPDL has no place for:
        /// fonts from createFormatting, pool milestones, and the creation version and fixed version
        /// in the package header. When true those parts are left null.
        /// </summary>
        private bool _xpdlCompliant = false;

        private ApplicationType _applicationType;

        private CustomArtifactTypeCollection _customArtifactTypesCollection;

        #endregion

        #region "Constructors"

        /// <summary>
        /// Leaves every field at its default, so exports are non-compliant and the application type
        /// is the enum default until the properties are set.
        /// </summary>
        public BPMNXPDLAdapter()
        {
        }

        /// <summary>
        /// Only the application type is stored; all other fields keep the same defaults as with the
        /// parameterless constructor.
        /// </summary>
        public BPMNXPDLAdapter(ApplicationType applicationType)
        {

            this._applicationType = applicationType;
        }

        #endregion

        #region "Public Properties"

        /// <summary>
        /// Gets or sets the application type.
        /// </summary>
        /// <value>The type of the application.</value>
        public ApplicationType ApplicationType
        {
            get
            {
                return this._applicationType;
            }
            set
            {
                this._applicationType = value;
            }
        }

        public CustomPropertyManager CustomProperties
        {
            get { return this._customProperties; }
            set { this._customProperties = value; }
        }

        public List<BPMN.Participant> ParticipantList
        {
            get
            {
                return _participantList;
            }
            set
            {
                _participantList = value;
            }
        }

        /// <summary>
        /// Set this before calling CreateXPDLPackageFromBPMNDiagram; the private helpers read the
        /// field during export instead of taking it as a parameter.
        /// </summary>
        public bool XpdlCompliant
        {
            get
            {
                return _xpdlCompliant;
            }

            set
            {
                _xpdlCompliant = value;
            }
        }

        public CustomArtifactTypeCollection CustomArtifactTypesCollection
        {
            get
            {
                return _customArtifactTypesCollection;
            }

            set
            {
                _customArtifactTypesCollection = value;
            }
        }
        #endregion

        /// <summary>
        /// Create a XPDL package from a BPMN diagram
        /// </summary>
        /// <param name="diagram"></param>
        /// <returns></returns>
        public PackageType CreateXPDLPackageFromBPMNDiagram(BusinessProcessDiagram diagram, BusinessProcessDiagram defaultDiagram)
        {
            // A null diagram is not an error: this empty package is returned with every property
            // unset.
            PackageType xpdlPackage = new PackageType();

            if (diagram != null)
            {
                //XPDL General Properties
                xpdlPackage.Id = diagram.Id.ToString();
                xpdlPackage.Name = diagram.Name;

                //XPDL Advanced properties
                xpdlPackage.PackageHeader = createPackageHeader(diagram);
                // Author and version come from the diagram here, unlike process headers, which get
                // empty strings.
                xpdlPackage.RedefinableHeader = createRedefinableHeader(diagram.Author, diagram.Version);

                //External packages. This feature is not supported in BPMN so an empty prop is sent.
                xpdlPackage.ExternalPackages = new ExternalPackages();

                //XPDL General Properties
                xpdlPackage.OnlyOneProcess = diagram.IsOnlyOneProcess;
                xpdlPackage.OnlyOneProcessSpecified = true;

                //XPDL Pools
                xpdlPackage.Pools = new Pools();
                // Pools are written before processes and point to them only by the process Id
                // string, so the two arrays are built independently.
                xpdlPackage.Pools.Pool = createPools(diagram);

                //Create collections to use as buffer while creating the whole document.
                //To create a process we need its message flows and artifacts. Create them here and pass them as parameter.
                ArrayList messageFlows = new ArrayList();
                // These three lists are shared by every pool's process. createElements appends to
                // them while walking elements, and they are turned into arrays only after all
                // processes are done.
                ArrayList associations = new ArrayList();
                ArrayList artifacts = new ArrayList();

                //XPDL Processes
                xpdlPackage.WorkflowProcesses = new WorkflowProcesses();
                // createProcesses must run before createGroups and before the three buffers are
                // converted, because it is what fills them.
                xpdlPackage.WorkflowProcesses.WorkflowProcess = createProcesses(diagram, messageFlows, associations, artifacts);


                //XPDL Groups.
                createGroups(diagram, artifacts);

                //XPDL MessageFlows
                xpdlPackage.MessageFlows = new MessageFlows();
                // createGroups was given the artifacts buffer just before this, so group artifacts
                // end up in the same Artifacts array as those found inside processes.
                // ToArray(Type) throws InvalidCastException if any buffered item does not match
                // the requested type, so helpers must add only matching types to each list.
                xpdlPackage.MessageFlows.MessageFlow = (PrireNor.PM.BusinessEntities.XPDL22.MessageFlow[])messageFlows.ToArray(typeof(PrireNor.PM.BusinessEntities.XPDL22.MessageFlow));

                //XPDL Associations
                xpdlPackage.Associations = new Associations();
                // Associations gathered from every process are written once at package level, not
                // per process.
                xpdlPackage.Associations.Association = (XPDL.Association[])associations.ToArray(typeof(XPDL.Association));

                //XPDL Artifacts
                xpdlPackage.Artifacts = new Artifacts();
                xpdlPackage.Artifacts.Artifact = (PrireNor.PM.BusinessEntities.XPDL22.Artifact[])artifacts.ToArray(typeof(PrireNor.PM.BusinessEntities.XPDL22.Artifact));

                //XPDL Participants
                xpdlPackage.Participants = new Participants();

                // The diagram's extended attributes are saved before createParticipants runs; that
                // call receives both diagrams and the package being built.
                xpdlPackage.ExtendedAttributes = this.SaveExtendedAttributes(diagram);

                // The Participants container is created empty just above so this call has a holder
                // to work with; it also gets defaultDiagram besides the source diagram.
                createParticipants(diagram, defaultDiagram, xpdlPackage);
            }
            return xpdlPackage;
        }

        /// <summary>
        /// Creates a BPMN diagram from a XPDL Package.
        /// </summary>
        /// <param name="packageType">XPDL package.</param>
        /// <returns>A buisness process diagram.</returns>
        public BusinessProcessDiagram CreateBPMNDiagramFromXPDLPackage(PackageType packageType, BusinessProcessDiagram defaultDiagram)
        {
            // The diagram is created before the checks, but is dropped if either check throws.
            BusinessProcessDiagram bpmnDiagram = new BusinessProcessDiagram();

            if (packageType == null)
            {
                // A null package is reported with a different exception from a package that exists
                // but holds no processes.
                throw new CannotLoadPackageException();
            }

            if (packageType.WorkflowProcesses == null
                || packageType.WorkflowProcesses.WorkflowProcess == null
                || packageType.WorkflowProcesses.WorkflowProcess.Length == 0)
            {
                // A package counts as an empty document when the WorkflowProcesses container is
                // missing, its array is null, or the array has zero length. Pools and participants
                // alone are not enough to import.
                throw new EmptyDocumentException();
            }

            //Definition attributes - Load definition Id and Name
            processPackageHeader(bpmnDiagram, packageType);

            //Load Participants to retrieve its type
            processParticipants(bpmnDiagram, packageType);

            //Process pools and its processes, if the diagram is empty then there are no pools. We need to create a default one.
            processPools(bpmnDiagram, defaultDiagram, packageType);

            //Load the elements inside each pool of the diagram.
            processElements(bpmnDiagram, packageType);

            //Load the sequence flows for the pools
            processSequenceFlows(bpmnDiagram, packageType);

            //Load message flows for the diagram
            processMessageFlows(bpmnDiagram, packageType);

            //Artifacts are readed after connecting objects because data object needs reference for artifacts
            processArtifacts(bpmnDiagram, packageType);

            //Process group artifact
            processGroups(bpmnDiagram, packageType);

            //Create relationed objects references after the objects have been created.
            processAssociations(bpmnDiagram, packageType);

            //Input and output parameters
            processInputAndOutputSets(bpmnDiagram, packageType);
            
            //Reference activities - Tasks
            relateReferenceTasks(bpmnDiagram, packageType);

            //Reference activities - Subprocess collapsed
            relateReferenceSubProcess(bpmnDiagram, packageType);

            //Related source ref with events to set intermediate events type
            relateIntermediateEvents(bpmnDiagram, packageType);

            //It is neccessary to update IsThrow property
            UpdateLinkEventsIsThrowProperty(bpmnDiagram);

            //Load extended attributes
            LoadExtendedAttributes(bpmnDiagram, packageType);

            // Returned only after every step has run on this same instance. Each step builds on
            // objects added by earlier ones, so the order above is a requirement; moving a step
            // earlier risks referring to objects not yet created.
            return bpmnDiagram;
        }

        #region "XPDL Package"

        /// <summary>
        /// Creates the package header.
        /// </summary>
        /// <param name="diagram">Business process diagram.</param>
        /// <returns>A package header.</returns>
        private PackageHeader createPackageHeader(BusinessProcessDiagram diagram)
        {
            PackageHeader packageHeader = new PackageHeader();

            packageHeader.XPDLVersion = new XPDLVersion();
            packageHeader.XPDLVersion.Value = XpdlVersion;

            packageHeader.Vendor = new Vendor();
            packageHeader.Vendor.Value = PrireNorVendor;

            packageHeader.Created = new Created();
            // Stamped with the current local time at export, so two exports of one diagram differ
            // here; the Local mode writes the value with the machine's UTC offset appended.
            packageHeader.Created.Value = System.Xml.XmlConvert.ToString(DateTime.Now, System.Xml.XmlDateTimeSerializationMode.Local);

            packageHeader.Description = new Description();
            // The diagram name serves as the header description, so it appears both here and as
            // the package Name.
            packageHeader.Description.Value = diagram.Name;

            packageHeader.Documentation = new();
            packageHeader.Documentation.Value = diagram.Documentation;

            if (!this._xpdlCompliant)
            {
                // Only non-compliant exports carry the diagram's creation version and a fixed
                // version string; compliant exports leave both unset.
                packageHeader.CreationVersion = diagram.CreationVersion;
                packageHeader.Version = "2.5.1.1";
            }

            return packageHeader;
        }

        /// <summary>
        /// Creates the redefinable header.
        /// </summary>
        /// <param name="autor">The author.</param>
        /// <param name="version">The version.</param>
        /// <returns>Returns a redefinable header.</returns>
        private RedefinableHeader createRedefinableHeader(string autor, string version)
        {
            RedefinableHeader redefinableHeader = new RedefinableHeader();

            redefinableHeader.Author = new Author();
            redefinableHeader.Author.Value = autor;

            redefinableHeader.Version = new XPDL.Version();
            redefinableHeader.Version.Value = version;

            redefinableHeader.Countrykey = new Countrykey();
            // The same constant country key is used for every header, whatever author or version
            // is passed.
            redefinableHeader.Countrykey.Value = CountryKey;

            return redefinableHeader;
        }
        #endregion

        #region "XPDL Pools"

        /// <summary>
        /// Creates the pools.
        /// </summary>
        /// <param name="diagram">Business process diagram.</param>
        /// <returns>A list of XPDL pools contained in the diagram.</returns>
        private XPDL.Pool[] createPools(BusinessProcessDiagram diagram)
        {
            ArrayList pools = new ArrayList();
            foreach (BPMN.Pool pool in diagram.Pools)
            {
                pools.Add(createPool(pool));
            }
            // Pools keep the order of diagram.Pools; a diagram without pools yields a zero-length
            // array, not null.
            return (XPDL.Pool[])pools.ToArray(typeof(XPDL.Pool));
        }

        /// <summary>
        /// Creates the pool.
        /// </summary>
        /// <param name="pool">The pool.</param>
        /// <returns>A XPDL pool.</returns>
        private XPDL.Pool createPool(BPMN.Pool pool)
        {
            XPDL.Pool xpdlPool = new XPDL.Pool();

            xpdlPool.Id = pool.Id.ToString();
            xpdlPool.Name = pool.Name;

            xpdlPool.BoundaryVisible = pool.BoundaryVisible;

            if (pool.ParticipantRef != null)
            {
                // Participant and Process are left unset when the pool lacks that reference,
                // instead of being written as an empty id.
                xpdlPool.Participant = pool.ParticipantRef.Id.ToString();
            }

            if (pool.ProcessRef != null)
            {
                xpdlPool.Process = pool.ProcessRef.Id.ToString();
            }

            // Every pool is exported as horizontal; no orientation is read from the BPMN pool.
            xpdlPool.Orientation = PoolOrientation.Horizontal;

            //Get node graphics info from pool
            NodeGraphicsInfo nodeGraphicsInfo = new NodeGraphicsInfo();
            nodeGraphicsInfo.ToolId = PrireNorToolId;

            Coordinates coordinates = new Coordinates();
            // Position and size are copied straight from the pool's graphical properties, with
            // each Specified flag set so the values count as present.
            coordinates.XCoordinate = ((GraphicalElement)pool).GraphicalProperties.X;
            coordinates.XCoordinateSpecified = true;
            coordinates.YCoordinate = ((GraphicalElement)pool).GraphicalProperties.Y;
            coordinates.YCoordinateSpecified = true;
            nodeGraphicsInfo.Coordinates = new Coordinates();
            nodeGraphicsInfo.Coordinates = coordinates;

            nodeGraphicsInfo.Width = ((GraphicalElement)pool).GraphicalProperties.Width;
            nodeGraphicsInfo.WidthSpecified = true;
            nodeGraphicsInfo.Height = ((GraphicalElement)pool).GraphicalProperties.Height;
            nodeGraphicsInfo.HeightSpecified = true;
            // Colors are stored as the decimal string of the signed ARGB integer. Opaque white,
            // for example, has ARGB 0xFFFFFFFF and is written as -1.
            nodeGraphicsInfo.BorderColor = ((GraphicalElement)pool).GraphicalProperties.BorderColor.ToArgb().ToString();
            nodeGraphicsInfo.FillColor = ((GraphicalElement)pool).GraphicalProperties.BackgroundColor.ToArgb().ToString();
            // Null when XpdlCompliant is set, so compliant exports carry no font for the pool.
            nodeGraphicsInfo.Formatting = createFormatting(((GraphicalElement)pool).GraphicalProperties.Formatting);

            xpdlPool.NodeGraphicsInfos = new NodeGraphicsInfos();
            xpdlPool.NodeGraphicsInfos.NodeGraphicsInfo = new NodeGraphicsInfo[] { nodeGraphicsInfo };

            //Lanes
            xpdlPool.Lanes = new Lanes();
            // Nested lanes are flattened into one array by the recursive overload below.
            xpdlPool.Lanes.Lane = createLanes(pool);

            //If XPDL is not compliant then export milestones.
            if (!this._xpdlCompliant)
            {
                // Milestones stays null when the pool has none, instead of being an empty
                // container.
                if( pool.Milestones.Count > 0 )
                {
                    xpdlPool.Milestones = new Milestones();
                    xpdlPool.Milestones.Milestone = createMilestones( pool );
                }
            }

            return xpdlPool;
        }

        /// <summary>
        /// Creates the XPDL font from the element formatting.
        /// </summary>
        /// <param name="bpmnFormatting">The element formatting.</param>
        /// <returns>A XPDL font, or null when the XPDL must be compliant.</returns>
        private PrireNor.PM.BusinessEntities.XPDL22.Font createFormatting(Formatting bpmnFormatting)
        {
            // Compliant exports drop all font data; callers assign the null result straight to
            // Formatting.
            if (!this._xpdlCompliant)
            {
                PrireNor.PM.BusinessEntities.XPDL22.Font font = new PrireNor.PM.BusinessEntities.XPDL22.Font();
                font.Alignment = bpmnFormatting.Alignment.ToString();
                font.Bold = bpmnFormatting.Bold;
                // Font color uses the same signed ARGB integer as node colors, but is kept as a
                // number instead of a string.
                font.ColorFont = bpmnFormatting.ColorFont.ToArgb();
                font.FontName = bpmnFormatting.FontName;
                font.Italic = bpmnFormatting.Italic;
                // Convert.ToInt16 throws OverflowException for sizes outside the short range. If
                // SizeFont is a floating value, it is rounded to the nearest integer with halves
                // going to the even one, so 10.5 becomes 10.
                font.SizeFont = Convert.ToInt16(bpmnFormatting.SizeFont);
                font.Strikeout = bpmnFormatting.Strikeout;
                font.Underline = bpmnFormatting.Underline;
                return font;
            }

            return null;
        }

        /// <summary>
        /// Creates the lanes.
        /// </summary>
        /// <param name="pool">The pool.</param>
        /// <returns>A XPDL Lanes array for pool.</returns>
        private PrireNor.PM.BusinessEntities.XPDL22.Lane[] createLanes(BPMN.Pool pool)
        {
            ArrayList xpdlLanes = new ArrayList();

            foreach (BPMN.Lane lane in pool.Lanes)
            {
                // Top-level lanes pass null as the parent, so their ParentLane stays unset.
                createLanes(pool, lane, null, xpdlLanes);
            }

            return (PrireNor.PM.BusinessEntities.XPDL22.Lane[])xpdlLanes.ToArray(typeof(PrireNor.PM.BusinessEntities.XPDL22.Lane));
        }

        /// <summary>
        /// Creates the lanes.
        /// </summary>
        /// <param name="pool">The pool.</param>
        /// <param name="lane">The lane.</param>
        /// <param name="parentLane">The parent lane.</param>
        /// <param name="xpdlLaneCollection">The XPDL lane collection.</param>
        private void createLanes(BPMN.Pool pool, BPMN.Lane lane, BPMN.Lane parentLane, ArrayList xpdlLaneCollection)
        {
            // Children are converted before the lane itself, so the flat list is post-order: lane
            // A holding B, which holds C, yields C, B, A. Every lane, with or without children, is
            // still added exactly once by the block below.
            if (lane.Lanes.Count > 0)
            {
                foreach (BPMN.Lane childLane in lane.Lanes)
                {
                    createLanes(pool, childLane, lane, xpdlLaneCollection);
                }
            }

            {
                PrireNor.PM.BusinessEntities.XPDL22.Lane xpdlLane = createLane(pool, lane, parentLane);
                // Extended attributes are attached here, not in createLane, so createLane on its
                // own returns a lane without them.
                xpdlLane.ExtendedAttributes = this.SaveExtendedAttributes(lane);
                xpdlLaneCollection.Add(xpdlLane);
            }
        }

        /// <summary>
        /// Creates the lane.
        /// </summary>
        /// <param name="pool">The pool.</param>
        /// <param name="lane">The lane.</param>
        /// <param name="parentLane">The parent lane.</param>
        /// <returns>A Lane from XPDL.</returns>
        private PrireNor.PM.BusinessEntities.XPDL22.Lane createLane(BPMN.Pool pool, BPMN.Lane lane, BPMN.Lane parentLane)
        {
            PrireNor.PM.BusinessEntities.XPDL22.Lane xpdlLane = new PrireNor.PM.BusinessEntities.XPDL22.Lane();

            xpdlLane.Id = lane.Id.ToString();
            xpdlLane.Name = lane.Name;
            // ParentPool is set even for nested lanes; ParentLane below also records the direct
            // parent.
            xpdlLane.ParentPool = pool.Id.ToString();
            xpdlLane.Documentation = new();
            xpdlLane.Documentation.Value = lane.Documentation;
            if (parentLane != null)
            {
                xpdlLane.ParentLane = parentLane.Id.ToString();
            }

            xpdlLane.NodeGraphicsInfos = new NodeGraphicsInfos();
            xpdlLane.NodeGraphicsInfos.NodeGraphicsInfo = new NodeGraphicsInfo[] { getElementGraphicsInfo(lane) };
            // Replaces the formatting on the single graphics entry from getElementGraphicsInfo
            // with this lane's font, or with null when compliant.
            xpdlLane.NodeGraphicsInfos.NodeGraphicsInfo[0].Formatting = createFormatting(lane.GraphicalProperties.Formatting);

            return xpdlLane;
        }

        /// <summary>
        /// Create XPDL milestone from pool milestone.
        /// </summary>
        /// <param name="pool">Parent pool.</param>
        /// <returns>Returns a colletion of XPDL milestone objects.</returns>
        private XPDL.Milestone[] createMilestones(BPMN.Pool pool)
        {
            List<XPDL.Milestone> resultado = new List<XPDL.Milestone>();
            foreach (PrireNor.PM.BusinessEntities.BPMN.Milestone milestone in pool.Milestones)
            {
                // Milestones keep their order from pool.Milestones; the caller only invokes this
                // when there is at least one.
                resultado.Add(createMilestone(pool, milestone));
            }

            return resultado.ToArray();
        }

        /// <summary>
        /// Creates a single milestone.
        /// </summary>
        /// <param name="pool">Parent pool.</param>
        /// <param name="milestone">Milestone information.</param>
        /// <returns>Returns a XPDL milestone object from pool milestones.</returns>
        private XPDL.Milestone createMilestone(BPMN.Pool pool, PrireNor.PM.BusinessEntities.BPMN.Milestone milestone)
        {
            XPDL.Milestone xpdlMilestone = new XPDL.Milestone();
            xpdlMilestone.Id = milestone.Id.ToString();
            xpdlMilestone.Name = milestone.Name;

            // Each milestone records its owning pool by id, the same way lanes do.
            xpdlMilestone.ParentPool = pool.Id.ToString();
            xpdlMilestone.Documentation = new();
            xpdlMilestone.Documentation.Value = milestone.Documentation;

            xpdlMilestone.NodeGraphicsInfos = new NodeGraphicsInfos();
            xpdlMilestone.NodeGraphicsInfos.NodeGraphicsInfo = new NodeGraphicsInfo[] { getElementGraphicsInfo(milestone) };
            xpdlMilestone.NodeGraphicsInfos.NodeGraphicsInfo[0].Formatting = createFormatting(milestone.GraphicalProperties.Formatting);

            xpdlMilestone.ExtendedAttributes = this.SaveExtendedAttributes(milestone);
            return xpdlMilestone;
        }
        #endregion
        
        #region "XPDL Processes"

        /// <summary>
        /// Creates the processes.
        /// </summary>
        /// <param name="diagram">Business process diagram.</param>
        /// <param name="xpdlMessageFlows">The XPDL message flows.</param>
        /// <param name="xpdlAssociations"></param>
        /// <param name="xpdlArtifacts"></param>
        /// <returns>A collection of processes related with a diagram.</returns>
        private ProcessType[] createProcesses(BusinessProcessDiagram diagram, ArrayList xpdlMessageFlows, ArrayList xpdlAssociations, ArrayList xpdlArtifacts)
        {
            // Each pool contributes one process, taken from its ProcessRef. createProcess reads
            // that reference's Id, so every pool passed here needs a non-null ProcessRef, even
            // though createPool accepts a null one.
            ArrayList processes = new ArrayList();
            foreach (BPMN.Pool pool in diagram.Pools)
            {
                // The returned process is ignored here because createProcess also appends it to
                // processes.
                createProcess(pool.ProcessRef, pool, processes, xpdlMessageFlows, xpdlAssociations, xpdlArtifacts);
            }

            return (ProcessType[])processes.ToArray(typeof(ProcessType));
        }

        /// <summary>
        /// Creates the process.
        /// </summary>
        /// <param name="process">The process.</param>
        /// <param name="pool">The pool.</param>
        /// <param name="xpdlProcesses">The XPDL processes.</param>
        /// <param name="xpdlMessageFlows">The XPDL message flows.</param>
        /// <param name="xpdlAssociations">The XPDL associations.</param>
        /// <param name="xpdlArtifacts"></param>
        /// <returns>A XPDL process entity.</returns>
        private ProcessType createProcess(BPMN.Process process, BPMN.Pool pool, ArrayList xpdlProcesses, ArrayList xpdlMessageFlows, ArrayList xpdlAssociations, ArrayList xpdlArtifacts)
        {
            ProcessType xpdlProcess = new ProcessType();
            xpdlProcess.Id = process.Id.ToString();
            // Falls back to the pool name when the process name is null or empty; an unnamed
            // process in a pool named Orders is exported as Orders.
            xpdlProcess.Name = string.IsNullOrEmpty(process.Name) ? pool.Name : process.Name;

            // The process takes its extended attributes from the pool, not from the process
            // object.
            xpdlProcess.ExtendedAttributes = this.SaveExtendedAttributes(pool);

            ProcessHeader processHeader = new ProcessHeader();
            processHeader.Created = new Created();
            processHeader.Created.Value = System.Xml.XmlConvert.ToString(DateTime.Now, System.Xml.XmlDateTimeSerializationMode.Local);
            processHeader.Description = new Description();
            // This changes the BPMN model itself: the process's Documentation is replaced by the
            // pool's before being written as the description, so export has a side effect on the
            // source diagram.
            process.Documentation = pool.Documentation;
            processHeader.Description.Value = process.Documentation;
            xpdlProcess.ProcessHeader = processHeader;

            // Process headers get an empty author and version, unlike the package header.
            xpdlProcess.RedefinableHeader = createRedefinableHeader(string.Empty, string.Empty);

            ArrayList xpdlActivities = new ArrayList();
            ArrayList xpdlActivitySets = new ArrayList();
            ArrayList xpdlTransitions = new ArrayList();
            // Activities, activity sets and transitions are local to this process, while message
            // flows, associations and artifacts go into the package-wide buffers.
            createElements(process.GraphicalElements, xpdlActivities, xpdlActivitySets, xpdlTransitions, xpdlMessageFlows, xpdlAssociations, xpdlArtifacts);

            xpdlProcess.Activities = new Activities();
            xpdlProcess.Activities.Activity = (XPDL.Activity[])xpdlActivities.ToArray(typeof(XPDL.Activity));

            xpdlProcess.ActivitySets = new ActivitySets();
            xpdlProcess.ActivitySets.ActivitySet = (ActivitySet[])xpdlActivitySets.ToArray(typeof(ActivitySet));

            xpdlProcess.Transitions = new Transitions();
            xpdlProcess.Transitions.Transition = (Transition[])xpdlTransitions.ToArray(typeof(Transition));

            // createProcesses relies on this append to collect the result.
            xpdlProcesses.Add(xpdlProcess);

            return xpdlProcess;
        }

        /// <summary>
        /// Creates the XPDL  element collections.
        /// </summary>
        /// <param name="graphicalElements">Graphical elements.</param>
        /// <param name="processActivities">The process activities.</param>
        /// <param name="activitySets">The activity sets.</param>
        /// <param name="transitions">The transitions.</param>
        /// <param name="messageFlows">The message flows.</param>
        /// <param name="associations"></param>
        /// <param name="artifacts"></param>
        private void createElements(List<GraphicalElement> graphicalElements, ArrayList processActivities, ArrayList activitySets, ArrayList transitions, ArrayList messageFlows, ArrayList associations, ArrayList artifacts)
        {
            // Elements are handled in list order; one that is not a flow object, connecting object
            // or artifact is skipped without error.
            foreach (GraphicalElement graphicalElement in graphicalElements)
            {
                //Flow Objects are treated like xpdl activities
                if (graphicalElement is FlowObject)
                {
                    FlowObject flowObject = graphicalElement as FlowObject;
                    XPDL.Activity xpdlActivity = new XPDL.Activity();
                    xpdlActivity.Id = flowObject.Id.ToString();
                    // A null name becomes an empty string. The documentation is copied into both
                    // Documentation and Description below.
                    xpdlActivity.Name = ((BPMNElement)flowObject).Name == null ? string.Empty : ((BPMNElement)flowObject).Name;
                    xpdlActivity.Documentation = new();
                    xpdlActivity.Documentation.Value = ((BPMNElement)graphicalElement).Documentation;

                    xpdlActivity.Description = new Description();
                    xpdlActivity.Description.Value = ((BPMNElement)graphicalElement).Documentation;
                    xpdlActivity.ExtendedAttributes = this.SaveExtendedAttributes(flowObject);

                    // Only BPMN activities carry loop settings, performers and input/output sets;
                    // other flow objects skip this block.
                    if (flowObject is BPMN.Activity)
                    {
                        BPMN.Activity activity = flowObject as BPMN.Activity;

                        //Loop properties
                        setLoopPropertiesToXPDL(activity, xpdlActivity);

                        //Performers
                        xpdlActivity.Performers = new Performers();
                        // The array is sized to the performer count, so an activity with no
                        // performers gets a zero-length array rather than null. Each performer
                        // value is copied as it is.
                        xpdlActivity.Performers.Performer = new Performer[activity.Performers.Count];
                        for (int performerIndex = 0; performerIndex < activity.Performers.Count; performerIndex++)
                        {
                            xpdlActivity.Performers.Performer[performerIndex] = new Performer();
                            xpdlActivity.Performers.Performer[performerIndex].Value = activity.Performers[performerIndex];
                        }

                        setInputAndOutputSets(xpdlActivity, activity);
                    }

                    // Subprocesses receive the activity sets list and the package buffers, which
                    // createActivity does not get; every other flow object goes through
                    // createActivity.
                    if (flowObject is SubProcess)
                    {
                        createSubProcess((SubProcess)flowObject, xpdlActivity, activitySets, messageFlows, associations, artifacts);
                    }
                    else
                    {
                        createActivity(flowObject, xpdlActivity);
                    }

                    // Runs after the type-specific step, on the same XPDL activity, for every flow
                    // object including subprocesses.
                    saveBPMNProperties(flowObject, xpdlActivity);

                    // The activity is added only once all of its parts are filled in.
                    processActivities.Add(xpdlActivity);
                }
                else if (graphicalElement is ConnectingObject)
                {
                    // Connecting objects do not become activities; this call receives the
                    // transitions, message flows and associations lists instead.
                    createConnectingObject((ConnectingObject)graphicalElement, transitions, messageFlows, associations);
                }
                else if (graphicalElement is BPMN.Artifact)
                {
                    BPMN.Artifact artifact = graphicalElement as BPMN.Artifact;
                    // Artifacts receive every collection, including the process activities and
                    // activity sets, not just the artifacts buffer.
                    createArtifact(artifact, processActivities, activitySets, transitions, messageFlows, associations, artifacts);

                }
            }
        }

        #endregion
    }
}
