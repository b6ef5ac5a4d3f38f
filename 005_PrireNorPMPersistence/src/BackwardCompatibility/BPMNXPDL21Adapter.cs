/*
 * Converts between a BPMN business process diagram and an XPDL 2.1 package object model, in both
 * directions. Export builds the package header, then the pools with their flattened lanes and
 * milestones, then one XPDL process per pool. While walking each process's elements it fills
 * shared lists of message flows, associations and artifacts, and these become package-level arrays
 * at the end. Import checks the package and then runs a fixed chain of process and relate passes
 * over one new diagram. The instance field _xpdlCompliant decides whether tool-specific output
 * such as fonts, milestones and header versions is written, and _participantList supplies the
 * exported participants.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.Exceptions;
using PrireNor.PM.BusinessEntities.XPDL;

using BPMN = PrireNor.PM.BusinessEntities.BPMN;
using XPDLFontType = PrireNor.PM.BusinessEntities.XPDL22.Font;
using Lane = PrireNor.PM.BusinessEntities.XPDL.Lane;
using Participants = PrireNor.PM.BusinessEntities.XPDL.Participants;
using ApplicationType = PrireNor.PM.BusinessEntities.ApplicationType;
using ActivitySet = PrireNor.PM.BusinessEntities.XPDL.ActivitySet;
using ActivitySets = PrireNor.PM.BusinessEntities.XPDL.ActivitySets;
using Artifact = PrireNor.PM.BusinessEntities.XPDL.Artifact;
using Artifacts = PrireNor.PM.BusinessEntities.XPDL.Artifacts;
using Created = PrireNor.PM.BusinessEntities.XPDL22.Created;
using Lanes = PrireNor.PM.BusinessEntities.XPDL.Lanes;
using MessageFlow = PrireNor.PM.BusinessEntities.XPDL.MessageFlow;
using MessageFlows = PrireNor.PM.BusinessEntities.XPDL.MessageFlows;
using NodeGraphicsInfo = PrireNor.PM.BusinessEntities.XPDL.NodeGraphicsInfo;
using NodeGraphicsInfos = PrireNor.PM.BusinessEntities.XPDL.NodeGraphicsInfos;
using Performer = PrireNor.PM.BusinessEntities.XPDL22.Performer;
using Performers = PrireNor.PM.BusinessEntities.XPDL.Performers;
using Transition = PrireNor.PM.BusinessEntities.XPDL.Transition;
using Transitions = PrireNor.PM.BusinessEntities.XPDL.Transitions;

namespace PrireNor.PM.Persistence.BackwardCompatibility
{
    /// <summary>
    /// This class is a adapter between XPDL 2.1 and a BPMN object.
    /// </summary>
    public partial class BPMNXPDL21Adapter
    {
        #region Constants

        /// <summary>
        /// Written as the XPDLVersion value of every exported package header.
        /// </summary>
        public const string XpdlVersion = "2.1";
        /// <summary>
        /// Used as the Countrykey of every redefinable header, both the package header and the one
        /// given to each process.
        /// </summary>
        public const string CountryKey = "CO";
        /// <summary>
        /// Stamped as ToolId on the NodeGraphicsInfo of every exported pool.
        /// </summary>
        public const string PrireNorToolId = "PrireNor_Process_Modeler";
        public const string PrireNorFormerToolId = "PrireNor_BP_Modeler";
        /// <summary>
        /// Written as the Vendor value of the exported package header.
        /// </summary>
        public const string PrireNorVendor = "Prirenor Process Modeler.";

        public const string TIBCOTooldId = "XPD";
        public const string FujitsuToolId = "Interstage Business Process Manager";

        #endregion

        #region Properties

        private Dictionary<string, Guid> _relationId;

        //Participants
        private List<BPMN.Participant> _participantList;

        //Xpdl Compliant
        private bool _xpdlCompliant;

        //XpdlAppType
        private ApplicationType _applicationType;

        //CustomArtifactsTypes
        private CustomArtifactTypeCollection _customArtifactTypesCollection;

        //ExtendedAttributes
        private ExtendedAttributesHolder<BPMN.ElementType> _extendedAttributes;

        #endregion

        #region Constructor

        /// <summary>
        /// Construtor
        /// </summary>
        public BPMNXPDL21Adapter()
        {
        }

        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="applicationType">Application Type</param>
        public BPMNXPDL21Adapter(ApplicationType applicationType)
        {
            // Only this constructor sets the application type; the parameterless one leaves the
            // field at its default until the property is set.
            _applicationType = applicationType;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the application type.
        /// </summary>
        /// <value>The Application Type.</value>
        public ApplicationType ApplicationType
        {
            get
            {
                return _applicationType;
            }
            set
            {
                _applicationType = value;
            }
        }

        /// <summary>
        /// Gets or sets the extended attributes.
        /// </summary>
        public ExtendedAttributesHolder<BPMN.ElementType> ExtendedAttributes
        {
            get
            {
                return _extendedAttributes;
            }
            set
            {
                _extendedAttributes = value;
            }
        }

        /// <summary>
        /// Gets or sets the participant list.
        /// </summary>
        /// <value>The participant list.</value>
        public List<BPMN.Participant> ParticipantList
        {
            // Export reads this list, not the diagram, for the package participants. Set it before
            // calling CreateXPDLPackageFromBPMNDiagram; a null list exports an empty participant
            // array.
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
        /// Gets or sets a value indicating whether this instance should be export using XPDL 2.1 specification only.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if the this instance should be export using XPDL 2.1 specification; otherwise, <c>false</c>.
        /// </value>
        public bool XpdlCompliant
        {
            // False by default, which allows extra output: CreationVersion and Version in the
            // package header, font formatting on pools, lanes and milestones, and pool milestones.
            // True leaves all of these out.
            get
            {
                return _xpdlCompliant;
            }
            set
            {
                _xpdlCompliant = value;
            }
        }

        /// <summary>
        /// Gets the custom artifact types collection.
        /// </summary>
        /// <value>The custom artifact types collection.</value>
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
        
        #region CreateXPDLPackageFromBPMNDiagram

        /// <summary>
        /// Creates the X P D L package from BPMN diagram.
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        /// <returns></returns>
        public PackageType CreateXPDLPackageFromBPMNDiagram(BPMN.BusinessProcessDiagram diagram, BPMN.BusinessProcessDiagram defaultDiagram)
        {
            // A null diagram does not throw; the caller gets an empty PackageType with no header,
            // pools or processes.
            PackageType packageType = new PackageType();
            if (diagram != null)
            {
                // The diagram Guid becomes the package Id in its default string form, e.g.
                // "0f8fad5b-d9cb-469f-a165-70867728950e".
                packageType.Id = diagram.Id.ToString();
                packageType.Name = diagram.Name;

                packageType.PackageHeader = createPackageHeader(diagram);
                // The package's redefinable header takes author and version from the diagram;
                // processes later get the same header shape with empty author and version.
                packageType.RedefinableHeader = createRedefinableHeader(diagram.Author, diagram.Version);
                packageType.ExternalPackages = new ExternalPackages();

                packageType.OnlyOneProcess = diagram.IsOnlyOneProcess;
                // Set to true so that OnlyOneProcess counts as present even when it is false;
                // otherwise a false value could not be told apart from an absent one.
                packageType.OnlyOneProcessSpecified = true;

                packageType.Pools = new Pools();
                // Pools are written before processes. Each pool's Process attribute holds the Guid
                // string of its ProcessRef, which is the same string createProcess writes as that
                // process's Id.
                packageType.Pools.Pool = createPools(diagram);

                // These three lists are shared across every pool's process and are passed down
                // into elements, subprocesses and artifacts. XPDL holds message flows,
                // associations and artifacts at package level, so they are gathered here and
                // turned into arrays afterwards.
                ArrayList xpdlMessageFlows = new ArrayList();
                ArrayList xpdlAssociations = new ArrayList();
                ArrayList xpdlArtifacts = new ArrayList();

                packageType.WorkflowProcesses = new WorkflowProcesses();
                packageType.WorkflowProcesses.WorkflowProcess = createProcesses(diagram, xpdlMessageFlows, xpdlAssociations, xpdlArtifacts);

                // createGroups receives the same artifact list, so it must run before that list is
                // turned into an array below, or the groups would be lost.
                createGroups(diagram, xpdlArtifacts);

                packageType.MessageFlows = new MessageFlows();
                // ToArray(typeof(...)) builds a typed array from the untyped list. An empty list
                // gives a zero-length array, not null.
                packageType.MessageFlows.MessageFlow = (MessageFlow[])xpdlMessageFlows.ToArray(typeof(MessageFlow));

                packageType.Associations = new Associations();
                packageType.Associations.Association = (Association[]) xpdlAssociations.ToArray(typeof(Association));

                packageType.Artifacts = new Artifacts();
                packageType.Artifacts.Artifact = (Artifact[]) xpdlArtifacts.ToArray(typeof(Artifact));

                // This empty Participants object is replaced by the assignment after the extended
                // attributes are saved.
                packageType.Participants = new Participants();

                packageType.ExtendedAttributes = SaveExtendedAttributes(diagram);

                // The participants come from the _participantList field set on the adapter, not
                // from the diagram being exported.
                packageType.Participants = GetParticipantsXPDL(_participantList);
            }
            return packageType;
        }
        #endregion

        #region CreateBPMNDiagramFromXPDLPackage

        /// <summary>
        /// Creates the B P M N diagram from X P D L package.
        /// </summary>
        /// <param name="packageType">Type of the package.</param>
        /// <returns></returns>
        public BPMN.BusinessProcessDiagram CreateBPMNDiagramFromXPDLPackage(PackageType packageType, BPMN.BusinessProcessDiagram defaultDiagram)
        {
            // The result is created before validation; when either check below throws, it is
            // discarded.
            BPMN.BusinessProcessDiagram diagram = new BPMN.BusinessProcessDiagram();
            // A null package throws CannotLoadPackageException instead of returning an empty
            // diagram.
            if (packageType == null)
            {
                throw new CannotLoadPackageException();
            }
            // EmptyDocumentException covers three cases alike: a missing WorkflowProcesses
            // element, a null process array and a zero-length one.
            if (packageType.WorkflowProcesses == null || packageType.WorkflowProcesses.WorkflowProcess == null || packageType.WorkflowProcesses.WorkflowProcess.Length == 0)
            {
                throw new EmptyDocumentException();
            }

            // The passes run in a fixed order: header and participants, pools, elements, sequence
            // flows, message flows, artifacts, groups and associations. Each later pass receives
            // the diagram as filled by the earlier ones, so keep this order when adding a pass.
            processPackageHeader(diagram, packageType);
            processParticipants(diagram, packageType);
            processPools(diagram, defaultDiagram, packageType);
            processElements(diagram, packageType);
            processSequenceFlows(diagram, packageType);
            processMessageFlows(diagram, packageType);
            processArtifacts(diagram, packageType);
            processGroups(diagram, packageType);
            processAssociations(diagram, packageType);

            // Process inputs and outputs
            processInputAndOutputSets(diagram, packageType);

            // The relate passes run only after every element, flow, artifact and input/output set
            // is on the diagram.
            relateReferenceTasks(diagram, packageType);
            relateReferenceSubProcess(diagram, packageType);
            relateIntermediateEvents(diagram, packageType);

            // Runs after relateIntermediateEvents, so it sees the intermediate events as that pass
            // left them.
            UpdateLinkEventsIsThrowProperty(diagram);

            // Extended attributes are loaded last and keyed by the diagram's Id, which
            // processPackageHeader set earlier in this method.
            LoadExtendedAttributes(diagram.Id, diagram, packageType);

            return diagram;
        }
        #endregion

        #region CreateBPMNParticipantsList
        
        /// <summary>
        /// Creates the BPMN participants list.
        /// </summary>
        /// <param name="participants">The participants.</param>
        /// <returns></returns>
        public List<BPMN.Participant> CreateBPMNParticipantsList(Participants participants)
        {
            // A null Participants object or a null inner array gives an empty list, not null.
            List<BPMN.Participant> participantsList = new List<BPMN.Participant>();
            if(participants != null && participants.Participant != null)
            {
                foreach (PrireNor.PM.BusinessEntities.XPDL.Participant participantType in participants.Participant)
                {
                    BPMN.Participant participant = new BPMN.Participant();
                    // The description is optional; without it, Documentation stays at its default.
                    if (participantType.Description != null)
                    {
                        participant.Documentation = participantType.Description.Value;
                    }
                    // The XPDL string id is turned into the BPMN participant's Id by getId.
                    participant.Id = getId(participantType.Id);
                    // Only USER becomes an Entity. Every other participant type becomes a Role, so
                    // on import all non-user kinds collapse into roles. The name goes onto the
                    // Entity or Role, not onto the participant.
                    if (participantType.ParticipantType.Type == ParticipantTypeType.USER)
                    {
                        BPMN.Entity entity = new BPMN.Entity();
                        entity.Name = participantType.Name;

                        participant.EntityRef = entity;
                    }
                    else
                    {
                        BPMN.Role role = new BPMN.Role();
                        role.Name = participantType.Name;

                        participant.RoleRef = role;
                    }
                    participantsList.Add(participant);
                }
            }

            return participantsList;
        }
        #endregion

        #region GetParticipantsXPDL

        /// <summary>
        /// Gets the participants XPDL.
        /// </summary>
        /// <param name="participantsList">The participants list.</param>
        /// <returns></returns>
        public static Participants GetParticipantsXPDL(List<BPMN.Participant> participantsList)
        {
            
            // Static and independent of instance state, so export can call it without any adapter
            // settings.
            List<PrireNor.PM.BusinessEntities.XPDL.Participant> xpdlParticipants = new List<PrireNor.PM.BusinessEntities.XPDL.Participant>();
            if (participantsList != null)
            {
                foreach (BPMN.Participant participant in participantsList)
                {
                    PrireNor.PM.BusinessEntities.XPDL.Participant xpdlParticipant = new PrireNor.PM.BusinessEntities.XPDL.Participant();
                    // The Guid is written in its default string form, the same form pools use in
                    // their Participant attribute.
                    xpdlParticipant.Id = participant.Id.ToString();
                    
                    // A Description is always created, even when Documentation is null.
                    PrireNor.PM.BusinessEntities.XPDL.Description xpdlDescription = new Description();
                    xpdlDescription.Value = participant.Documentation;
                    xpdlParticipant.Description = xpdlDescription;
                    
                    PrireNor.PM.BusinessEntities.XPDL.ParticipantType xpdlParticipantType = new ParticipantType();
                    // Role maps to ROLE and takes its name from RoleRef; every other participant
                    // type maps to USER and takes its name from EntityRef. With
                    // CreateBPMNParticipantsList this gives Role ↔ ROLE and Entity ↔ USER on a
                    // round trip.
                    if (participant.ParticipantType == BPMN.ParticipantType.Role)
                    {
                        xpdlParticipantType.Type = ParticipantTypeType.ROLE;
                        xpdlParticipant.Name = participant.RoleRef.Name;
                    }
                    else
                    {
                        xpdlParticipantType.Type = ParticipantTypeType.USER;
                        xpdlParticipant.Name = participant.EntityRef.Name;
                    }
                    xpdlParticipant.ParticipantType = xpdlParticipantType;

                    xpdlParticipants.Add(xpdlParticipant);
                }
            }
            // An empty or null input list still produces a Participants object, holding a
            // zero-length array.
            return new Participants
            {
                Participant = xpdlParticipants.ToArray()
            };
        }
        #endregion

        #region XPDL <-> BPMN  Creation

        #region Package Header
        
        /// <summary>
        /// Creates the package header.
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        /// <returns></returns>
        private PackageHeader createPackageHeader(BPMN.BusinessProcessDiagram diagram)
        {
            PackageHeader packageHeader = new PackageHeader();

            packageHeader.XPDLVersion = new XPDLVersion();
            packageHeader.XPDLVersion.Value = XpdlVersion;

            packageHeader.Vendor = new Vendor();
            packageHeader.Vendor.Value = PrireNorVendor;

            packageHeader.Created = new Created();
            // XmlConvert with Local mode writes the creation date with the local offset, e.g.
            // "2010-03-04T09:30:00+01:00" when the local zone is UTC+1.
            packageHeader.Created.Value = XmlConvert.ToString(diagram.CreationDate, XmlDateTimeSerializationMode.Local);

            // ModificationDate is a list of dates, and only its last entry is exported; an empty
            // list leaves the ModificationDate element out. For dates [d1, d2, d3], only d3 is
            // written.
            if (diagram.ModificationDate.Count > 0)
            {
                DateTime modificationDate = diagram.ModificationDate[diagram.ModificationDate.Count - 1];
                packageHeader.ModificationDate = new ModificationDate();
                packageHeader.ModificationDate.Value = XmlConvert.ToString(modificationDate, XmlDateTimeSerializationMode.Local);
            }

            packageHeader.Modifications = new Modifications();
            // The full modification history is written separately from the single ModificationDate
            // above.
            packageHeader.Modifications.Modification = CreateModifications(diagram.Modifications);

            packageHeader.Description = new Description();
            // The header Description holds the diagram name; the diagram's documentation goes into
            // Documentation below.
            packageHeader.Description.Value = diagram.Name;

            packageHeader.Documentation = new();
            packageHeader.Documentation.Value = diagram.Documentation;

            // Only non-compliant exports carry CreationVersion and this fixed Version string.
            if (!_xpdlCompliant)
            {
                packageHeader.CreationVersion = diagram.CreationVersion;
                packageHeader.Version = "2.5.1.1";
            }

            return packageHeader;
        }

        /// <summary>
        /// Creates the redefinable header.
        /// </summary>
        /// <param name="autor">The autor.</param>
        /// <param name="version">The version.</param>
        /// <returns></returns>
        private RedefinableHeader createRedefinableHeader(string autor, string version)
        {
            // Called with the diagram's author and version for the package and with empty strings
            // for each process; the country key is the same constant in both cases.
            RedefinableHeader redefinableHeader = new RedefinableHeader();
            redefinableHeader.Author = new Author();
            redefinableHeader.Author.Value = autor;

            redefinableHeader.Version = new PrireNor.PM.BusinessEntities.XPDL.Version();
            redefinableHeader.Version.Value = version;

            redefinableHeader.Countrykey = new Countrykey();
            redefinableHeader.Countrykey.Value = CountryKey;

            return redefinableHeader;
        }
        #endregion

        #region Pools

        /// <summary>
        /// Creates the pools.
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        /// <returns></returns>
        private Pool[] createPools(BPMN.BusinessProcessDiagram diagram)
        {
            // One XPDL pool per BPMN pool, in the diagram's order; a diagram with no pools gives a
            // zero-length array.
            ArrayList xpdlPools = new ArrayList();
            foreach (BPMN.Pool pool in diagram.Pools)
            {
                xpdlPools.Add(createPool(pool));
            }

            return (Pool[])xpdlPools.ToArray(typeof(Pool));
        }

        /// <summary>
        /// Creates the pool.
        /// </summary>
        /// <param name="pool">The pool.</param>
        /// <returns></returns>
        private Pool createPool(BPMN.Pool pool)
        {
            Pool xpdlPool = new Pool();
            xpdlPool.Id = pool.Id.ToString();
            xpdlPool.Name = pool.Name;
            xpdlPool.BoundaryVisible = pool.BoundaryVisible;

            // The participant and process references are optional here and are written as Guid
            // strings only when they are set.
            if (pool.ParticipantRef != null)
            {
                xpdlPool.Participant = pool.ParticipantRef.Id.ToString();
            }

            if (pool.ProcessRef != null)
            {
                xpdlPool.Process = pool.ProcessRef.Id.ToString();
            }

            // Orientation is always written as Horizontal, whatever the pool's layout.
            xpdlPool.Orientation = PoolOrientation.Horizontal;

            //graphical properties
            NodeGraphicsInfo info = new NodeGraphicsInfo();
            // Pool geometry is built by hand here, while lanes and milestones use
            // getElementGraphicsInfo.
            info.ToolId = PrireNorToolId;

            Coordinates coordinate = new Coordinates();
            coordinate.XCoordinate = pool.GraphicalProperties.X;
            // Each Specified flag is set next to its value so that coordinates and sizes are
            // marked as present even when they are zero.
            coordinate.XCoordinateSpecified = true;
            coordinate.YCoordinate = pool.GraphicalProperties.Y;
            coordinate.YCoordinateSpecified = true;
            info.Coordinates = new Coordinates();
            info.Coordinates = coordinate;
            info.Width = pool.GraphicalProperties.Width;
            info.WidthSpecified = true;
            info.Height = pool.GraphicalProperties.Height;
            info.HeightSpecified = true;
            // Colors are written as the signed ARGB integer in decimal; for example, opaque red
            // (0xFFFF0000) gives ToArgb() = -65536 and is stored as "-65536".
            info.BorderColor = pool.GraphicalProperties.BorderColor.ToArgb().ToString();
            info.FillColor = pool.GraphicalProperties.BackgroundColor.ToArgb().ToString();    
            // In compliant mode createFormatting returns null, so the pool has no Formatting.
            info.Formatting = createFormatting(pool.GraphicalProperties.Formatting);
            

            xpdlPool.NodeGraphicsInfos = new NodeGraphicsInfos();
            xpdlPool.NodeGraphicsInfos.NodeGraphicsInfo = new NodeGraphicsInfo[]{info};

            xpdlPool.Lanes = new Lanes();
            // Nested lanes are flattened into one array; the tree is kept only through each lane's
            // ParentLane id.
            xpdlPool.Lanes.Lane = createLanes(pool);

            //Milestones
            if (!_xpdlCompliant && pool.Milestones.Count > 0)
            {
                xpdlPool.Milestones = new Milestones();
                xpdlPool.Milestones.Milestone = createMilestones(pool);
            }

            return xpdlPool;
        }
      
        /// <summary>
        /// Creates the formatting.
        /// </summary>
        /// <param name="bpmnFormatting">The BPMN formatting.</param>
        /// <returns></returns>
        private XPDLFontType createFormatting(PrireNor.PM.BusinessEntities.Common.Formatting bpmnFormatting)
        {
            // Formatting is tool-specific output; in compliant mode null is returned and callers
            // store that null as-is.
            if(!_xpdlCompliant)
            {
                XPDLFontType xpdlFormatting = new XPDLFontType();
                xpdlFormatting.Alignment = bpmnFormatting.Alignment.ToString();
                xpdlFormatting.Bold = bpmnFormatting.Bold;
                // Unlike the pool colors, the font color is stored as the ARGB integer itself, not
                // as a string.
                xpdlFormatting.ColorFont = bpmnFormatting.ColorFont.ToArgb();
                xpdlFormatting.FontName = bpmnFormatting.FontName;
                xpdlFormatting.Italic = bpmnFormatting.Italic;
                // For a floating-point size, Convert.ToInt16 rounds to the nearest whole number,
                // with halves going to the even neighbour (10.5 gives 10, 11.5 gives 12), and
                // throws OverflowException outside the Int16 range.
                xpdlFormatting.SizeFont = Convert.ToInt16(bpmnFormatting.SizeFont);
                xpdlFormatting.Strikeout = bpmnFormatting.Strikeout;
                xpdlFormatting.Underline = bpmnFormatting.Underline;

                return xpdlFormatting;
            }

            return null;
        }

        /// <summary>
        /// Creates the lanes.
        /// </summary>
        /// <param name="pool">The pool.</param>
        /// <returns></returns>
        private Lane[] createLanes(BPMN.Pool pool)
        {
            // Each top-level lane starts a recursive walk with no parent, so top-level lanes get
            // no ParentLane.
            ArrayList xpdlLanes = new ArrayList();
            foreach (BPMN.Lane lane in pool.Lanes)
            {
                createLanes(pool, lane, null, xpdlLanes);
            }

            return (Lane[])xpdlLanes.ToArray(typeof(Lane));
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
            // The walk is post-order: children are added before their parent. For lane A with
            // children B and C, the output is B, C, A, and B and C both record A's Id as
            // ParentLane.
            if (lane.Lanes.Count > 0)
            {
                foreach (BPMN.Lane childLane in lane.Lanes)
                {
                    createLanes(pool, childLane, lane, xpdlLaneCollection);
                }
            }

            Lane xpdlLane = createLane(pool, lane, parentLane);
            
            // Extended attributes are attached per lane during the walk, after createLane has
            // built the lane.
            xpdlLane.ExtendedAttributes = SaveExtendedAttributes(lane);

            xpdlLaneCollection.Add(xpdlLane);
        }

        /// <summary>
        /// Creates the lane.
        /// </summary>
        /// <param name="pool">The pool.</param>
        /// <param name="lane">The lane.</param>
        /// <param name="parentLane">The parent lane.</param>
        /// <returns></returns>
        private Lane createLane(BPMN.Pool pool, BPMN.Lane lane, BPMN.Lane parentLane)
        {
            Lane xpdlLane = new Lane();
            xpdlLane.Id = lane.Id.ToString();
            xpdlLane.Name = lane.Name;
            // Every lane, however deep it is nested, records the owning pool's Id as ParentPool.
            xpdlLane.ParentPool = pool.Id.ToString();

            xpdlLane.Documentation = new();
            xpdlLane.Documentation.Value = lane.Documentation;

            if (parentLane != null)
            {
                xpdlLane.ParentLane = parentLane.Id.ToString();
            }

            xpdlLane.NodeGraphicsInfos = new NodeGraphicsInfos();
            // The lane has exactly one graphics info entry, so index 0 below is the one just
            // created; its Formatting is replaced after getElementGraphicsInfo returns.
            xpdlLane.NodeGraphicsInfos.NodeGraphicsInfo = new NodeGraphicsInfo[]{ getElementGraphicsInfo(lane) };
            xpdlLane.NodeGraphicsInfos.NodeGraphicsInfo[0].Formatting = createFormatting(lane.GraphicalProperties.Formatting);

            return xpdlLane;
        }


        /// <summary>
        /// Creates the milestones.
        /// </summary>
        /// <param name="pool">The pool.</param>
        /// <returns></returns>
        private Milestone[] createMilestones(BPMN.Pool pool)
        {
            // One XPDL milestone per BPMN milestone, in the pool's order; createPool calls this
            // only when the list is non-empty.
            List<Milestone> xpdlMilestones = new List<Milestone>();
            foreach (BPMN.Milestone milestone in pool.Milestones)
            {
                xpdlMilestones.Add(createMilestone(pool, milestone));
            }
            return xpdlMilestones.ToArray();
        }

        /// <summary>
        /// Creates the milestone.
        /// </summary>
        /// <param name="pool">The pool.</param>
        /// <param name="milestone">The milestone.</param>
        /// <returns></returns>
        private Milestone createMilestone(BPMN.Pool pool, BPMN.Milestone milestone)
        {
            Milestone xpdlMilestone = new Milestone();
            xpdlMilestone.Id = milestone.Id.ToString();
            xpdlMilestone.Name = milestone.Name;
            // Like lanes, milestones record their pool's Id as ParentPool.
            xpdlMilestone.ParentPool = pool.Id.ToString();
            
            xpdlMilestone.Documentation = new();
            xpdlMilestone.Documentation.Value = milestone.Documentation;

            xpdlMilestone.NodeGraphicsInfos = new NodeGraphicsInfos();
            xpdlMilestone.NodeGraphicsInfos.NodeGraphicsInfo = new NodeGraphicsInfo[] { getElementGraphicsInfo(milestone) };
            // Formatting is set on the single graphics info entry after it is built, so in
            // compliant mode it ends up null.
            xpdlMilestone.NodeGraphicsInfos.NodeGraphicsInfo[0].Formatting = createFormatting(milestone.GraphicalProperties.Formatting);

            xpdlMilestone.ExtendedAttributes = SaveExtendedAttributes(milestone);
            return xpdlMilestone;
        }
        #endregion

        #region Processes
        /// <summary>
        /// Creates the processes.
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        /// <param name="xpdlMessageFlows">The XPDL message flows.</param>
        /// <param name="xpdlAssociations">The XPDL associations.</param>
        /// <param name="xpdlArtifacts">The XPDL artifacts.</param>
        /// <returns></returns>
        private ProcessType[] createProcesses(BPMN.BusinessProcessDiagram diagram, ArrayList xpdlMessageFlows, ArrayList xpdlAssociations, ArrayList xpdlArtifacts)
        {
            // Each pool yields one process taken from its ProcessRef. The shared flow, association
            // and artifact lists keep growing across pools. The returned ProcessType is not used
            // here, because createProcess also adds it to xpdlProcesses.
            ArrayList xpdlProcesses = new ArrayList();
            foreach (BPMN.Pool pool in diagram.Pools)
            {
                createProcess(pool.ProcessRef, pool, xpdlProcesses, xpdlMessageFlows, xpdlAssociations, xpdlArtifacts);
            }
            return (ProcessType[])xpdlProcesses.ToArray(typeof(ProcessType));
        }

        /// <summary>
        /// Creates the process.
        /// </summary>
        /// <param name="process">The process.</param>
        /// <param name="pool">The pool.</param>
        /// <param name="xpdlProcesses">The XPDL processes.</param>
        /// <param name="xpdlMessageFlows">The XPDL message flows.</param>
        /// <param name="xpdlAssociations">The XPDL associations.</param>
        /// <param name="xpdlArtifacts">The XPDL artifacts.</param>
        /// <returns></returns>
        private ProcessType createProcess(BPMN.Process process, BPMN.Pool pool, ArrayList xpdlProcesses, ArrayList xpdlMessageFlows, ArrayList xpdlAssociations, ArrayList xpdlArtifacts)
        {
            ProcessType xpdlProcess = new ProcessType();
            // The process Id is the ProcessRef Guid string, the same value the pool's Process
            // attribute holds.
            xpdlProcess.Id = process.Id.ToString();
            //if the process.Name is null or empty then pool name will be taken
            xpdlProcess.Name = string.IsNullOrEmpty(process.Name) ? pool.Name : process.Name;

            #region extended attributes from pool to process

            // The process takes its extended attributes from the pool, not from the BPMN process
            // object.
            xpdlProcess.ExtendedAttributes = SaveExtendedAttributes(pool);
            #endregion
            //Process Header
            ProcessHeader xpdlProcessHeader = new ProcessHeader();
            xpdlProcessHeader.Created = new Created();
            // Created is the time of the export, not the diagram's creation date, so it differs on
            // every export.
            xpdlProcessHeader.Created.Value = XmlConvert.ToString(DateTime.Now, XmlDateTimeSerializationMode.Local);
            //Sets the description for Process
            xpdlProcessHeader.Description = new Description();
            // The pool's documentation is copied onto the BPMN process object itself, so exporting
            // changes the input diagram as well as filling the description.
            process.Documentation = pool.Documentation;
            xpdlProcessHeader.Description.Value = process.Documentation;
            xpdlProcess.ProcessHeader = xpdlProcessHeader;
            // Process headers get empty author and version; only the package header carries the
            // diagram's values.
            xpdlProcess.RedefinableHeader = createRedefinableHeader(string.Empty, string.Empty);

            //Collections for elements
            ArrayList xpdlActivities = new ArrayList();
            // Activity sets and transitions are collected per process. Subprocess contents go into
            // the activity sets through createSubProcess.
            ArrayList xpdlActivitySets = new ArrayList();
            ArrayList xpdlTransitions = new ArrayList();

            createElements(process.GraphicalElements, xpdlActivities, xpdlActivitySets, xpdlTransitions, xpdlMessageFlows, xpdlAssociations, xpdlArtifacts);
            
            xpdlProcess.Activities = new Activities();
            xpdlProcess.Activities.Activity = (Activity[])xpdlActivities.ToArray(typeof(Activity));

            xpdlProcess.ActivitySets = new ActivitySets();
            xpdlProcess.ActivitySets.ActivitySet = (ActivitySet[])xpdlActivitySets.ToArray(typeof(ActivitySet));

            xpdlProcess.Transitions = new Transitions();
            xpdlProcess.Transitions.Transition = (Transition[])xpdlTransitions.ToArray(typeof(Transition));
            
            // The process is both added to the caller's list and returned, so the caller does not
            // need the return value.
            xpdlProcesses.Add(xpdlProcess);

            return xpdlProcess;
        }

        /// <summary>
        /// Creates the elements.
        /// </summary>
        /// <param name="graphicalElements">The graphical elements.</param>
        /// <param name="processActivities">The process activities.</param>
        /// <param name="activitySets">The activity sets.</param>
        /// <param name="transitions">The transitions.</param>
        /// <param name="xpdlMessageFlows">The XPDL message flows.</param>
        /// <param name="xpdlAssociations">The XPDL associations.</param>
        /// <param name="xpdlArtifacts">The XPDL artifacts.</param>
        private void createElements(List<BPMN.GraphicalElement> graphicalElements, ArrayList processActivities, ArrayList activitySets, ArrayList transitions, ArrayList xpdlMessageFlows, ArrayList xpdlAssociations, ArrayList xpdlArtifacts)
        {
            // Elements are handled by type. Flow objects become activities, connecting objects go
            // to the transition, message flow or association lists, and artifacts go to
            // createArtifact. Elements of any other type are skipped without output.
            foreach (BPMN.GraphicalElement graphicalElement in graphicalElements)
            {
                if (graphicalElement is BPMN.FlowObject)
                {
                    BPMN.FlowObject flowObject = graphicalElement as BPMN.FlowObject;
                    Activity xpdlActivity = new Activity();
                    xpdlActivity.Id = flowObject.Id.ToString();
                    // A null name is written as an empty string, so Name is never null.
                    xpdlActivity.Name = flowObject.Name == null ? string.Empty : flowObject.Name;

                    //set documentation to activity from element description
                    xpdlActivity.Documentation = new();
                    // The element's documentation is written twice, as both Documentation and
                    // Description.
                    xpdlActivity.Documentation.Value = graphicalElement.Documentation;

                    xpdlActivity.Description = new Description();
                    xpdlActivity.Description.Value = graphicalElement.Documentation;

                    xpdlActivity.ExtendedAttributes = SaveExtendedAttributes(flowObject);

                    // Loops, performers and input/output sets are set only for BPMN activities;
                    // other flow objects skip this block.
                    if (flowObject is BPMN.Activity)
                    {
                        BPMN.Activity bpmnActivity = flowObject as BPMN.Activity;
                        
                        //loops
                        setLoopPropertiesToXPDL(bpmnActivity, xpdlActivity);

                        xpdlActivity.Performers = new Performers();
                        // The performer array has exactly one slot per performer, and each BPMN
                        // entry is copied into a Performer's Value in the same order.
                        xpdlActivity.Performers.Performer = new Performer[bpmnActivity.Performers.Count];
                        for (int i = 0; i < bpmnActivity.Performers.Count; i++)
                        {
                            xpdlActivity.Performers.Performer[i] = new Performer();
                            xpdlActivity.Performers.Performer[i].Value = bpmnActivity.Performers[i];
                        }

                        setInputAndOutputSets(xpdlActivity, bpmnActivity);

                    }

                    // This check is separate from the activity block above, so a subprocess gets
                    // loop, performer and set handling first and then the subprocess conversion.
                    // Every other flow object goes through createActivity.
                    if (flowObject is BPMN.SubProcess)
                    {
                        createSubProcess((BPMN.SubProcess)flowObject, xpdlActivity, activitySets, xpdlMessageFlows, xpdlAssociations, xpdlArtifacts);
                    }
                    else
                    {
                        createActivity(flowObject, xpdlActivity);
                    }
                    
                    // BPMN properties are saved after the type-specific step, and only then is the
                    // activity added to the process.
                    saveBPMNProperties(flowObject, xpdlActivity);
                    processActivities.Add(xpdlActivity);
                }
                else if (graphicalElement is BPMN.ConnectingObject)
                {
                    createConnectingObject((BPMN.ConnectingObject)graphicalElement, transitions, xpdlMessageFlows, xpdlAssociations);
                }
                else if (graphicalElement is BPMN.Artifact)
                {
                    BPMN.Artifact artifact = graphicalElement as BPMN.Artifact;
                    // An artifact gets every collection, so whatever it produces can land in
                    // activities, activity sets, transitions or the package-level lists.
                    createArtifact(artifact, processActivities, activitySets, transitions, xpdlMessageFlows, xpdlAssociations, xpdlArtifacts);
                }
            }
        }

        #endregion

        #endregion
    }
}
