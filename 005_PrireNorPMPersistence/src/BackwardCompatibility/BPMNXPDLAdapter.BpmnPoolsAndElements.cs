/*
 * Converts an XPDL package's pools, lanes, milestones, workflow processes, group artifacts,
 * activities and participants into the BPMN business diagram model. processPools runs first: it
 * guarantees a Pools container and builds one BPMN pool per XPDL pool, or a single borderless main
 * pool when there is none. Each pool takes its lanes and milestones, is resized from them, and is
 * linked by id to its workflow process through findProcess. processElements then finds each pool
 * in the diagram by id and turns every activity of the matching process into a gateway, task,
 * subprocess or event inside the pool's process. processParticipants refills the shared
 * _participantList field on each call that finds participants.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.Resources;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.Common;
using Xpdl = PrireNor.PM.BusinessEntities.XPDL;
using BusinessDiagram = PrireNor.PM.BusinessEntities.BPMN.BusinessProcessDiagram;
using Diagram = PrireNor.PM.BusinessEntities.BPMN.BusinessProcessDiagram;

namespace PrireNor.PM.Persistence.BackwardCompatibility
{
    public partial class BPMNXPDLAdapter
    {
        /// <summary>
        /// Pools is replaced with an empty container when absent because processElements later
        /// reads packageType.Pools.Pool without a null check. When the package defines no pool
        /// element, a nameless, borderless main pool is made so the activities still have a
        /// container.
        /// </summary>
        private void processPools(BusinessDiagram diagram, BusinessDiagram defaultDiagram, Xpdl.PackageType packageType)
        {
            if (packageType.Pools == null)
            {
                packageType.Pools = new Xpdl.Pools();
            }
            if (packageType.Pools.Pool == null)
            {
                Pool newPool = new Pool();
                newPool.Id = Guid.NewGuid();
                newPool.Name = string.Empty;
                newPool.BoundaryVisible = false;

                Guid? idMainProcess = null;
                if (packageType.WorkflowProcesses != null &&
                    packageType.WorkflowProcesses.WorkflowProcess != null &&
                    packageType.WorkflowProcesses.WorkflowProcess.Length > 0)
                {
                    idMainProcess = getId(packageType.WorkflowProcesses.WorkflowProcess[0].Id);
                }
                // The synthetic pool is bound to the first workflow process's id. If the package
                // has no processes, a fresh Guid is used, which no process can match, so
                // findProcess leaves the pool's process reference unnamed.
                newPool.ProcessRef.Id = idMainProcess.HasValue ? idMainProcess.Value : Guid.NewGuid();
                newPool.MainPool = true;
                findProcess(diagram, packageType, newPool);
                diagram.Pools.Add(newPool);
            }
            else
            {
                // One BPMN pool is built per XPDL pool, in document order, and added to the
                // diagram in that same order.
                for (int i = 0; i < packageType.Pools.Pool.Length; i++)
                {
                    Xpdl.Pool pool = packageType.Pools.Pool[i];
                    Pool bpmnPool = processPool(diagram, defaultDiagram, packageType, pool);
                    diagram.Pools.Add(bpmnPool);
                }
            }
        }

        /// <summary>
        /// Builds a BPMN pool from an XPDL pool, then its lanes and milestones. It then stretches
        /// those children to the pool's final size and copies the linked process's name and
        /// documentation onto it.
        /// </summary>
        private Pool processPool(BusinessDiagram diagram, BusinessDiagram defaultDiagram, Xpdl.PackageType packageType,
            Xpdl.Pool pool)
        {
            Pool bpmnPool = new Pool();
            bpmnPool.Id = getId(pool.Id);

            bpmnPool.Name = pool.Name;

            bpmnPool.BoundaryVisible = pool.BoundaryVisible;
            bpmnPool.ProcessRef.Id = getId(pool.Process);

            // A pool drawn without a boundary starts as the main pool. processLanes and
            // processMilestones switch it to visible and non-main as soon as it holds any lane or
            // milestone.
            bpmnPool.MainPool = !pool.BoundaryVisible;

            // Without NodeGraphicsInfos the pool keeps the graphical values its constructor gave
            // it.
            if (pool.NodeGraphicsInfos != null)
            {
                setElementGraphicsInfo(bpmnPool.GraphicalProperties, pool.NodeGraphicsInfos,
                    bpmnPool.DefaultGraphicalProperties);
            }

            if (!string.IsNullOrEmpty(pool.Participant))
            {
                bpmnPool.ParticipantRef = GetParticipant(pool.Participant);
            }
            // The order matters: lanes set the pool height from the last lane, milestones set the
            // pool width from the last milestone, and only then do the resize loops read those
            // final sizes.
            processLanes(bpmnPool, pool);
            processMilestones(bpmnPool, pool);

            // Resize
            float width = bpmnPool.GraphicalProperties.Width;
            // Each lane spans from its X to the pool's right edge. For example, with a pool width
            // of 800 after milestones and a lane X of 50, the lane width becomes 750, replacing
            // the provisional width set in processLanes.
            foreach (Lane lane in bpmnPool.Lanes)
            {
                lane.GraphicalProperties.Width = width - lane.GraphicalProperties.X;
            }
            float height = bpmnPool.GraphicalProperties.Height;
            // Milestones are vertical bands, so each one takes the full pool height computed from
            // the lanes.
            foreach (Milestone mil in bpmnPool.Milestones)
            {
                mil.GraphicalProperties.Height = height;
            }

            // This runs last, so processProcess overwrites the pool's Documentation with the
            // process description and loads the process's extended attributes onto the pool.
            findProcess(diagram, packageType, bpmnPool);

            return bpmnPool;
        }

        /// <summary>
        /// Stacks lanes top to bottom in document order. Each lane gets X 50 and a Y equal to the
        /// sum of the heights of the lanes before it, whatever Y the XPDL gave it. The first lane's
        /// height also absorbs its XPDL Y coordinate, so any gap above it stays inside the pool.
        /// Example: first lane height 100 at Y 20 becomes height 120 at Y 0; a second lane of
        /// height 150 then sits at Y 120, and the pool height ends at that lane's Bottom.
        /// </summary>
        private void processLanes(Pool bpmnPool, Xpdl.Pool xpdlPool)
        {
            int count = 0;
            if (xpdlPool.Lanes != null && xpdlPool.Lanes.Lane != null)
            {
                float lanesY = 0;
                foreach (PrireNor.PM.BusinessEntities.XPDL22.Lane xpdlLane in xpdlPool.Lanes.Lane)
                {
                    Lane bpmnLane = new Lane();
                    bpmnLane.Id = getId(xpdlLane.Id);
                    bpmnLane.Name = xpdlLane.Name;
                    if (xpdlLane.Documentation != null)
                    {
                        bpmnLane.Documentation = xpdlLane.Documentation.Value;
                    }
                    setElementGraphicsInfo(bpmnLane.GraphicalProperties, xpdlLane.NodeGraphicsInfos,
                        bpmnLane.DefaultGraphicalProperties);

                    if (bpmnPool != null)
                    {
                        bpmnLane.GraphicalProperties.X = 50;
                        // This width is provisional; processPool recomputes it after milestones
                        // may have changed the pool width.
                        bpmnLane.GraphicalProperties.Width = bpmnPool.GraphicalProperties.Width - 50;

                        // Only for the first lane, so this definition is made before due to the height resize
                        if (count == 0)
                        {
                            bpmnLane.GraphicalProperties.Y = 0;
                            if (xpdlLane.NodeGraphicsInfos != null
                                && xpdlLane.NodeGraphicsInfos.NodeGraphicsInfo != null
                                && xpdlLane.NodeGraphicsInfos.NodeGraphicsInfo.Length > 0)
                            {
                                // The XPDL height is a different numeric type and is narrowed to
                                // float here. Only the first NodeGraphicsInfo entry is read.
                                bpmnLane.GraphicalProperties.Height =
                                    (float)xpdlLane.NodeGraphicsInfos.NodeGraphicsInfo[0].Height;
                                if (xpdlLane.NodeGraphicsInfos.NodeGraphicsInfo[0].Coordinates != null)
                                {
                                    bpmnLane.GraphicalProperties.Height +=
                                        (float)xpdlLane.NodeGraphicsInfos.NodeGraphicsInfo[0].Coordinates.YCoordinate;
                                }
                            }
                        }
                    }
                    // lanesY is the running offset. It is 0 for the first lane, so the first
                    // lane's earlier Y assignment and this one agree.
                    bpmnLane.GraphicalProperties.Y = lanesY;
                    lanesY += bpmnLane.GraphicalProperties.Height;
                    bpmnLane.ParentPool = bpmnPool;
                    bpmnPool.Lanes.Add(bpmnLane);
                    // Having any lane means the pool is drawn with a boundary and is no longer the
                    // main pool.
                    if (!bpmnPool.BoundaryVisible)
                    {
                        bpmnPool.BoundaryVisible = true;
                        bpmnPool.MainPool = false;
                    }
                    LoadExtendedAttributes(bpmnLane, xpdlLane);
                    count++;
                }
                // The pool height is changed only when at least one lane was read. Otherwise it
                // keeps the height from its own graphics info.
                if (count > 0)
                {
                    // Adjusting the diagram's pool size
                    bpmnPool.GraphicalProperties.Height = bpmnPool.Lanes[count - 1].GraphicalProperties.Bottom;
                }
            }
        }

        /// <summary>
        /// Lays milestones left to right starting at X 50. Each milestone's X is 50 plus the widths
        /// of the milestones before it. For example, widths 200 and 300 give X 50 and 250, and the
        /// pool width is then taken from the Right edge of the second one.
        /// </summary>
        private void processMilestones(Pool bpmnPool, Xpdl.Pool xpdlPool)
        {
            int count = 0;

            // With no milestones the method returns before touching the pool, so the pool keeps
            // the width from its graphics info.
            if (xpdlPool.Milestones == null || xpdlPool.Milestones.Milestone == null) return;

            float milestoneX = 50;
            foreach (Xpdl.Milestone xpdlMil in xpdlPool.Milestones.Milestone)
            {
                Milestone bpmnMil = new Milestone();
                bpmnMil.Id = getId(xpdlMil.Id);
                bpmnMil.Name = xpdlMil.Name;
                if (xpdlMil.Documentation != null)
                {
                    bpmnMil.Documentation = xpdlMil.Documentation.Value;
                }

                setElementGraphicsInfo(bpmnMil.GraphicalProperties, xpdlMil.NodeGraphicsInfos,
                    bpmnMil.DefaultGraphicalProperties);

                // Milestone's position
                bpmnMil.GraphicalProperties.X = milestoneX;
                // The running X uses the width from setElementGraphicsInfo, so a milestone without
                // graphics info advances by its default width.
                milestoneX += bpmnMil.GraphicalProperties.Width;

                // Adding to pool's collection
                bpmnMil.ParentPool = bpmnPool;
                bpmnPool.Milestones.Add(bpmnMil);
                // As with lanes, the first milestone makes the pool bounded and non-main.
                if (!bpmnPool.BoundaryVisible)
                {
                    bpmnPool.BoundaryVisible = true;
                    bpmnPool.MainPool = false;
                }

                LoadExtendedAttributes(bpmnMil, xpdlMil);
                count++;
            }

            // Adjusting the diagram's pool size
            if (count > 0)
            {
                bpmnPool.GraphicalProperties.Width = bpmnPool.Milestones[count - 1].GraphicalProperties.Right;
            }
        }

        /// <summary>
        /// Compares each process's converted id with the pool's process reference, using their
        /// string forms. Only the first match is handled. When nothing matches, the pool's process
        /// reference stays without name or documentation.
        /// </summary>
        private void findProcess(BusinessDiagram diagram, Xpdl.PackageType packageType, Pool bpmnPool)
        {
            for (int i = 0; i < packageType.WorkflowProcesses.WorkflowProcess.Length; i++)
            {
                Guid guid = getId(packageType.WorkflowProcesses.WorkflowProcess[i].Id);

                if (guid.ToString() == bpmnPool.ProcessRef.Id.ToString())
                {
                    processProcess(diagram, packageType, bpmnPool, packageType.WorkflowProcesses.WorkflowProcess[i]);
                    return;
                }
            }
        }

        /// <summary>
        /// Copies the process name onto the pool's process reference. The documentation becomes an
        /// empty string when the header or its description is absent.
        /// </summary>
        private void processProcess(BusinessDiagram diagram, Xpdl.PackageType packageType, Pool bpmnPool, Xpdl.ProcessType processType)
        {
            bpmnPool.ProcessRef.Name = processType.Name;
            bpmnPool.ProcessRef.Documentation = processType.ProcessHeader == null
                                                || processType.ProcessHeader.Description == null
                    ? string.Empty
                    : processType.ProcessHeader.Description.Value;

            // set the same documentation, because there is not a direct connection between the XPDL Pool and its process.
            bpmnPool.Documentation = bpmnPool.ProcessRef.Documentation;

            // Extended attributes of the XPDL process are loaded onto the pool, not onto its
            // process reference.
            LoadExtendedAttributes(bpmnPool, processType);
        }

        /// <summary>
        /// Only artifacts of type Group are converted; every other artifact type is skipped. A
        /// group with no ActivitySetId goes to the diagram's top level. Otherwise it goes into the
        /// embedded subprocess with that id, and it is dropped when no such subprocess is found.
        /// </summary>
        private void processGroups(BusinessDiagram diagram, Xpdl.PackageType packageType)
        {
            if (packageType.Artifacts == null || packageType.Artifacts.Artifact == null) return;

            for (int i = 0; i < packageType.Artifacts.Artifact.Length; i++)
            {
                PrireNor.PM.BusinessEntities.XPDL22.Artifact art = packageType.Artifacts.Artifact[i];
                if (art.ArtifactType == Xpdl.ArtifactType.Group)
                {
                    PrireNor.PM.BusinessEntities.BPMN.Group group = new PrireNor.PM.BusinessEntities.BPMN.Group();
                    group.Id = getId(art.Id);
                    group.Name = art.Name;
                    group.BAName = art.GroupName;

                    setElementGraphicsInfo(group.GraphicalProperties, art.NodeGraphicsInfos,
                                            group.DefaultGraphicalProperties);

                    if (art.ActivitySetId == null)
                    {
                        diagram.Groups.Add(group);
                        // FindAddedElements is called right after the group is added, with the
                        // group as its argument.
                        diagram.FindAddedElements(group);
                        continue;
                    }

                    EmbeddedSubProcess embeddedSubProcess = diagram.GetEmbeddedSubProcess(getId(art.ActivitySetId));

                    if (embeddedSubProcess != null)
                    {
                        embeddedSubProcess.Groups.Add(group);
                        // The embedded subprocess keeps its own element collection, so the static
                        // overload is given that collection instead of the diagram's.
                        Diagram.FindAddedElements(embeddedSubProcess.GraphicalElements, group);
                    }
                }
            }
        }

        /// <summary>
        /// Needs processPools to have run: with no XPDL pools, the activities go into the main pool
        /// that processPools created. Otherwise each XPDL pool's converted id is used to fetch the
        /// BPMN pool built for it.
        /// </summary>
        private void processElements(BusinessDiagram diagram, Xpdl.PackageType packageType)
        {
            if (packageType.Pools.Pool == null)
            {
                Pool pool = diagram.GetMainPool();
                processPoolElements(diagram, packageType, pool);
                return;
            }
            for (int i = 0; i < packageType.Pools.Pool.Length; i++)
            {
                if (packageType.Pools != null && packageType.Pools.Pool != null)
                {
                    var poolId = getId(packageType.Pools.Pool[i].Id);
                    Pool pool = diagram.GetPool(poolId);
                    processPoolElements(diagram, packageType, pool);
                }
            }
        }

        /// <summary>
        /// A null pool is skipped. Every workflow process whose id matches the pool's process
        /// reference contributes its activities; unlike findProcess, the scan does not stop at the
        /// first match. Activities land in bpmnPool.ProcessRef, not in the pool itself.
        /// </summary>
        private void processPoolElements(BusinessDiagram diagram, Xpdl.PackageType packageType, Pool bpmnPool)
        {
            if (bpmnPool == null) return;
            if (packageType.WorkflowProcesses == null || packageType.WorkflowProcesses.WorkflowProcess == null)
                return;

            for (int i = 0; i < packageType.WorkflowProcesses.WorkflowProcess.Length; i++)
            {
                Xpdl.ProcessType processType = packageType.WorkflowProcesses.WorkflowProcess[i];

                Guid guid = getId(processType.Id);

                if (guid.ToString() == bpmnPool.ProcessRef.Id.ToString())
                {
                    // A matching process with no activities is passed over so the scan can
                    // continue.
                    if (processType.Activities == null || processType.Activities.Activity == null)
                        continue;

                    for (int j = 0; j < processType.Activities.Activity.Length; j++)
                    {
                        Xpdl.Activity activity = processType.Activities.Activity[j];

                        processElement(bpmnPool.ProcessRef, processType, activity);
                    }
                }
            }
        }

        /// <summary>
        /// Maps one XPDL activity to a BPMN flow object by its kind and adds it to the given
        /// container. Routes become gateways, and block activities become embedded subprocesses.
        /// Implementations become reusable or reference subprocesses or tasks, events become start,
        /// intermediate or end events, and any other kind becomes a task built from an empty
        /// synthetic Implementation. Documentation, compensation, graphics, name, id, properties,
        /// loop settings, performers and extended attributes are then applied in that order.
        /// </summary>
        private void processElement(IGraphicalElementContainer<GraphicalElement> container, Xpdl.ProcessType processType,
                                    Xpdl.Activity activity)
        {
            FlowObject bpmnFlowObject = null;

            if (activity.ActivityItem is Xpdl.Route)
            {
                bpmnFlowObject = processGateway(activity);
            }
            else if (activity.ActivityItem is Xpdl.Implementation)
            {
                var implActivity = activity.ActivityItem as Xpdl.Implementation;
                if (implActivity.Item is Xpdl.SubFlow)
                {
                    bpmnFlowObject = processReusableSubProcess(activity, implActivity);
                }
                else if (implActivity.Item is Xpdl.Reference)
                {
                    SubProcess result = null;
                    // A reference implementation becomes a ReferenceSubProcess only for the
                    // PrireNor application type; any other application type gets a
                    // ReusableSubProcess. Both keep the transaction flag.
                    if (ApplicationType == ApplicationType.PrireNor)
                    {
                        result = new ReferenceSubProcess();
                    }
                    else
                    {
                        result = new ReusableSubProcess();
                    }
                    result.IsATransaction = activity.IsATransaction;
                    bpmnFlowObject = result;
                }
                else if (implActivity.Item is PrireNor.PM.BusinessEntities.XPDL22.Task)
                {
                    bpmnFlowObject = processTask(implActivity);
                }
                else if (implActivity.Item is PrireNor.PM.BusinessEntities.XPDL22.No)
                {
                    bpmnFlowObject = processTask(implActivity);
                }
                //ACTIVITY LOOP
                if (bpmnFlowObject is Activity)
                {
                    setLoopPropertiesToBPMN(bpmnFlowObject as Activity, activity);
                }
            }
            else if (activity.ActivityItem is PrireNor.PM.BusinessEntities.XPDL22.Event)
            {
                var implActivity = activity.ActivityItem as PrireNor.PM.BusinessEntities.XPDL22.Event;
                if (implActivity.Item is Xpdl.StartEvent)
                {
                    bpmnFlowObject = processStartEvent(implActivity);
                }
                else if (implActivity.Item is Xpdl.IntermediateEvent)
                {
                    bpmnFlowObject = processIntermediateEvent(implActivity);
                }
                else if (implActivity.Item is PrireNor.PM.BusinessEntities.XPDL22.EndEvent)
                {
                    bpmnFlowObject = processEndEvent(implActivity);
                }
            }
            else if (activity.ActivityItem is Xpdl.BlockActivity)
            {
                bpmnFlowObject = processEmbeddedSubProcess(activity, processType);
            }
            else
            {
                // The synthetic Implementation lets processTask choose the default task type by
                // application type in the same way it does for real tasks.
                Xpdl.Implementation impl = new Xpdl.Implementation();
                impl.Item = new PrireNor.PM.BusinessEntities.XPDL22.Task();
                bpmnFlowObject = (processTask(impl));
            }

            // A non-empty Description takes precedence; Documentation is used only when the
            // Description is missing or empty.
            if (activity.Description != null && !string.IsNullOrEmpty(activity.Description.Value))
            {
                bpmnFlowObject.Documentation = activity.Description.Value;
            }
            else if (activity.Documentation != null)
            {
                bpmnFlowObject.Documentation = activity.Documentation.Value;
            }

            // Following the XmlSerializer convention, the Specified flag tells whether the
            // optional attribute was present; only activities can be marked for compensation.
            if (activity.IsForCompensationSpecified && activity.IsForCompensation && bpmnFlowObject is Activity)
            {
                ((Activity)bpmnFlowObject).IsForCompensation = true;
            }

            setElementGraphicsInfo(bpmnFlowObject.GraphicalProperties, activity.NodeGraphicsInfos,
                                   bpmnFlowObject.DefaultGraphicalProperties);

            bpmnFlowObject.Name = activity.Name;
            // The id is set after the graphics, replacing whatever id the new flow object was
            // created with by the one converted from the XPDL activity.
            bpmnFlowObject.Id = getId(activity.Id);

            if (bpmnFlowObject is Activity)
            {
                Activity currentActivity = bpmnFlowObject as Activity;
                loadPropertiesBPMN(currentActivity, activity);
                setLoopPropertiesToBPMN(currentActivity, activity);

                // Each performer's raw value is appended in XPDL order; no lookup against the
                // participant list is made here.
                if (activity.Performers != null && activity.Performers.Performer != null)
                {
                    foreach (PrireNor.PM.BusinessEntities.XPDL22.Performer performer in activity.Performers.Performer)
                    {
                        currentActivity.Performers.Add(performer.Value);
                    }
                }
            }
            LoadExtendedAttributes(bpmnFlowObject, activity);

            container.GraphicalElements.Add(bpmnFlowObject);
        }

        /// <summary>
        /// Rebuilds the shared _participantList, reusing the existing list by clearing it. If the
        /// package has no participants, the method returns without clearing, so entries from an
        /// earlier call remain. Organization participants become an Entity named after the
        /// participant, and every other participant type becomes a Role; the participant's id and
        /// description are kept.
        /// </summary>
        private void processParticipants(BusinessDiagram diagram, Xpdl.PackageType packageType)
        {
            if (packageType.Participants != null && packageType.Participants.Participant != null)
            {
                if (_participantList != null)
                {
                    _participantList.Clear();
                }
                else
                {
                    _participantList = new List<Participant>();
                }
                foreach (Xpdl.Participant participant in packageType.Participants.Participant)
                {
                    PrireNor.PM.BusinessEntities.BPMN.Participant bpmnParticipant = new PrireNor.PM.BusinessEntities.BPMN.Participant();

                    if (participant.Description != null)
                    {
                        bpmnParticipant.Documentation = participant.Description.Value;
                    }

                    bpmnParticipant.Id = getId(participant.Id);

                    if (participant.ParticipantType.Type == Xpdl.ParticipantTypeType.Organization)
                    {
                        //If the participant type is organization, that participant is mapped to an entity
                        Entity entity = new Entity();
                        entity.Name = participant.Name;
                        bpmnParticipant.EntityRef = entity;
                    }
                    else
                    {
                        //If the participant type is different, that participant is mapped to a role
                        Role role = new Role();
                        role.Name = participant.Name;
                        bpmnParticipant.RoleRef = role;
                    }

                    _participantList.Add(bpmnParticipant);
                }

            }
        }

        /// <summary>
        /// Maps the XPDL gateway type to a BPMN gateway. Exclusive_Data, and Exclusive with a Data
        /// exclusive type, become data-based gateways that keep marker visibility. Exclusive with
        /// any other exclusive type, and Event, become event-based gateways that keep the
        /// Instantiate flag. Inclusive and OR become inclusive, and Parallel and AND become
        /// parallel. A gateway type not listed returns null.
        /// </summary>
        private FlowObject processGateway(Xpdl.Activity activity)
        {
            FlowObject bpmnGateway = null;
            Xpdl.Route xpdlRoute = activity.ActivityItem as Xpdl.Route;
            switch (xpdlRoute.GatewayType)
            {
                case Xpdl.RouteGatewayType.Exclusive_Data:
                    bpmnGateway = new DataBasedGateway();
                    ((DataBasedGateway)bpmnGateway).MarkerVisible = xpdlRoute.MarkerVisible;
                    break;

                case Xpdl.RouteGatewayType.Inclusive:
                case Xpdl.RouteGatewayType.OR:
                    bpmnGateway = new InclusiveGateway();
                    break;

                case Xpdl.RouteGatewayType.Parallel:
                case Xpdl.RouteGatewayType.AND:
                    bpmnGateway = new ParallelGateway();
                    break;

                case Xpdl.RouteGatewayType.Exclusive:
                    if (xpdlRoute.ExclusiveType == Xpdl.RouteExclusiveType.Data)
                    {
                        bpmnGateway = new DataBasedGateway();
                        ((DataBasedGateway)bpmnGateway).MarkerVisible = xpdlRoute.MarkerVisible;
                    }
                    else
                    {
                        bpmnGateway = new EventBasedGateway();
                        ((EventBasedGateway)bpmnGateway).Instantiate = xpdlRoute.Instantiate;
                    }
                    break;

                case Xpdl.RouteGatewayType.Complex:
                    ComplexGateway complex = new ComplexGateway();
                    // A complex gateway gets an incoming or outgoing Expression only when the
                    // matching condition text is non-empty; otherwise that condition stays unset.
                    if (!string.IsNullOrEmpty(xpdlRoute.IncomingCondition))
                    {
                        complex.IncomingCondition = new Expression();
                        complex.IncomingCondition.ExpressionBody = xpdlRoute.IncomingCondition;
                    }
                    if (!string.IsNullOrEmpty(xpdlRoute.OutgoingCondition))
                    {
                        complex.OutgoingCondition = new Expression();
                        complex.OutgoingCondition.ExpressionBody = xpdlRoute.OutgoingCondition;
                    }
                    bpmnGateway = complex;
                    break;

                case Xpdl.RouteGatewayType.Event:
                    bpmnGateway = new EventBasedGateway();
                    ((EventBasedGateway)bpmnGateway).Instantiate = xpdlRoute.Instantiate;
                    break;
            }
            return bpmnGateway;
        }

        /// <summary>
        /// The referenced diagram and process are built as objects that carry only an id. Each is
        /// created only when its XPDL string is non-empty, so a subflow without PackageRef keeps a
        /// null DiagramRef.
        /// </summary>
        private FlowObject processReusableSubProcess(Xpdl.Activity activity, Xpdl.Implementation implActivity)
        {
            Xpdl.SubFlow xpdlSubFlow = implActivity.Item as Xpdl.SubFlow;
            ReusableSubProcess bpmnReusableSubProcess = new ReusableSubProcess();
            bpmnReusableSubProcess.IsATransaction = activity.IsATransaction;

            if (!string.IsNullOrEmpty(xpdlSubFlow.PackageRef))
            {
                bpmnReusableSubProcess.DiagramRef = new Diagram();
                bpmnReusableSubProcess.DiagramRef.Id = getId(xpdlSubFlow.PackageRef);
            }
            if (!string.IsNullOrEmpty(xpdlSubFlow.Id))
            {
                bpmnReusableSubProcess.ProcessRef = new Process();
                bpmnReusableSubProcess.ProcessRef.Id = getId(xpdlSubFlow.Id);
            }
            return bpmnReusableSubProcess;
        }

        /// <summary>
        /// An XPDL No implementation is treated as an empty Task. For the MicrosoftVisio
        /// application type, tasks with no item, reference, application or unknown items all become
        /// UserTask. Otherwise those cases become NoneTask, except that references become
        /// ReferenceTask. Service, script, user, manual, receive and send tasks map to their own
        /// types for every application type.
        /// </summary>
        private FlowObject processTask(Xpdl.Implementation implActivity)
        {
            FlowObject bpmnTask = null;
            PrireNor.PM.BusinessEntities.XPDL22.Task xpdlTask = null;
            if (implActivity.Item is PrireNor.PM.BusinessEntities.XPDL22.Task)
            {
                xpdlTask = implActivity.Item as PrireNor.PM.BusinessEntities.XPDL22.Task;
            }
            else if (implActivity.Item is PrireNor.PM.BusinessEntities.XPDL22.No)
            {
                xpdlTask = new PrireNor.PM.BusinessEntities.XPDL22.Task();
            }

            if (xpdlTask.Item == null)
            {
                if (ApplicationType == ApplicationType.MicrosoftVisio)
                {
                    bpmnTask = new UserTask();
                }
                else
                {
                    //set false it (none task) when implementation task is equals to none
                    bpmnTask = new NoneTask();
                }
            }
            else if (xpdlTask.Item is Xpdl.TaskService)
            {
                bpmnTask = new ServiceTask();

            }
            else if (xpdlTask.Item is Xpdl.TaskScript)
            {
                bpmnTask = new ScriptTask();

            }
            else if (xpdlTask.Item is Xpdl.TaskReference)
            {
                if (ApplicationType == ApplicationType.MicrosoftVisio)
                {
                    bpmnTask = new UserTask();
                }
                else
                {
                    bpmnTask = new ReferenceTask();
                }
            }
            else if (xpdlTask.Item is PrireNor.PM.BusinessEntities.XPDL22.TaskApplication)
            {
                if (ApplicationType == ApplicationType.MicrosoftVisio)
                {
                    bpmnTask = new UserTask();
                }
                else
                {

                    //set false it (none task) when implementation task is equals to none
                    bpmnTask = new NoneTask();
                }
            }
            else if (xpdlTask.Item is PrireNor.PM.BusinessEntities.XPDL22.TaskUser)
            {
                bpmnTask = new UserTask();
            }
            else if (xpdlTask.Item is Xpdl.TaskManual)
            {
                bpmnTask = new ManualTask();
            }
            else if (xpdlTask.Item is PrireNor.PM.BusinessEntities.XPDL22.TaskReceive)
            {
                bpmnTask = new ReceiveTask();
            }
            else if (xpdlTask.Item is PrireNor.PM.BusinessEntities.XPDL22.TaskSend)
            {
                bpmnTask = new SendTask();
            }
            else if (ApplicationType == ApplicationType.MicrosoftVisio)
            {
                bpmnTask = new UserTask();
            }
            else
            {
                //set false it (none task) when implementation task is equals to none
                bpmnTask = new NoneTask();
            }
            return bpmnTask;
        }

    }
}
