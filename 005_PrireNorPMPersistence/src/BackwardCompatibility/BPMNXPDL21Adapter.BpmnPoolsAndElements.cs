/*
 * Converts the pools, lanes, milestones, processes, group artifacts, participants and activities
 * of an XPDL package into BPMN diagram objects, as one part of a partial adapter class.
 * processPools builds one BPMN pool per XPDL pool, or a single unnamed main pool when the package
 * has none. Each pool gets its lanes and milestones laid out, then copies data from the workflow
 * process whose id matches its ProcessRef (findProcess, then processProcess). processElements runs
 * after this: it reads packageType.Pools, which processPools makes non-null, and finds each pool
 * again in the diagram by id. It then turns the matching process's activities into flow objects
 * through processElement and the gateway, subprocess, event and task builders. The ApplicationType
 * property decides which task and subprocess classes are created, and processParticipants refills
 * the instance's _participantList.
 */
namespace PrireNor.PM.Persistence.BackwardCompatibility
{
    #region Using Statements

    using System;
    using System.Collections.Generic;
    using System.Xml;
    using PrireNor.PM.BusinessEntities;
    using PrireNor.PM.BusinessEntities.BPMN;
    using PrireNor.PM.BusinessEntities.Common;
    using PrireNor.PM.BusinessEntities.XPDL;
    using BPMN = PrireNor.PM.BusinessEntities.BPMN;
    using XPDL = PrireNor.PM.BusinessEntities.XPDL;
    using Common = PrireNor.PM.BusinessEntities.Common;
    using ProcessType = PrireNor.PM.BusinessEntities.XPDL.ProcessType;
    using Implementation = PrireNor.PM.BusinessEntities.XPDL.Implementation;
    using No = PrireNor.PM.BusinessEntities.XPDL22.No;
    using Performer = PrireNor.PM.BusinessEntities.XPDL22.Performer;
    using TaskApplication = PrireNor.PM.BusinessEntities.XPDL22.TaskApplication;
    using TaskReceive = PrireNor.PM.BusinessEntities.XPDL22.TaskReceive;
    using TaskSend = PrireNor.PM.BusinessEntities.XPDL22.TaskSend;
    using TaskUser = PrireNor.PM.BusinessEntities.XPDL22.TaskUser;
    using ArtifactType = PrireNor.PM.BusinessEntities.XPDL.ArtifactType;
    using ApplicationType = PrireNor.PM.BusinessEntities.ApplicationType;

    #endregion Using Statements

    /// <summary>
    /// Imports an BPMN Diagram from an XPDL file
    /// </summary>
    public partial class BPMNXPDL21Adapter
    {
        /// <summary>
        /// Proccess the pools of the xpdl
        /// </summary>
        /// <param name="diagram">The BPMNDiagram</param>
        /// <param name="defaultDiagram">The default BPMN diagram</param>
        /// <param name="packageType">The XPDL package</param>
        private void processPools(BusinessProcessDiagram diagram, BusinessProcessDiagram defaultDiagram, PackageType packageType)
        {
            // A missing Pools container is replaced with an empty one so that later code,
            // including processElements, can test packageType.Pools.Pool directly.
            if (packageType.Pools == null)
            {
                packageType.Pools = new Pools();
            }

            // With no XPDL pools, one borderless, unnamed main pool is synthesized and bound to
            // the first workflow process, and the method returns right after adding it.
            if (packageType.Pools.Pool == null)
            {
                var pool = new BPMN.Pool
                               {
                                   Id = Guid.NewGuid(),
                                   Name = string.Empty,
                                   BoundaryVisible = false
                               };

                Guid? processId = null;
                if (packageType.WorkflowProcesses != null &&
                    packageType.WorkflowProcesses.WorkflowProcess != null &&
                    packageType.WorkflowProcesses.WorkflowProcess.Length > 0)
                {
                    processId = getId(packageType.WorkflowProcesses.WorkflowProcess[0].Id);
                }

                // ProcessRef is assigned into rather than created, so a new BPMN.Pool already
                // holds a ProcessRef object.
                pool.ProcessRef.Id = processId.HasValue ? processId.Value : Guid.NewGuid();
                pool.MainPool = true;

                // Copies the matched process's name, documentation and extended attributes onto
                // the pool before it joins the diagram.
                this.findProcess(diagram, packageType, pool);

                diagram.Pools.Add(pool);

                return;
            }

            // XPDL pools are converted and appended to diagram.Pools in document order.
            foreach (XPDL.Pool poolInfo in packageType.Pools.Pool)
            {
                BPMN.Pool pool = this.processPool(diagram, defaultDiagram, packageType, poolInfo);
                diagram.Pools.Add(pool);
            }
        }

        /// <summary>
        /// Process a pool of the xpdl
        /// </summary>
        /// <param name="diagram">The BPMN diagram </param>
        /// <param name="defaultDiagram">The default BPMN diagram</param>
        /// <param name="packageType">The XPDL package</param>
        /// <param name="pool">The xpdl pool</param>
        /// <returns>An BPMN Pool</returns>
        private BPMN.Pool processPool(BusinessProcessDiagram diagram, BusinessProcessDiagram defaultDiagram, PackageType packageType, XPDL.Pool pool)
        {
            // MainPool is the inverse of BoundaryVisible: a pool whose boundary is hidden is
            // treated as the main pool. The nested initializer ProcessRef = { Id = ... } sets Id
            // on the ProcessRef object the new pool already has. processLanes or processMilestones
            // may later flip both flags.
            var bpmnPool = new BPMN.Pool
                               {
                                   Id = getId(pool.Id),
                                   Name = pool.Name,
                                   BoundaryVisible = pool.BoundaryVisible,
                                   ProcessRef = { Id = getId(pool.Process) },
                                   MainPool = !pool.BoundaryVisible
                               };

            // Source graphics are applied only when present; otherwise the pool keeps the
            // graphical properties it was constructed with.
            if (pool.NodeGraphicsInfos != null)
            {
                this.setElementGraphicsInfo(bpmnPool.GraphicalProperties, pool.NodeGraphicsInfos, bpmnPool.DefaultGraphicalProperties, false);
            }

            // A participant is looked up only for a non-empty reference; otherwise ParticipantRef
            // is left untouched.
            if (!string.IsNullOrEmpty(pool.Participant))
            {
                bpmnPool.ParticipantRef = this.GetParticipant(pool.Participant);
            }

            // Lanes come first because processLanes sets the pool height. processMilestones may
            // then set the pool width, which is why lane widths are recomputed below instead of
            // being trusted from processLanes.
            this.processLanes(diagram.Id, bpmnPool, pool);
            this.processMilestones(diagram.Id, bpmnPool, pool);

            // processLanes sized lanes against the pool width as it stood before the milestones
            // were added. For example, if milestones widen the pool to 400, a lane at X 50 is
            // reset to width 350.
            float poolWidth = bpmnPool.GraphicalProperties.Width;
            foreach (var lane in bpmnPool.Lanes)
            {
                lane.GraphicalProperties.Width = poolWidth - lane.GraphicalProperties.X;
            }

            // Every milestone is stretched to the full pool height, which after processLanes
            // equals the bottom of the last lane.
            float poolHeight = bpmnPool.GraphicalProperties.Height;
            foreach (BPMN.Milestone milestone in bpmnPool.Milestones)
            {
                milestone.GraphicalProperties.Height = poolHeight;
            }

            // Runs last so the process documentation and extended attributes are applied to a
            // fully laid-out pool.
            this.findProcess(diagram, packageType, bpmnPool);

            return bpmnPool;
        }

        /// <summary>
        /// Process the lanes of the pools
        /// </summary>
        /// <param name="diagramId">Diagram identifier</param>
        /// <param name="bpmnPool">The current BPMN pool</param>
        /// <param name="xpdlPool">The XPDL pool</param>
        private void processLanes(Guid diagramId, BPMN.Pool bpmnPool, XPDL.Pool xpdlPool)
        {
            // count decides whether a lane is the first one (special height handling) and indexes
            // the last lane when the pool height is set.
            int count = 0;
            if (xpdlPool.Lanes != null && xpdlPool.Lanes.Lane != null)
            {
                // Running top offset: lanes are stacked from Y 0 downward, whatever Y values the
                // source gives.
                float? nextY = 0;
                foreach (PrireNor.PM.BusinessEntities.XPDL.Lane lane in xpdlPool.Lanes.Lane)
                {
                    BPMN.Lane bpmnLane = new BPMN.Lane
                                        {
                                            Id = getId(lane.Id),
                                            Name = lane.Name
                                        };

                    if (lane.Documentation != null)
                    {
                        bpmnLane.Documentation = lane.Documentation.Value;
                    }

                    this.setElementGraphicsInfo(bpmnLane.GraphicalProperties, lane.NodeGraphicsInfos, bpmnLane.DefaultGraphicalProperties,false);

                    // Each lane is placed 50 units in from the pool's left edge and fills the rest
                    // of its width. For example, a pool 600 wide gives lanes at X 50 with width
                    // 550.
                    if (bpmnPool != null)
                    {
                        bpmnLane.GraphicalProperties.X = 50f;
                        bpmnLane.GraphicalProperties.Width = bpmnPool.GraphicalProperties.Width -
                                                          50f;
                        // Only the first lane gets this: its height becomes its XPDL height plus
                        // its XPDL Y coordinate, so any gap above it in the source is folded into
                        // the lane. For example, height 120 at Y 30 gives height 150. Later lanes
                        // keep the height produced by setElementGraphicsInfo.
                        if (count == 0)
                        {
                            bpmnLane.GraphicalProperties.Y =
                                0;
                            if (lane.NodeGraphicsInfos != null &&
                                lane.NodeGraphicsInfos.NodeGraphicsInfo != null &&
                                lane.NodeGraphicsInfos.NodeGraphicsInfo.Length > 0)
                            {
                                bpmnLane.GraphicalProperties.Height =
                                    (float)lane.NodeGraphicsInfos.NodeGraphicsInfo[0].Height;
                                if (lane.NodeGraphicsInfos.NodeGraphicsInfo[0].Coordinates !=
                                    null)
                                {
                                    bpmnLane.GraphicalProperties.Height +=
                                        (float)lane.NodeGraphicsInfos.NodeGraphicsInfo[0].Coordinates.YCoordinate;
                                }
                            }
                        }
                    }

                    // The source Y is replaced by the running offset. For example, lanes of height
                    // 150 and 100 get Y 0 and Y 150, leaving nextY at 250.
                    bpmnLane.GraphicalProperties.Y =
                        (float)nextY;
                    nextY += bpmnLane.GraphicalProperties.Height;

                    // Sets the back-reference from the lane to the pool that now lists it.
                    bpmnLane.ParentPool = bpmnPool;
                    bpmnPool.Lanes.Add(bpmnLane);

                    // Any lane forces the pool boundary visible and removes main-pool status, so a
                    // pool with lanes is never the main pool even if its XPDL boundary was hidden.
                    if (!bpmnPool.BoundaryVisible)
                    {
                        bpmnPool.BoundaryVisible = true;
                        bpmnPool.MainPool = false;
                    }

                    // Loads the lane's extended attributes under the current diagram id.
                    this.LoadExtendedAttributes(diagramId, bpmnLane, lane);

                    count++;
                }

                // The pool height is set to the last lane's Bottom, so the pool ends where the
                // stacked lanes end. With no lanes, the height from the pool's own graphics stays.
                if (count > 0)
                {
                    bpmnPool.GraphicalProperties.Height =
                        bpmnPool.Lanes[count - 1].GraphicalProperties.Bottom;
                }
            }
        }

        /// <summary>
        /// Process the miletones of the pools
        /// </summary>
        /// <param name="diagramId">Diagram identifier</param>
        /// <param name="bpmnPool">The current BPMN pool</param>
        /// <param name="xpdlPool">The XPDL pool</param>
        private void processMilestones(Guid diagramId, BPMN.Pool bpmnPool, XPDL.Pool xpdlPool)
        {
            // count is used only to find the last milestone when the pool width is set.
            int count = 0;
            if (xpdlPool.Milestones != null && xpdlPool.Milestones.Milestone != null)
            {
                // Milestones are laid out left to right, starting at X 50 to line up with the
                // lanes' left edge.
                float nextX = 50f;
                foreach (XPDL.Milestone milestone in xpdlPool.Milestones.Milestone)
                {
                    BPMN.Milestone bpmnMilestone = new BPMN.Milestone
                                                       {
                                                           Id = getId(milestone.Id),
                                                           Name = milestone.Name
                                                       };

                    if (milestone.Documentation != null)
                    {
                        bpmnMilestone.Documentation = milestone.Documentation.Value;
                    }

                    this.setElementGraphicsInfo(bpmnMilestone.GraphicalProperties, milestone.NodeGraphicsInfos, bpmnMilestone.DefaultGraphicalProperties,false);

                    // The source X is ignored. For example, milestones 200 and 150 wide get X 50
                    // and X 250, leaving nextX at 400.
                    bpmnMilestone.GraphicalProperties.X =
                        nextX;

                    nextX += bpmnMilestone.GraphicalProperties.Width;

                    bpmnMilestone.ParentPool = bpmnPool;
                    bpmnPool.Milestones.Add(bpmnMilestone);

                    // As with lanes, any milestone makes the pool boundary visible and removes
                    // main-pool status.
                    if (!bpmnPool.BoundaryVisible)
                    {
                        bpmnPool.BoundaryVisible = true;
                        bpmnPool.MainPool = false;
                    }

                    this.LoadExtendedAttributes(diagramId, bpmnMilestone, milestone);

                    count++;
                }

                // The pool width becomes the last milestone's Right (400 in the example above).
                // processPool then resizes the lanes to fit this width.
                if (count > 0)
                {
                    bpmnPool.GraphicalProperties.Width =
                        bpmnPool.Milestones[count - 1].GraphicalProperties.Right;
                }
            }
        }

        /// <summary>
        /// Get the process associated with an pool
        /// </summary>
        /// <param name="diagram">The BPMN diagram</param>
        /// <param name="packageType">The XPDL package</param>
        /// <param name="bpmnPool">The BPMN pool</param>
        private void findProcess(BusinessProcessDiagram diagram, PackageType packageType, BPMN.Pool bpmnPool)
        {
            // Guids are matched through their string forms, which compare the same as the Guid
            // values. Only the first matching process is applied. With no match, the pool's
            // process name and documentation are not set.
            for (int i = 0; i < packageType.WorkflowProcesses.WorkflowProcess.Length; i++)
            {
                Guid id = getId(packageType.WorkflowProcesses.WorkflowProcess[i].Id);
                if (id.ToString() == bpmnPool.ProcessRef.Id.ToString())
                {
                    this.processProcess(
                        diagram,
                        packageType,
                        bpmnPool,
                        packageType.WorkflowProcesses.WorkflowProcess[i]);
                    return;
                }
            }
        }

        /// <summary>
        /// Process the process associate with an pool
        /// </summary>
        /// <param name="diagram">The BPMN Diagram</param>
        /// <param name="packageType">The XPDL package</param>
        /// <param name="bpmnPool">The BPMN pool</param>
        /// <param name="processType">The XPDL process</param>
        private void processProcess(BusinessProcessDiagram diagram, PackageType packageType, BPMN.Pool bpmnPool, ProcessType processType)
        {
            // The process documentation is the header description, or an empty string when the
            // header or its description is missing. The pool receives the same text.
            bpmnPool.ProcessRef.Name = processType.Name;
            bpmnPool.ProcessRef.Documentation =
                processType.ProcessHeader == null ||
                processType.ProcessHeader.Description == null
                    ? string.Empty
                    : processType.ProcessHeader.Description.Value;
            bpmnPool.Documentation = bpmnPool.ProcessRef.Documentation;

            // The process's extended attributes are loaded onto the pool, because the pool stands
            // for its process in the diagram.
            this.LoadExtendedAttributes(diagram.Id, bpmnPool, processType);
        }

        /// <summary>
        /// Process the groups of the xpdl
        /// </summary>
        /// <param name="diagram">The BPMN diagram</param>
        /// <param name="packageType">The XPDL package </param>
        private void processGroups(BusinessProcessDiagram diagram, PackageType packageType)
        {
            // Only artifacts of type Group are converted; all other artifact types are skipped.
            if (packageType.Artifacts != null && packageType.Artifacts.Artifact != null)
            {
                for (int i = 0; i < packageType.Artifacts.Artifact.Length; i++)
                {
                    PrireNor.PM.BusinessEntities.XPDL.Artifact artifact = packageType.Artifacts.Artifact[i];
                    if (artifact.ArtifactType == ArtifactType.Group)
                    {
                        BPMN.Group group = new BPMN.Group
                        {
                            Id = getId(artifact.Id),
                            Name = artifact.Name,
                            BAName = artifact.GroupName,
                        };

                        this.setElementGraphicsInfo(group.GraphicalProperties, artifact.NodeGraphicsInfos, group.DefaultGraphicalProperties,false);

                        // A group with no ActivitySetId belongs to the top-level diagram.
                        // Otherwise it is added to the embedded subprocess with that id, and it is
                        // dropped if no such subprocess exists.
                        if (artifact.ActivitySetId == null)
                        {
                            diagram.Groups.Add(group);
                            diagram.FindAddedElements(group);
                        }
                        else
                        {
                            var subProcess = diagram.GetEmbeddedSubProcess(getId(artifact.ActivitySetId));
                            if (subProcess != null)
                            {
                                subProcess.Groups.Add(group);
                                BusinessProcessDiagram.FindAddedElements(subProcess.GraphicalElements, group);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Process the elements of the Pools
        /// </summary>
        /// <param name="diagram">The BPMN diagram</param>
        /// <param name="packageType">The XPDL package</param>
        private void processElements(BusinessProcessDiagram diagram, PackageType packageType)
        {
            // Without XPDL pools, activities go to the diagram's main pool, which is the one
            // synthesized by processPools.
            if (packageType.Pools.Pool == null)
            {
                BPMN.Pool mainPool = diagram.GetMainPool();
                this.processPoolElements(diagram, packageType, mainPool);
            }
            else
            {
                for (int i = 0; i < packageType.Pools.Pool.Length; i++)
                {
                    if (packageType.Pools != null && packageType.Pools.Pool != null)
                    {
                        // The BPMN pool is found by the converted XPDL pool id. If GetPool finds
                        // none, processPoolElements gets null and does nothing.
                        BPMN.Pool bpmnPool = diagram.GetPool(getId(packageType.Pools.Pool[i].Id));
                        this.processPoolElements(diagram, packageType, bpmnPool);
                    }
                }
            }
        }

        /// <summary>
        /// Processes the elements of a pool
        /// </summary>
        /// <param name="diagram">The BPMN diagram</param>
        /// <param name="packageType">The XPDL package</param>
        /// <param name="bpmnPool">The BPMN pool</param>
        private void processPoolElements(BusinessProcessDiagram diagram, PackageType packageType, BPMN.Pool bpmnPool)
        {
            // A null pool means no elements are imported for it.
            if (bpmnPool != null)
            {
                if (packageType.WorkflowProcesses != null && packageType.WorkflowProcesses.WorkflowProcess != null)
                {
                    for (int i = 0; i < packageType.WorkflowProcesses.WorkflowProcess.Length; i++)
                    {
                        ProcessType processType = packageType.WorkflowProcesses.WorkflowProcess[i];
                        Guid id = getId(processType.Id);
                        // Unlike findProcess, this loop does not stop at the first match, so every
                        // process whose id matches the pool's ProcessRef has its activities
                        // imported.
                        if (id.ToString() == bpmnPool.ProcessRef.Id.ToString())
                        {
                            if (processType.Activities != null && processType.Activities.Activity != null)
                            {
                                for (int j = 0; j < processType.Activities.Activity.Length; j++)
                                {
                                    // Activities become graphical elements of the pool's
                                    // ProcessRef, not of the pool itself.
                                    this.processElement(
                                        diagram.Id,
                                        bpmnPool.ProcessRef,
                                        processType,
                                        processType.Activities.Activity[j]);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Process an activity of an xpdl process
        /// </summary>
        /// <param name="diagramId">Diagram identifier</param>
        /// <param name="container">The container of the process</param>
        /// <param name="processType">The XPDL proccess</param>
        /// <param name="activity">The XPDL activity</param>
        private void processElement(Guid diagramId, IGraphicalElementContainer<GraphicalElement> container, ProcessType processType, XPDL.Activity activity)
        {
            // The BPMN type is chosen from the runtime type of ActivityItem: Route,
            // Implementation, Event, BlockActivity, or anything else.
            FlowObject bpmnElement = null;

            if (activity.ActivityItem is Route)
            {
                bpmnElement = this.processGateway(activity);
            }
            else if (activity.ActivityItem is Implementation)
            {
                var x = activity.ActivityItem as Implementation;
                if (x.Item is SubFlow)
                {
                    bpmnElement = this.processReusableSubProcess(activity, x);
                }
                else if (x.Item is XPDL.Reference)
                {
                    // A Reference implementation becomes a ReferenceSubProcess for Web
                    // applications and a ReusableSubProcess otherwise. Only the transaction flag
                    // is copied here.
                    SubProcess sub;
                    if (this.ApplicationType == ApplicationType.Web)
                    {
                        sub = new ReferenceSubProcess();
                    }
                    else
                    {
                        sub = new ReusableSubProcess();
                    }

                    sub.IsATransaction = activity.IsATransaction;
                    bpmnElement = sub;
                }
                else if (x.Item is PrireNor.PM.BusinessEntities.XPDL22.Task)
                {
                    // Typed tasks go to processTask, which picks the concrete task class from the
                    // task's Item.
                    bpmnElement = this.processTask(x);
                }
                else if (x.Item is No)
                {
                    // A No implementation is also handled by processTask, which treats it as a
                    // task with no Item.
                    bpmnElement = this.processTask(x);
                }

                // Only Implementation-based results that are BPMN activities get loop properties
                // at this point.
                if (bpmnElement is BPMN.Activity)
                {
                    this.setLoopPropertiesToBPMN(bpmnElement as BPMN.Activity, activity);
                }
               
            }
            else if (activity.ActivityItem is PrireNor.PM.BusinessEntities.XPDL22.Event)
            {
                var x = activity.ActivityItem as PrireNor.PM.BusinessEntities.XPDL22.Event;
                if (x.Item is XPDL.StartEvent)
                {
                    bpmnElement = this.processStartEvent(x);
                }
                else if (x.Item is XPDL.IntermediateEvent)
                {
                    bpmnElement = this.processIntermediateEvent(x);
                }
                else if (x.Item is PrireNor.PM.BusinessEntities.XPDL22.EndEvent)
                {
                    bpmnElement = this.processEndEvent(x);
                }
            }
            else if (activity.ActivityItem is BlockActivity)
            {
                // A BlockActivity becomes an embedded subprocess; this call receives the diagram
                // id and the owning process.
                bpmnElement = this.processEmbeddedSubProcess(diagramId, activity, processType);
            }
            else
            {
                // Any other ActivityItem, including null, becomes an empty Task, so it turns into
                // a NoneTask or a UserTask depending on ApplicationType.
                Implementation impl = new Implementation { Item = new PrireNor.PM.BusinessEntities.XPDL22.Task() };
                bpmnElement = this.processTask(impl);
            }

            //// If not description, then assign the Documentation write by the user, just for compatibility 
            //// with the old documentation property
            if (activity.Description != null && !string.IsNullOrEmpty(activity.Description.Value))
            {
                // A Description that is null or empty falls through to Documentation. If neither
                // is present, the element keeps its default documentation.
                bpmnElement.Documentation = activity.Description.Value;
            }
            else if (activity.Documentation != null)
            {
                bpmnElement.Documentation = activity.Documentation.Value;
            }

            // The compensation flag is applied only when it is both specified and true, and only
            // to activities; gateways and events ignore it.
            if (activity.IsForCompensationSpecified && activity.IsForCompensation)
            {
                if (bpmnElement is BPMN.Activity)
                {
                    (bpmnElement as BPMN.Activity).IsForCompensation = true;
                }
            }

            // isembedded is true only for a BlockActivity with the Embedded view and is passed on
            // to the graphics conversion.
            var isembedded = false;
            if (activity.ActivityItem is BlockActivity)
            {
                var blockactivity = activity.ActivityItem as BlockActivity;
                isembedded = (blockactivity.View == BlockActivityView.Embedded);
            }

            this.setElementGraphicsInfo(bpmnElement.GraphicalProperties, activity.NodeGraphicsInfos, bpmnElement.DefaultGraphicalProperties,isembedded);
            // Name and Id are set after the builders run, so the element always carries the XPDL
            // activity's name and converted id.
            bpmnElement.Name = activity.Name;
            bpmnElement.Id = getId(activity.Id);
            // Properties, loop settings and performers apply only to BPMN activities, not to
            // gateways or events.
            if (bpmnElement is BPMN.Activity)
            {
                BPMN.Activity bpmnactivity = bpmnElement as BPMN.Activity;
                
                this.loadPropertiesBPMN(bpmnactivity, activity);
                this.setLoopPropertiesToBPMN(bpmnactivity, activity);
                if (activity.Performers != null && activity.Performers.Performer != null)
                {
                    // Each performer's Value is appended to the activity's Performers in source
                    // order.
                    foreach (Performer performer in activity.Performers.Performer)
                    {
                        bpmnactivity.Performers.Add(performer.Value);
                    }
                }
            }

            // Extended attributes are loaded for every element kind, including gateways and
            // events.
            LoadExtendedAttributes(diagramId, bpmnElement, activity);
            
            // The element is added to its container only after it is fully populated.
            container.GraphicalElements.Add(bpmnElement);
        }

        /// <summary>
        /// Process the participants of the xpdl
        /// </summary>
        /// <param name="diagram">The BPMN diagram</param>
        /// <param name="packageType">The XPDL package</param>
        private void processParticipants(BusinessProcessDiagram diagram, PackageType packageType)
        {
            if (packageType.Participants != null && packageType.Participants.Participant != null)
            {
                // The list is created once and cleared on later imports, so participants do not
                // build up across packages. A package without participants leaves the list
                // unchanged.
                if (this._participantList == null)
                {
                    this._participantList = new List<BPMN.Participant>();
                }
                else
                {
                    this._participantList.Clear();
                }

                this._participantList.AddRange(this.CreateBPMNParticipantsList(packageType.Participants));
            }
        }

        /// <summary>
        /// Parse XPDL Modification Info to Common Modification Info
        /// </summary>
        /// <param name="modification">An XPDL Mofification</param>
        /// <returns>An ModificationInfoCollection</returns>
        private ModificationsCollection ProcessModifications(XPDL.Modification[] modification)
        {
            // A null modification array gives an empty collection, not null.
            ModificationsCollection modificationInfo = new ModificationsCollection();
            if (modification != null)
            {
                foreach (XPDL.Modification xpdlModification in modification)
                {
                    Common.Modification info = new Common.Modification();
                    // Parses the XML date-time text and converts it to UTC; text that is not a
                    // valid XML date-time throws FormatException.
                    info.Date = XmlConvert.ToDateTime(
                        xpdlModification.Date,
                        XmlDateTimeSerializationMode.Utc);
                    info.UserName = xpdlModification.UserName;
                    modificationInfo.Add(info);
                }
            }

            return modificationInfo;
        }

        /// <summary>
        /// Process a Router of the XPDL
        /// </summary>
        /// <param name="activity">The XPDL activity</param>
        private FlowObject processGateway(XPDL.Activity activity)
        {
            FlowObject bpmnElement = null;
            Route xpdlActivity = activity.ActivityItem as Route;

            // Exclusive and Data-type XOR routes become data-based gateways that carry
            // MarkerVisible. EventBased routes and non-data XOR routes become event-based gateways
            // that carry Instantiate. OR maps to inclusive and AND maps to parallel.
            switch (xpdlActivity.GatewayType)
            {
                case RouteGatewayType.Exclusive:
                    bpmnElement = new DataBasedGateway();
                    (bpmnElement as DataBasedGateway).MarkerVisible = xpdlActivity.MarkerVisible;
                    break;
                case RouteGatewayType.EventBased:
                    bpmnElement = new EventBasedGateway();
                    (bpmnElement as EventBasedGateway).Instantiate = xpdlActivity.Instantiate;
                    break;
                case RouteGatewayType.Inclusive:
                case RouteGatewayType.OR:
                    bpmnElement = new InclusiveGateway();
                    break;
                case RouteGatewayType.Parallel:
                case RouteGatewayType.AND:
                    bpmnElement = new ParallelGateway();
                    break;
                case RouteGatewayType.XOR:
                    {
                        // Any ExclusiveType other than Data, whatever its value, is treated as
                        // event-based.
                        if (xpdlActivity.ExclusiveType == RouteExclusiveType.Data)
                        {
                            bpmnElement = new DataBasedGateway();
                            (bpmnElement as DataBasedGateway).MarkerVisible = xpdlActivity.MarkerVisible;
                        }
                        else
                        {
                            bpmnElement = new EventBasedGateway();
                            (bpmnElement as EventBasedGateway).Instantiate = xpdlActivity.Instantiate;
                        }
                    }

                    break;
                case RouteGatewayType.Complex:
                       ComplexGateway complexGateway = new ComplexGateway();
                        // Conditions are copied as expression bodies only when non-empty;
                        // otherwise the complex gateway's conditions are left unset.
                        if (!String.IsNullOrEmpty(xpdlActivity.IncomingCondition))
                        {
                            complexGateway.IncomingCondition = new BPMN.Expression();
                            complexGateway.IncomingCondition.ExpressionBody = xpdlActivity.IncomingCondition;
                        }

                        if (!String.IsNullOrEmpty(xpdlActivity.OutgoingCondition))
                        {
                            complexGateway.OutgoingCondition = new BPMN.Expression();
                            complexGateway.OutgoingCondition.ExpressionBody = xpdlActivity.OutgoingCondition;
                        }
                        bpmnElement = complexGateway;
                    break;
            }

            // Returns null for any gateway type not listed in the switch.
            return bpmnElement;
        }

        /// <summary>
        /// Process a reusable subprocess of an xpdl process
        /// </summary>
        /// <param name="activity">The XPDL activity</param>
        /// <param name="implActivity">The XPDL implementation for the reusable process</param>
        private FlowObject processReusableSubProcess(XPDL.Activity activity, Implementation implActivity)
        {
            SubFlow xpdlSubprocess = implActivity.Item as SubFlow;
            ReusableSubProcess bpmnElement = new ReusableSubProcess();

            bpmnElement.IsATransaction = activity.IsATransaction;

            // A DiagramRef is created only when the subflow names a package, and it carries only
            // that package's converted id.
            if (!string.IsNullOrEmpty(xpdlSubprocess.PackageRef))
            {
                BPMN.BusinessProcessDiagram diagramRef = new BPMN.BusinessProcessDiagram();
                bpmnElement.DiagramRef = diagramRef;
                bpmnElement.DiagramRef.Id = getId(xpdlSubprocess.PackageRef);
            }

            // A ProcessRef is created only for a non-empty subflow Id. Without one, the subprocess
            // keeps the ProcessRef it was constructed with.
            if (!string.IsNullOrEmpty(xpdlSubprocess.Id))
            {
                BPMN.Process processRef = new BPMN.Process();
                bpmnElement.ProcessRef = processRef;
                bpmnElement.ProcessRef.Id = getId(((SubFlow)implActivity.Item).Id);
            }

            return bpmnElement;
        }

        /// <summary>
        /// Process a task of an xpdl process
        /// </summary>
        /// <param name="implActivity">The XPDL implementation for the activity</param>
        private FlowObject processTask(Implementation implActivity)
        {
            FlowObject bpmnElement = null;

            // A No implementation is replaced by an empty Task, so its null Item sends it down the
            // no-item branch below.
            PrireNor.PM.BusinessEntities.XPDL22.Task xpdlTask = null;
            if (implActivity.Item is PrireNor.PM.BusinessEntities.XPDL22.Task)
            {
                xpdlTask = implActivity.Item as PrireNor.PM.BusinessEntities.XPDL22.Task;
            }
            else if (implActivity.Item is No)
            {
                xpdlTask = new PrireNor.PM.BusinessEntities.XPDL22.Task();
            }

            // For BPO applications, untyped, reference, application and unrecognized tasks all
            // become UserTask. Other application types get NoneTask, or ReferenceTask for a
            // reference task. Service, script, user, manual, receive and send tasks map to their
            // own classes whatever the application type.
            if (xpdlTask.Item == null)
            {
                if (this.ApplicationType == ApplicationType.BPO)
                {
                    bpmnElement = new UserTask();
                }
                else
                {
                    bpmnElement = new NoneTask();
                }
            }
            else if (xpdlTask.Item is TaskService)
            {
                bpmnElement = new ServiceTask();
            }
            else if (xpdlTask.Item is TaskScript)
            {
                bpmnElement = new ScriptTask();
            }
            else if (xpdlTask.Item is TaskReference)
            {
                if (this.ApplicationType == ApplicationType.BPO)
                {
                    bpmnElement = new UserTask();
                }
                else
                {
                    bpmnElement = new ReferenceTask();
                }
            }
            else if (xpdlTask.Item is TaskApplication)
            {
                if (this.ApplicationType == ApplicationType.BPO)
                {
                    bpmnElement = new UserTask();
                }
                else
                {
                    bpmnElement = new NoneTask();
                }
            }
            else if (xpdlTask.Item is TaskUser)
            {
                bpmnElement = new UserTask();
            }
            else if (xpdlTask.Item is TaskManual)
            {
                bpmnElement = new ManualTask();
            }
            else if (xpdlTask.Item is TaskReceive)
            {
                bpmnElement = new ReceiveTask();
            }
            else if (xpdlTask.Item is TaskSend)
            {
                bpmnElement = new SendTask();
            }
            else
            {
                if (this.ApplicationType == ApplicationType.BPO)
                {
                    bpmnElement = new UserTask();
                }
                else
                {
                    bpmnElement = new NoneTask();
                }
            }

            return bpmnElement;
        }
    }
}
