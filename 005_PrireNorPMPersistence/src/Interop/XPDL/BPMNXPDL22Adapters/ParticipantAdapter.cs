/*
 * Converts between BPMN participants and XPDL pools in both directions, handing lanes, milestones,
 * formatting, graphics and process contents to the adapters injected through the constructor. The
 * compliance flag fixed at construction controls the non-standard extras: multi-instance bounds,
 * node formatting and milestones are written, and multi-instance bounds are read, only when it is
 * false. Load works in a fixed order: it creates and loads the process first, then milestones and
 * lanes, and only then fits lane widths and milestone heights to the pool. LoadList builds a
 * single main participant when the package has no pool list.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.BusinessEntities.XPDL22;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;

using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.Util;
using Coordinates = PrireNor.PM.BusinessEntities.XPDL.Coordinates;
using PoolOrientation = PrireNor.PM.BusinessEntities.XPDL.PoolOrientation;

using Participant = PrireNor.PM.BusinessEntities.BPMN20.Participant;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters
{
    /// <summary>
    /// Adapter between BPMN 2.0 participants and XPDL 2.2 pools
    /// </summary>
    internal class ParticipantAdapter
    {
        #region Attributes

        /// <summary>
        /// Read through a bool cast; when true, Persist and Load skip the extension data so the
        /// output stays within standard XPDL.
        /// </summary>
        private readonly XpdlCompliantFlag _xpdlCompliant;

        private readonly FormattingAdapter _formattingAdapter;
        private readonly LaneAdapter _laneAdapter;
        private readonly MilestoneAdapter _milestoneAdapter;
        private readonly ElementIdAdapter _elementIdAdapter;
        private readonly ElementGraphicsInfoAdapter _elementGraphicsInfoAdapter;
        private readonly ProcessAdapter _processAdapter;

        #endregion

        #region Constructors

        public ParticipantAdapter(XpdlCompliantFlag xpdlCompliant, FormattingAdapter formattingAdapter, LaneAdapter laneAdapter,
            MilestoneAdapter milestoneAdapter, ElementIdAdapter elementIdAdapter, ElementGraphicsInfoAdapter elementGraphicsInfoAdapter,
            ProcessAdapter processAdapter)
        {
            _xpdlCompliant = xpdlCompliant;
            _formattingAdapter = formattingAdapter;
            _laneAdapter = laneAdapter;
            _milestoneAdapter = milestoneAdapter;
            _elementIdAdapter = elementIdAdapter;
            _elementGraphicsInfoAdapter = elementGraphicsInfoAdapter;
            _processAdapter = processAdapter;
        }

        #endregion

        #region Methods

        public List<Pool> PersistList(ElementCollection<Participant> participants, List<Resource> resources)
        {
            // Each participant becomes one pool, and the same resource list is used to resolve
            // each pool's Participant reference.
            return participants.ConvertAll(participant => Persist(participant, resources));
        }

        public Pool Persist(Participant participant, List<Resource> resources)
        {
            var pool = new Pool();

            pool.Id = participant.Id.ToString();

            #region Set Pool Name

            pool.Name = participant.DisplayName;
            
            #endregion

            #region Set Boundary Visible

            // The main participant is written as a pool with a hidden boundary; Load reverses this
            // by treating an invisible boundary as the main participant.
            pool.BoundaryVisible = !participant.IsMainParticipant;

            #endregion

            #region Set Process ID

            if (participant.Process != null)
            {
                pool.Process = participant.Process.Id.ToString();
            }

            #endregion

            #region Set Role

            if (participant.Process.ResourceRoles.Count > 0)
            {
                // Only the first resource role is used. Its BPMN id is matched against each
                // resource's BpmnId, and on a match the pool's Participant holds that resource's
                // Id rather than the BPMN id.
                string resourceBpmnId = BPMN20ModelUtil.GetResourceBpmnId(participant.Process.ResourceRoles[0]);
                if (!string.IsNullOrEmpty(resourceBpmnId))
                {
                    var foundResource = resources.Find(resource => resource.BpmnId.CompareTo(resourceBpmnId) == 0);
                    if (foundResource != null)
                    {
                        pool.Participant = foundResource.Id.ToString();
                    }
                }
            }

            #endregion

            #region Set Multiintance

            // A pool counts as multi-instance only when the maximum is above 1. For example,
            // Minimum 1 and Maximum 1 leave the pool single-instance, while Maximum 3 sets
            // MultiInstance and, outside compliant mode, also writes 1 and 3 as the bounds.
            if (participant.ParticipantMultiplicity != null && participant.ParticipantMultiplicity.Maximum > 1)
            {
                pool.MultiInstance = true;

                if (!(bool)_xpdlCompliant)
                {
                    pool.MinimumMultiInstance = participant.ParticipantMultiplicity.Minimum;
                    pool.MaximumMultiInstance = participant.ParticipantMultiplicity.Maximum;
                }
            }            

            #endregion

            #region Set Orientations
                        
            // Pools are always written as horizontal, and Load does not read orientation back.
            pool.Orientation = PoolOrientation.Horizontal;

            #endregion     

            #region Set Graphic Properties

            var nodeGraphicsInfo = new NodeGraphicsInfo();
            // Marks this graphics entry as written by this modeler.
            nodeGraphicsInfo.ToolId = "PrireNor_Process_Modeler";

            #region Coordinates

            // The Specified flags must be set together with the values so the serializer writes
            // the optional X and Y attributes.
            var coordinates = new Coordinates
                                  {XCoordinate = participant.GraphicalProperties.X, XCoordinateSpecified = true, YCoordinate = participant.GraphicalProperties.Y, YCoordinateSpecified = true};
            nodeGraphicsInfo.Coordinates = new Coordinates();
            nodeGraphicsInfo.Coordinates = coordinates;

            #endregion

            #region Height and Width

            nodeGraphicsInfo.Width = participant.GraphicalProperties.Width;
            nodeGraphicsInfo.WidthSpecified = true;
            nodeGraphicsInfo.Height = participant.GraphicalProperties.Height;
            nodeGraphicsInfo.HeightSpecified = true;            

            #endregion

            #region Colors

            // Colors are stored as the decimal string of the integer ARGB value returned by
            // ToArgb.
            nodeGraphicsInfo.BorderColor = participant.GraphicalProperties.BorderColor.ToArgb().ToString();
            nodeGraphicsInfo.FillColor = participant.GraphicalProperties.BackgroundColor.ToArgb().ToString();

            #endregion

            #region Formatting

            if (!(bool)_xpdlCompliant)
            {
                nodeGraphicsInfo.Formatting = _formattingAdapter.Persist(participant.GraphicalProperties.Formatting);
            }

            #endregion

            // The pool's graphics container is created new here before this single entry is added
            // to it.
            pool.NodeGraphicsInfos = new NodeGraphicsInfos();
            pool.NodeGraphicsInfos.NodeGraphicsInfo.Add(nodeGraphicsInfo);

            #endregion

            #region Set Lanes

            pool.Lanes = new Lanes();
            // Lanes are written in both compliant and non-compliant mode.
            pool.Lanes.Lane = _laneAdapter.PersistList(participant);

            #endregion

            #region Set Milestones

            // Milestones are written only outside compliant mode and only when the participant has
            // at least one; otherwise the pool's Milestones stays unassigned.
            if (!(bool)_xpdlCompliant && participant.Milestones.Count > 0 )
            {
                pool.Milestones = new Milestones();
                pool.Milestones.Milestone = _milestoneAdapter.PersistList(participant);
            }

            #endregion

            return pool;
        }

        public Participant Load(Collaboration diagram, PackageType packageType, Pool pool, List<Resource> resources)
        {
            var participant = new Participant();

            // XPDL string ids become Guids through the id adapter, which also converts the process
            // id below.
            participant.Id = _elementIdAdapter.GetId(pool.Id);

            #region Set Participant Name

            participant.DisplayName = pool.Name;
            // Boundary visibility is stored twice: here as the border flag, and further down in
            // inverted form as IsMainParticipant.
            participant.GraphicalProperties.BorderVisible = pool.BoundaryVisible;

            #endregion           

            #region Set Process ID

            participant.Process = new Process();
            participant.Process.Id = _elementIdAdapter.GetId(pool.Process);
            // The process is created and given its id before ProcessAdapter.Load receives the
            // participant.
            _processAdapter.Load(diagram, packageType, participant);
            
            #endregion

            #region Set Multiinstance

            // Bounds are read only outside compliant mode, so in compliant mode a multi-instance
            // pool loads with no multiplicity.
            if ((pool.MultiInstance) && (!(bool)_xpdlCompliant))
            {
                participant.ParticipantMultiplicity = new ParticipantMultiplicity();
                participant.ParticipantMultiplicity.Minimum = pool.MinimumMultiInstance;
                participant.ParticipantMultiplicity.Maximum = pool.MaximumMultiInstance;
            }

            #endregion

            #region Set Main Participant

            participant.IsMainParticipant = !pool.BoundaryVisible;

            #endregion

            #region Set Graphical Properties

            // Without graphics info, the participant keeps the GraphicalProperties it was
            // constructed with.
            if (pool.NodeGraphicsInfos != null)
            {
                _elementGraphicsInfoAdapter.Load(participant.GraphicalProperties, pool.NodeGraphicsInfos,
                    participant.DefaultGraphicalProperties, false);
            }

            #endregion

            #region SetDefaultRole

            if (!string.IsNullOrEmpty(pool.Participant))
            {
                // The pool's Participant string is resolved against the resources. A role that is
                // found is added to the process's roles, which is where Persist reads the first
                // one from.
                ResourceRole defaultResourceRole = BPMN20ModelUtil.GetResourceRole(pool.Participant, resources);

                if (defaultResourceRole != null)
                {
                    participant.Process.ResourceRoles.Add(defaultResourceRole);
                }
            }

            #endregion

            #region Set Milestones

            // Milestones and lanes must be loaded before the fitting steps below, which resize
            // what these two calls create.
            _milestoneAdapter.LoadList(diagram, participant, pool);

            #endregion

            #region Set Lanes

            _laneAdapter.LoadList(diagram, participant, pool);            

            #endregion

            #region Fit Lane Sizes

            // Each lane is stretched to the pool's right edge: its width becomes the pool width
            // minus the lane's X. For example, a pool width of 800 and a lane X of 30 give a lane
            // width of 770.
            float laneWidth = participant.GraphicalProperties.Width;

            foreach (var lane in participant.Process.LaneSets[0].Lanes)
            {
                lane.GraphicalProperties.Width = laneWidth - lane.GraphicalProperties.X;
            }

            #endregion

            #region Fit Milestone Sizes

            // Every milestone spans the full pool height, so a pool 400 high makes each milestone
            // 400 high.
            float milestoneHeight = participant.GraphicalProperties.Height;
            foreach (var milestone in participant.Milestones)
            {
                milestone.GraphicalProperties.Height = milestoneHeight;
            }

            #endregion

            return participant;
        }

        public void LoadList(Collaboration diagram, PackageType packageType, List<Resource> resources)
        {
            // Creates the Pools container when it is absent so the Pool list can be checked below.
            if (packageType.Pools == null)
            {
                packageType.Pools = new Pools();
            }

            var mainParticipant = new Participant();

            #region Add Main Participant

            // With no Pool list, one invisible main participant is built and no pools are loaded.
            // Its process takes the id of the first workflow process if one exists, otherwise a
            // new Guid. An empty but non-null list instead skips this branch and adds no
            // participants.
            if (packageType.Pools.Pool == null)
            {
                mainParticipant.Id = Guid.NewGuid();
                mainParticipant.DisplayName = String.Empty;
                mainParticipant.GraphicalProperties.BorderVisible = false;
                Guid? mainProcessId = null;
                if (packageType.WorkflowProcesses != null && packageType.WorkflowProcesses.WorkflowProcess != null &&
                    packageType.WorkflowProcesses.WorkflowProcess.Count > 0)
                {
                    mainProcessId = _elementIdAdapter.GetId(packageType.WorkflowProcesses.WorkflowProcess[0].Id);
                }
                mainParticipant.Process.Id = mainProcessId.HasValue
                    ? mainProcessId.Value
                    : Guid.NewGuid();
                mainParticipant.IsMainParticipant = true;

                // The built participant has its process loaded the same way as participants that
                // come from pools.
                _processAdapter.Load(diagram, packageType, mainParticipant);
                
                diagram.Participants.Add(mainParticipant);

                return;
            }

            #endregion

            foreach (var pool in packageType.Pools.Pool)
            {
                // Each pool becomes one participant, and participants are added in pool order.
                var participant = Load(diagram, packageType, pool, resources);
                
                diagram.Participants.Add(participant);
            }
        }

        #endregion
    }
}
