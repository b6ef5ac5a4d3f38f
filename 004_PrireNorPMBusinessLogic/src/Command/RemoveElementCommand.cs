/*
 * Removes one graphical element from a BPMN diagram model and can put it back. Execute finds the
 * element either inside the sub-process named by SubProcessId or at diagram level. Before changing
 * anything it serializes a snapshot of that sub-process or of the whole collaboration. It then
 * dispatches on the element kind: participant, lane, milestone, group, or an ordinary flow
 * element, artifact or message flow. Undo reads the snapshot back with DeserializeData, finds the
 * element in it and reinserts that element or a clone into the live diagram, relinking connectors
 * to live endpoints. Every model change is announced through ElementManager.OnCommandExecuted as a
 * RemoveElement, AddElement or AttachEvent notification, and Undo depends on Execute having stored
 * a snapshot first.
 */
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.BusinessLogic.Runtime;
using System;

namespace PrireNor.PM.BusinessLogic.Command
{
    /// <summary>
    /// Element remove command
    /// </summary>
    internal class RemoveElementCommand : GraphicalElementCommand
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="CommandArgs"></param>
        /// <param name="model"></param>
        /// <param name="elementManager"></param>
        public RemoveElementCommand(GraphicalElementEventArgs CommandArgs, DiagramModel model, ElementManager elementManager)
            : base(CommandArgs, model, elementManager)
        {
        }

        /// <summary>
        ///     Gets the type of the command
        /// </summary>
        /// <value></value>
        public override CommandType CommandType => CommandType.RemoveElement;

        /// <summary>
        ///     Gets the command description
        /// </summary>
        /// <value></value>
        public override string Description => "Removes an element from a diagram.";

        /// <summary>
        ///     Executes the command
        /// </summary>
        /// <returns></returns>
        public override bool Execute()
        {
            // The diagram is looked up by DiagramId; a null result returns false before anything
            // is serialized or changed.
            var diagram = DiagramModel.Diagrams[CommandArgs.DiagramId];

            if (diagram == null)
            {
                return false;
            }

            // This is the collection owner the element is removed from. It becomes the sub-process
            // when one is given, or the owning participant's Process otherwise. It stays null for
            // elements that no participant owns, which is why later branches for message flows and
            // groups do not touch it.
            IFlowElementsContainer flowElementContainer = null;

            GraphicalElementBase currentElement = null;

            SubProcess parentSubProcess = null;

            // A SubProcessId limits the search to that sub-process and makes the snapshot cover
            // only the sub-process.
            if (CommandArgs.SubProcessId != null)
            {
                // If no sub-process has this id, parentSubProcess stays null, so
                // flowElementContainer is set to null below and the diagram-level lookup further
                // down runs instead.
                parentSubProcess = BPMN20ModelUtil.GetSubProcess(diagram, CommandArgs.SubProcessId.Value);

                if (parentSubProcess != null)
                {
                    // The element is looked up among the sub-process's own graphical elements
                    // using the string form of its Id; an element outside that sub-process returns
                    // false with no change.
                    currentElement = parentSubProcess.GetGraphicalElement(CommandArgs.GraphicalElement.Id.ToString());

                    if (currentElement == null)
                    {
                        return false;
                    }

                    // The snapshot is taken while the element is still in place, so Undo can read
                    // the element back out of it. Serialization failing returns false before any
                    // removal, leaving the model untouched.
                    try
                    {
                        //Serialize the data for the Undo operation
                        SerializeData(parentSubProcess);
                    }
                    catch (Exception)
                    {
                        //If the subprocess doesn't exist, we don't need to Undo
                        //the operation.
                        return false;
                    }
                }

                flowElementContainer = parentSubProcess;
            }

            // Participants and lanes only exist at collaboration level, so asking to remove one
            // inside a sub-process throws instead of returning false; by this point the
            // sub-process snapshot has already been stored.
            if (parentSubProcess != null)
            {
                if ((CommandArgs.GraphicalElement.ElementType == ElementType.Participant) ||
                    (CommandArgs.GraphicalElement.ElementType == ElementType.Participant) ||
                    (CommandArgs.GraphicalElement.ElementType == ElementType.Lane))
                {
                    throw new InvalidOperationException("This element type can't be used into a SubProcess");
                }
            }

            // Reached when no SubProcessId was given, or when the given sub-process was not found.
            if (flowElementContainer == null)
            {
                Participant participant = null;

                // GetElement reports the owning participant through the ref argument; for an
                // element that belongs to no participant it stays null and so does
                // flowElementContainer.
                currentElement = BPMN20ModelUtil.GetElement(diagram, CommandArgs.GraphicalElement.Id, ref participant);

                if (currentElement == null)
                {
                    return false;
                }

                if (participant != null)
                {
                    // Flow elements and artifacts of a pool live in the participant's Process,
                    // which is therefore the container used for removal below.
                    flowElementContainer = participant.Process;
                }

                // Here the whole collaboration is serialized; Undo tells the two snapshot kinds
                // apart only by whether SubProcessId is null.
                try
                {
                    //Serialize the data for the Undo operation
                    SerializeData(diagram);
                }
                catch (Exception)
                {
                    //If the diagram doesn't exist, we don't need to Undo
                    //the operation.
                    return false;
                }
            }

            // Participants are recognized by ElementType, and lanes, milestones and groups by the
            // runtime type of the argument's element. Each of these handlers performs its own
            // lookup and its own notification, so the element found above is not used by them.
            if (CommandArgs.GraphicalElement.ElementType == ElementType.Participant)
            {
                return RemoveParticipant(diagram);
            }

            if (CommandArgs.GraphicalElement is Lane)
            {
                return RemoveLane(diagram);
            }

            if (CommandArgs.GraphicalElement is Milestone)
            {
                return RemoveMilestone(diagram);
            }

            // A group is an artifact of the sub-process or of the diagram, never of a
            // participant's process, so its removal uses those two artifact collections.
            if (CommandArgs.GraphicalElement is Group)
            {
                // serach group

                Group groupToRemove = null;
                if (parentSubProcess != null)
                {
                    // Artifacts are indexed by element Id; an artifact with this Id that is not a
                    // Group gives null through the as cast.
                    groupToRemove = parentSubProcess.Artifacts[CommandArgs.GraphicalElement.Id] as Group;
                    parentSubProcess.Artifacts.Remove(groupToRemove);
                }
                else
                {
                    groupToRemove = diagram.Artifacts[CommandArgs.GraphicalElement.Id] as Group;
                    diagram.Artifacts.Remove(groupToRemove);
                }

                // A missing group, or an artifact of another type, ends the command with false
                // before any notification is sent.
                if (groupToRemove == null)
                {
                    return false;
                }

                // The group itself is announced as removed before its members, so listeners drop
                // the group first.
                this.ElementManager.OnCommandExecuted(CommandArgs);

                // convert to remove each graphical elemenet to return to the original position.

                if (CommandArgs.Recursive)
                {
                    // sort to remove the last child into to first childs
                    groupToRemove.GraphicalElements.Sort(new InvertedGraphicalElementComparer<GraphicalElementBase>());

                    // Members are visited in the order given by the inverted comparer, which is
                    // the reverse of the GraphicalElementComparer order that Undo uses at 495 to
                    // re-add them. Each member is removed by its own nested command, which stores
                    // its own snapshot; those nested commands are discarded, so Undo restores
                    // members from this command's group snapshot instead.
                    foreach (var subElement in groupToRemove.GraphicalElements)
                    {
                        // boundaries event are excludeded because the parent elemenet will remove
                        // them
                        if (subElement is BoundaryEvent)
                        {
                            continue;
                        }

                        // Only the diagram id, the sub-process id and the member itself are copied
                        // into the nested command's arguments.
                        GraphicalElementEventArgs removeEventArgs = new GraphicalElementEventArgs(CommandType.RemoveElement.ToString(), CommandArgs.DiagramId);
                        removeEventArgs.SubProcessId = CommandArgs.SubProcessId;
                        removeEventArgs.GraphicalElement = subElement;

                        var removeCommand = new RemoveElementCommand(removeEventArgs, DiagramModel, this.ElementManager);
                        // The nested result is ignored; a member that cannot be found is simply
                        // left where it is and the loop continues.
                        removeCommand.Execute();
                    }

                    // Note that RemoveElementCommand remove the graphical element from its group before to send the command 
                    // executed, also deleete the reference from the group

                    groupToRemove.GraphicalElements.Clear();
                }
            }
            else
            {
                // A sub-process's own children are deleted through CommandHelper before the
                // sub-process leaves its container, while they are still reachable from it.
                if (currentElement is SubProcess)
                {
                    CommandHelper.DeleteChildren(CommandArgs, (SubProcess)currentElement, this.ElementManager);
                }

                // we will remove the element from all groups, 
                // because this element is deleted at elemnt control level  

                if (parentSubProcess != null)
                {
                    // Group membership is cleared in the same scope that owns the groups: the
                    // sub-process artifacts for nested elements and the diagram artifacts
                    // otherwise.
                    CommandHelper.RemoveElementFromGroups(parentSubProcess.Artifacts, currentElement);
                }
                else
                {
                    CommandHelper.RemoveElementFromGroups(diagram.Artifacts, currentElement);
                }

                // Message flows are held by the diagram keyed by Id, not by any process, so they
                // are removed there and flowElementContainer is not needed.
                if (currentElement.ElementType == ElementType.MessageFlow)
                {
                    diagram.MessageFlows.Remove(currentElement.Id);
                }
                else if (currentElement is FlowElement)
                {
                    // Removing a data store reference also removes its DataStore from the diagram
                    // list when present. Undo adds the DataStore back only if it is absent, so the
                    // pair does not create duplicates.
                    if (currentElement.ElementType == ElementType.DataStoreReference)
                    {
                        var dataStoreReference = (DataStoreReference)currentElement;

                        if (dataStoreReference.DataStore != null && diagram.DataStore.Contains(dataStoreReference.DataStore))
                        {
                            diagram.DataStore.Remove(dataStoreReference.DataStore);
                        }
                    }

                    // For flow elements the container must have been resolved above, from the
                    // sub-process or from the owning participant's Process.
                    flowElementContainer.FlowElements.Remove((FlowElement)currentElement);
                }
                else if (currentElement is Artifact)
                {
                    flowElementContainer.Artifacts.Remove((Artifact)currentElement);
                }

                if (parentSubProcess != null)
                {
                    // Only removals inside a sub-process trigger SetEventDefinitionType, and it
                    // runs after the element has already left the sub-process.
                    CommandHelper.SetEventDefinitionType(parentSubProcess, this.ElementManager, diagram);
                }

                // The removal is announced after the model changes but before the connector
                // cleanup below, so the follow-up notifications arrive after it.
                this.ElementManager.OnCommandExecuted(CommandArgs);

                // Connecting objects carry links on their endpoints and on data inputs and
                // outputs, which are cleaned up here after the connector itself is gone.
                if (currentElement is IConnectingObject)
                {
                    IConnectingObject connectingObject = (IConnectingObject)currentElement;

                    // When the connector starts at an intermediate event, that event is removed
                    // from the same container too and announced in its own RemoveElement
                    // notification.
                    if (connectingObject.Source != null && connectingObject.Source is Event)
                    {
                        if (((Event)connectingObject.Source).EventType == EventType.Intermediate)
                        {
                            Event evnt = connectingObject.Source as Event;
                            flowElementContainer.FlowElements.Remove(evnt);

                            if (evnt.EventType == EventType.Boundary || evnt.EventType == EventType.Boundary && connectingObject.Target is Activity)
                            {
                                Activity activity = BPMN20ModelUtil.GetElement(diagram, connectingObject.Target.Id) as Activity;

                                if (activity != null)
                                {
                                    CommandHelper.UpdateIsForCompensationProperty(activity, diagram);
                                }
                            }

                            //The boundary event is queued so the lane that contains the activity would update the boundary event
                            //coordinates after being moved. 
                            var detachEvntArgs = (GraphicalElementEventArgs)CommandArgs.Clone();

                            // A clone of the arguments is reused so the event's notification keeps
                            // the diagram and sub-process ids and differs only in its element.
                            detachEvntArgs.CommandName = CommandType.RemoveElement.ToString();
                            detachEvntArgs.GraphicalElement = evnt;
                            this.ElementManager.OnCommandExecuted(detachEvntArgs);
                        }
                    }

                    // Sequence flows drop their references from the incoming and outgoing lists of
                    // their endpoints. Associations instead drop the data inputs and outputs they
                    // created.
                    if (connectingObject.ConnectingObjectType == ConnectingObjectType.SequenceFlow)
                    {
                        var sequenceFlow = connectingObject as SequenceFlow;
                        CommandHelper.RemoveIncomingAndOutgoingSequenceFlowReferences(sequenceFlow);
                    }
                    else if (connectingObject.ConnectingObjectType == ConnectingObjectType.Association)
                    {
                        // See RemoveConnectedDataInputDataOutputs below for the four endpoint
                        // combinations it handles.
                        RemoveConnectedDataInputDataOutputs(connectingObject);
                    }
                }

                // Both ids must name sequence flows for the merge to run. Example: current runs A
                // to X and otherRelated runs X to B; current is retargeted to B and otherRelated
                // is removed, leaving a single flow from A to B.
                if (CommandArgs.SplitConnectorId != null && CommandArgs.RelatedElementId != null)
                {
                    // The recursive lookup searches nested containers too, so the two flows may
                    // live inside sub-processes.
                    var current = BPMN20ModelUtil.GetElementRecursive(diagram, CommandArgs.SplitConnectorId.Value) as SequenceFlow;
                    var otherRelated = BPMN20ModelUtil.GetElementRecursive(diagram, CommandArgs.RelatedElementId.Value) as SequenceFlow;

                    // If either id does not resolve to a SequenceFlow, the merge is skipped and
                    // the command still returns true.
                    if (current != null && otherRelated != null)
                    {
                        // Inform to the undo command thatthe first sequence flow was modified 
                        var currentCenter = current.Source.GraphicalProperties.Center;
                        var otherRelatedCenter = otherRelated.Target.GraphicalProperties.Center;

                        // The same SequenceFlow descriptor and current's GraphicalProperties are
                        // passed to every notification in this merge.
                        var gpFailure = new ElementDescriptor();
                        gpFailure.Type = ElementType.SequenceFlow;

                        var modifiedSequenceFlowArgs = new GraphicalElementEventArgs(
                            CommandType.RemoveElement.ToString(), CommandArgs.DiagramId, gpFailure,
                            current.GraphicalProperties);

                        modifiedSequenceFlowArgs.SubProcessId = CommandArgs.SubProcessId;
                        modifiedSequenceFlowArgs.GraphicalElement = current;
                        // current is first announced as removed while it still points at its old
                        // target, so listeners can record its prior state.
                        this.ElementManager.OnCommandExecuted(modifiedSequenceFlowArgs);

                        // Retargeting happens between the remove and the add notifications, so the
                        // add below carries the merged endpoints.
                        current.Target = otherRelated.Target;

                        modifiedSequenceFlowArgs = new GraphicalElementEventArgs(
                            CommandType.RemoveElement.ToString(), CommandArgs.DiagramId, gpFailure,
                            current.GraphicalProperties);

                        modifiedSequenceFlowArgs.SubProcessId = CommandArgs.SubProcessId;
                        modifiedSequenceFlowArgs.GraphicalElement = otherRelated;
                        // The second flow is removed by a nested command, which stores its own
                        // snapshot and sends its own notifications.
                        var removeOtherCommand = new RemoveElementCommand(modifiedSequenceFlowArgs, this.DiagramModel, this.ElementManager);
                        removeOtherCommand.Execute();

                        gpFailure = new ElementDescriptor();
                        gpFailure.Type = ElementType.SequenceFlow;

                        // current is announced again as added. Here SplitConnectorId and
                        // RelatedElementId carry the ids of its source node and new target node,
                        // not flow ids as on input.
                        modifiedSequenceFlowArgs = new GraphicalElementEventArgs(
                            CommandType.AddElement.ToString(), CommandArgs.DiagramId, gpFailure,
                            current.GraphicalProperties);

                        modifiedSequenceFlowArgs.SubProcessId = CommandArgs.SubProcessId;
                        modifiedSequenceFlowArgs.SplitConnectorId = current.Source.Id;
                        modifiedSequenceFlowArgs.RelatedElementId = otherRelated.Target.Id;
                        modifiedSequenceFlowArgs.GraphicalElement = current;

                        this.ElementManager.OnCommandExecuted(modifiedSequenceFlowArgs);
                    }
                }
            }

            // Every branch that reaches this point counts as success, including a group with no
            // members.
            return true;
        }

        /// <summary>
        ///     Undoes the command
        /// </summary>
        /// <returns></returns>
        public override bool Undo()
        {
            // Undo repeats Execute's diagram lookup and returns false when the diagram is gone.
            var diagram = DiagramModel.Diagrams[CommandArgs.DiagramId];

            if (diagram == null)
            {
                return false;
            }

            IFlowElementsContainer flowElementContainer = null;

            GraphicalElementBase currentElement = null;

            Collaboration serializedDiagram = null;

            SubProcess serializedSubProcess = null;

            SubProcess currentSubProcess = null;

            // SubProcessId chooses which snapshot Execute stored: a Collaboration when it is null,
            // a SubProcess otherwise. If Execute fell back to the diagram-level path, the stored
            // Collaboration does not cast to SubProcess, and Undo returns false.
            if (CommandArgs.SubProcessId == null)
            {
                // A missing or differently typed snapshot yields null through the as cast and
                // returns false with nothing restored.
                serializedDiagram = DeserializeData() as Collaboration;

                if (serializedDiagram == null)
                {
                    return false;
                }

                Participant participant = null;

                // The element is taken from the snapshot, so it is that deserialized object that
                // gets reinserted into the live diagram.
                currentElement = BPMN20ModelUtil.GetElement(serializedDiagram, CommandArgs.GraphicalElement.Id, ref participant);

                if (currentElement == null)
                {
                    return false;
                }

                if (participant != null)
                {
                    // The snapshot's participant is matched to the live one by Id; if the pool no
                    // longer exists, flowElementContainer stays null.
                    Participant currentParticipant = diagram.Participants[participant.Id];

                    if (currentParticipant != null)
                    {
                        flowElementContainer = currentParticipant.Process;
                    }
                }
            }
            else
            {
                serializedSubProcess = DeserializeData() as SubProcess;

                if (serializedSubProcess == null)
                {
                    return false;
                }

                // Here the element is taken from the serialized sub-process rather than the
                // collaboration snapshot.
                currentElement = serializedSubProcess.GetGraphicalElement(CommandArgs.GraphicalElement.Id);

                if (currentElement == null)
                {
                    return false;
                }

                // The live sub-process receives the restored element; a missing one returns false.
                currentSubProcess = BPMN20ModelUtil.GetSubProcess(diagram, CommandArgs.SubProcessId.Value);

                if (currentSubProcess == null)
                {
                    return false;
                }

                flowElementContainer = currentSubProcess;
            }

            // The same restriction as in Execute applies: participants and lanes cannot be
            // restored inside a sub-process.
            if (currentSubProcess != null)
            {
                if ((CommandArgs.GraphicalElement.ElementType == ElementType.Participant) ||
                    (CommandArgs.GraphicalElement.ElementType == ElementType.Participant) ||
                    (CommandArgs.GraphicalElement.ElementType == ElementType.Lane))
                {
                    throw new InvalidOperationException("This element type can't be used into a SubProcess");
                }
            }

            // The specialized undo methods receive the collaboration snapshot, which is only
            // non-null on the diagram-level path.
            if (CommandArgs.GraphicalElement.ElementType == ElementType.Participant)
            {
                return this.UndoRemoveParticipant(diagram, serializedDiagram);
            }

            if (CommandArgs.GraphicalElement is Lane)
            {
                return this.UndoRemoveLane(diagram, serializedDiagram);
            }

            if (CommandArgs.GraphicalElement is Milestone)
            {
                return this.UndoRemoveMilestone(diagram, serializedDiagram);
            }

            // A group is restored from the snapshot, and its members are restored too when
            // Recursive is set.
            if (CommandArgs.GraphicalElement is Group)
            {
                Group serializedGroup = null;
                Group currentGroup = null;

                if (currentSubProcess != null)
                {
                    // A missing group, or an artifact of another type under this Id, returns false
                    // before anything is added.
                    serializedGroup = serializedSubProcess.Artifacts[CommandArgs.GraphicalElement.Id] as Group;

                    if (serializedGroup == null)
                    {
                        return false;
                    }

                    // clone current group 
                    currentGroup = (Group)serializedGroup.Clone();

                    // A clone of the snapshot's group enters the live model, while the snapshot's
                    // own group keeps the member list read below.
                    currentSubProcess.Artifacts.Add(currentGroup);
                }
                else
                {
                    serializedGroup = serializedDiagram.Artifacts[CommandArgs.GraphicalElement.Id] as Group;

                    if (serializedGroup == null)
                    {
                        return false;
                    }

                    // clone current group 
                    currentGroup = (Group)serializedGroup.Clone();

                    // At diagram level the restored group goes into the diagram's artifacts,
                    // mirroring where Execute removed it.
                    diagram.Artifacts.Add(currentGroup);
                }

                // CommandArgs is changed in place to refer to the restored group and its factory
                // type, so a later Execute of this command targets the live group.
                CommandArgs.ElementType = ElementFactory.GetElementFactory().GetElementType(currentGroup);
                CommandArgs.GraphicalElement = currentGroup;

                var addEvntArgs = (GraphicalElementEventArgs)CommandArgs.Clone();

                addEvntArgs.CommandName = CommandType.AddElement.ToString();
                // The group is announced as added before its members, which is the reverse of
                // Execute's order.
                this.ElementManager.OnCommandExecuted(addEvntArgs);

                // Add referemces
                if (currentSubProcess != null)
                {
                    BPMN20ModelUtil.FindAddedElementsToGroup(currentSubProcess.GraphicalElements, currentGroup);
                }
                else
                {
                    BPMN20ModelUtil.FindAddedElementsToGroup(diagram, currentGroup);
                }

                if (CommandArgs.Recursive)
                {
                    // Members are re-added in GraphicalElementComparer order, the opposite of the
                    // inverted order Execute used to remove them.
                    serializedGroup.GraphicalElements.Sort(new GraphicalElementComparer<GraphicalElementBase>());
                    foreach (var subElement in serializedGroup.GraphicalElements)
                    {
                        if (currentSubProcess != null)
                        {
                            flowElementContainer = currentSubProcess;
                        }
                        else
                        {
                            Participant participant = null;
                            // At diagram level each member's owner is looked up in the snapshot. A
                            // member with no participant, or whose participant is not live, makes
                            // Undo return false partway, after the group and earlier members have
                            // already been restored.
                            BPMN20ModelUtil.GetElement(serializedDiagram, subElement.Id, ref participant);

                            if (participant == null)
                            {
                                return false;
                            }

                            Participant currentParticipant = diagram.Participants[participant.Id];

                            if (currentParticipant == null)
                            {
                                return false;
                            }

                            flowElementContainer = currentParticipant.Process;
                        }

                        if (subElement is FlowElement)
                        {
                            // Members that are not flow elements are treated as artifacts and go
                            // into the container's artifact list.
                            flowElementContainer.FlowElements.Add((FlowElement)subElement);
                        }
                        else
                        {
                            flowElementContainer.Artifacts.Add((Artifact)subElement);
                        }

                        // The member is linked into the live group and then announced with its own
                        // AddElement notification.
                        currentGroup.GraphicalElements.Add(subElement);

                        GraphicalElementEventArgs uiargs = (GraphicalElementEventArgs)CommandArgs.Clone();

                        uiargs.CommandName = CommandType.AddElement.ToString();
                        uiargs.ElementType = ElementFactory.GetElementFactory().GetElementType(subElement);
                        uiargs.GraphicalElement = subElement;
                        this.ElementManager.OnCommandExecuted(uiargs);
                    }
                }

                return true;
            }
            else
            {
                // A restored connector still points at the snapshot's copies of its endpoints, so
                // these are swapped for the live elements with the same Ids.
                if (currentElement is IConnectingObject)
                {
                    var connectingObject = (IConnectingObject)currentElement;
                    // The serialized endpoints are kept in locals because the boundary-event and
                    // gateway checks below inspect them after the connector has been relinked.
                    var sourceSerializedObject = connectingObject.Source;
                    var targetSerializedObject = connectingObject.Target;

                    if (sourceSerializedObject != null)
                    {
                        if (currentSubProcess == null)
                        {
                            // Diagram-level connectors resolve their endpoints across the whole
                            // diagram, and sub-process connectors only within the live
                            // sub-process.
                            connectingObject.Source = BPMN20ModelUtil.GetElement(diagram, sourceSerializedObject.Id);
                        }
                        else
                        {
                            connectingObject.Source = BPMN20ModelUtil.GetElement((IFlowElementsContainer)currentSubProcess, sourceSerializedObject.Id);
                        }
                    }

                    if (targetSerializedObject != null)
                    {
                        if (currentSubProcess == null)
                        {
                            connectingObject.Target = BPMN20ModelUtil.GetElement(diagram, targetSerializedObject.Id);
                        }
                        else
                        {
                            connectingObject.Target = BPMN20ModelUtil.GetElement((IFlowElementsContainer)currentSubProcess, targetSerializedObject.Id);
                        }
                    }

                    // When the serialized source is a boundary event, Execute removed that event
                    // together with the connector, so the event object itself is added back and
                    // the connector reattached to it.
                    var boundaryEvent = sourceSerializedObject as BoundaryEvent;

                    if (boundaryEvent != null)
                    {
                        flowElementContainer.FlowElements.Add(boundaryEvent);

                        connectingObject.Source = boundaryEvent;

                        if (connectingObject is FlowElement)
                        {
                            // Connectors that are not flow elements go into the container's
                            // artifacts.
                            flowElementContainer.FlowElements.Add((FlowElement)connectingObject);
                        }
                        else
                        {
                            flowElementContainer.Artifacts.Add((Artifact)connectingObject);
                        }

                        // A connector leading to an activity makes that activity's
                        // IsForCompensation property be recomputed in the scope that holds it.
                        var activity = connectingObject.Target as Activity;

                        if (activity != null)
                        {
                            if (currentSubProcess == null)
                            {
                                CommandHelper.UpdateIsForCompensationProperty(activity, diagram);
                            }
                            else
                            {
                                CommandHelper.UpdateIsForCompensationProperty(activity, currentSubProcess);
                            }
                        }

                        // This case is announced as AttachEvent rather than AddElement, and it
                        // returns early, skipping the general reinsertion and AddElement
                        // notification below.
                        var addedBoundaryAttachedArgs = new AttachedEventEventArgs(CommandType.AttachEvent.ToString());
                        addedBoundaryAttachedArgs.DiagramId = CommandArgs.DiagramId;
                        addedBoundaryAttachedArgs.SubProcessId = CommandArgs.SubProcessId;
                        addedBoundaryAttachedArgs.ElementType = ElementFactory.GetElementFactory().GetElementType(currentElement);
                        addedBoundaryAttachedArgs.GraphicalElement = (GraphicalElementBase)connectingObject;
                        this.ElementManager.OnCommandExecuted(addedBoundaryAttachedArgs);

                        if (currentSubProcess == null)
                        {
                            CommandHelper.VerifyElementGroup(diagram.Artifacts, currentElement);
                        }
                        else
                        {
                            CommandHelper.VerifyElementGroup(currentSubProcess.Artifacts, currentElement);
                        }

                        return true;
                    }

                    // For a sequence flow that was its gateway's default flow, the live gateway
                    // gets the restored flow back as its default.
                    if (connectingObject.ConnectingObjectType == ConnectingObjectType.SequenceFlow)
                    {
                        var sequenceFlow = (SequenceFlow)connectingObject;

                        var gatewayElement = sourceSerializedObject as IGatewayWithDefaultSequenceFlow;

                        if (gatewayElement != null)
                        {
                            IGatewayWithDefaultSequenceFlow currentUserTask = (IGatewayWithDefaultSequenceFlow)BPMN20ModelUtil.GetElement(diagram, connectingObject.Source.Id);

                            if (gatewayElement.DefaultSequenceFlow != null)
                            {
                                // Ids are compared with CompareTo, so a result of 0 means the
                                // snapshot gateway's default flow is this flow.
                                if (gatewayElement.DefaultSequenceFlow.Id.CompareTo(sequenceFlow.Id) == 0)
                                {
                                    currentUserTask.DefaultSequenceFlow = sequenceFlow;
                                }
                            }
                        }

                        // update Incoming and Outgoing references
                        CommandHelper.UpdateIncomingAndOutgoingSequenceFlowReferences(sequenceFlow);
                    }
                    else if (connectingObject.ConnectingObjectType == ConnectingObjectType.Association)
                    {
                        // Association data inputs and outputs are rebuilt only when both endpoints
                        // resolved to live elements.
                        if ((connectingObject.Source != null) && (connectingObject.Target != null))
                        {
                            BPMN20ModelUtil.UpdateAssociationDataInputDataOutputs((Association)connectingObject);
                        }
                    }
                }
            }

            // General reinsertion mirrors Execute's removal: message flows go back to the diagram,
            // and flow elements or artifacts go back to the resolved container.
            if (currentElement is MessageFlow)
            {
                diagram.MessageFlows.Add((MessageFlow)currentElement);
            }
            else if (currentElement is FlowElement)
            {
                if (currentElement.ElementType == ElementType.DataStoreReference)
                {
                    var dataStoreReference = (DataStoreReference)currentElement;

                    // The DataStore is added only when it is absent, so restoring several
                    // references to the same store keeps a single entry.
                    if (dataStoreReference.DataStore != null && !diagram.DataStore.Contains(dataStoreReference.DataStore))
                    {
                        diagram.DataStore.Add(dataStoreReference.DataStore);
                    }
                }

                flowElementContainer.FlowElements.Add((FlowElement)currentElement);
            }
            else if (currentElement is Artifact)
            {
                flowElementContainer.Artifacts.Add((Artifact)currentElement);
            }

            // The restore is announced as AddElement with the factory type of the restored
            // element, using a clone of the original arguments.
            var args = (GraphicalElementEventArgs)CommandArgs.Clone();

            args.CommandName = CommandType.AddElement.ToString();
            args.ElementType = ElementFactory.GetElementFactory().GetElementType(currentElement);
            args.GraphicalElement = currentElement;
            this.ElementManager.OnCommandExecuted(args);

            if (currentSubProcess == null)
            {
                // Group membership is checked again in the scope whose groups Execute removed the
                // element from.
                CommandHelper.VerifyElementGroup(diagram.Artifacts, currentElement);
            }
            else
            {
                CommandHelper.VerifyElementGroup(currentSubProcess.Artifacts, currentElement);
            }

            // Remove the InputOutputSpecification since the iooutputs are not removed and that
            // causes a conflict when undoing/redoing the add operation
            var activityElement = currentElement as Activity;
            if (activityElement != null)
            {
                // The specification is cleared only after the AddElement notification, so
                // listeners received the activity with it still set.
                activityElement.IoSpecification = null;
            }

            return true;
        }

        /// <summary>
        ///     Removes the lane
        /// </summary>
        /// <param name="diagram"></param>
        /// <returns></returns>
        private bool RemoveLane(Collaboration diagram)
        {
            Participant participant = null;

            // The lane is found together with its participant; a lane outside any participant, or
            // an Id that is not a lane, returns false.
            var lane = BPMN20ModelUtil.GetElement(diagram, CommandArgs.GraphicalElement.Id, ref participant) as Lane;

            if ((participant == null) || (lane == null))
            {
                return false;
            }

            // Despite its name, laneSetIdx holds the lane's position within its lane set's Lanes
            // list, or -1 if no set contains it. The loops below apply that position to every lane
            // set.
            int laneSetIdx = -1;

            foreach (var ls in participant.Process.LaneSets)
            {
                if (ls.Lanes.Contains(lane))
                {
                    laneSetIdx = ls.Lanes.IndexOf(lane);
                    break;
                }
            }

            // The height is captured before any resizing, and is used below as the negative
            // vertical shift and as the amount the pool shrinks.
            float h = lane.GraphicalProperties.Height; // height of the lane to remove

            // childs of the lane
            var childs = lane.GetElements();
            // Children are removed in inverted comparer order, the reverse of the order
            // UndoRemoveLane restores them.
            childs.Sort(new InvertedGraphicalElementComparer<GraphicalElementBase>());

            bool translate = false;

            // An empty lane closes its gap by shifting content up only when some lane set has more
            // than one lane; a pool's only lane is removed without resizing.
            if (childs.Count == 0)
            {
                // elements required to translate
                foreach (var laneSet in participant.Process.LaneSets)
                {
                    if (laneSet.Lanes.Count > 1)
                    {
                        translate = true;
                        break;
                    }
                }
            }
            else
            {
                // Recursive removal deletes each child with a nested command first and then
                // applies the same gap-closing rule as an empty lane.
                if (this.CommandArgs.Recursive)
                {
                    // Remove each child to return to the initial state

                    foreach (var subElement in childs)
                    {
                        // The nested arguments carry no SubProcessId, so each child is looked up
                        // at diagram level.
                        GraphicalElementEventArgs removeEventArgs = new GraphicalElementEventArgs(CommandType.RemoveElement.ToString(), CommandArgs.DiagramId);
                        removeEventArgs.GraphicalElement = subElement;
                        var removeCommand = new RemoveElementCommand(removeEventArgs, this.DiagramModel, this.ElementManager);

                        removeCommand.Execute();
                    }

                    // elements required to translate
                    foreach (var laneSet in participant.Process.LaneSets)
                    {
                        if (laneSet.Lanes.Count > 1)
                        {
                            translate = true;
                            break;
                        }
                    }
                }
                else
                {
                    // Non-recursive removal keeps the children and lets a neighbour absorb the
                    // space, so the pool keeps its size. Example: three lanes at Y 0, 100 and 200,
                    // each 100 high. Removing index 1 makes lane 0 200 high; removing index 0
                    // moves lane 1 to Y 0 and makes it 200 high.
                    foreach (var laneSet in participant.Process.LaneSets)
                    {
                        if (laneSet.Lanes.Count > 1)
                        {
                            // Beacuse the height it only to reduce the sizes exists two forms of 
                            // resize based of the first added lane.

                            // If the removed lane is a consecutive one to the first top element, 
                            // the height is added to the upper lane.
                            if (laneSetIdx > 0)
                            {
                                var upperLane = laneSet.Lanes[laneSetIdx - 1];
                                upperLane.GraphicalProperties.Height += lane.GraphicalProperties.Height;
                            }
                            else
                            {
                                var lowerLane = laneSet.Lanes[laneSetIdx + 1];
                                lowerLane.GraphicalProperties.Y = lane.GraphicalProperties.Y;
                                lowerLane.GraphicalProperties.Height += lane.GraphicalProperties.Height;
                            }
                        }
                    }
                }
            }

            if (translate)
            {
                // The threshold starts at the lane's top in diagram coordinates, which is the pool
                // Y plus the lane Y. The lane height is added once for each set in which this is
                // not the last lane. Example: pool Y 50, lane Y 100, height 100, index 1 of 3 →
                // minY 250, with a shift of -100.
                var minY = participant.GraphicalProperties.Y + lane.GraphicalProperties.Y;

                foreach (var laneSet in participant.Process.LaneSets)
                {
                    if (laneSetIdx < laneSet.Lanes.Count - 1)
                    {
                        minY = minY + lane.GraphicalProperties.Height;
                    }
                }

                // TranslateY receives the threshold, the negative height, and the pool's
                // horizontal span and id, so only content inside this pool's width is moved.
                CommandHelper.TranslateY(
                    this.CommandArgs,
                    this.DiagramModel,
                    this.ElementManager,
                    minY,
                    -h,
                    participant.GraphicalProperties.X,
                    participant.GraphicalProperties.Right,
                    participant.Id);

                // The pool shrinks by the removed height and is searched again for elements that
                // the resize leaves outside it.
                participant.GraphicalProperties.Height -= h;

                // search new elements into the participant after resize
                CommandHelper.FindParticipantRemovedElements(diagram, participant);

                foreach (var laneSet in participant.Process.LaneSets)
                {
                    // Lanes after the removed one move up by its height; the ones before keep
                    // their positions.
                    for (int i = laneSetIdx + 1; i < laneSet.Lanes.Count; i++)
                    {
                        laneSet.Lanes[i].GraphicalProperties.Y -= h;
                    }
                }

                foreach (var milestone in participant.Milestones)
                {
                    // Milestones span the full pool height, so they follow its new height.
                    milestone.GraphicalProperties.Height = participant.GraphicalProperties.Height;
                }
            }

            // The lane leaves its set only after all geometry is adjusted, so the indexes above
            // refer to positions before removal.
            foreach (var laneSet in participant.Process.LaneSets)
            {
                if (laneSet.Lanes.Contains(lane))
                {
                    laneSet.Lanes.Remove(lane);
                    break;
                }
            }

            // The removal is announced with the original arguments once the lane is gone.
            this.ElementManager.OnCommandExecuted(CommandArgs);

            return true;
        }

        /// <summary>
        ///     Removes a milestone
        /// </summary>
        /// <param name="diagram"></param>
        /// <returns></returns>
        private bool RemoveMilestone(Collaboration diagram)
        {
            Participant participant = null;

            // The milestone is found together with its participant; anything else returns false.
            var milestone = BPMN20ModelUtil.GetElement(diagram, CommandArgs.GraphicalElement.Id, ref participant) as Milestone;

            if ((participant == null) ||
                (milestone == null))
            {
                return false;
            }

            int milestoneIdx = participant.Milestones.IndexOf(milestone);

            // The width is captured before resizing and is used as the negative horizontal shift
            // and the amount the pool narrows.
            float w = milestone.GraphicalProperties.Width; // width of the milestone to remove

            var childs = milestone.GetElements();
            // Children are sorted in ascending comparer order here, not in the inverted order used
            // for lanes.
            childs.Sort(new GraphicalElementComparer<GraphicalElementBase>());

            var resizeParticipant = false;

            // An empty milestone narrows the pool only when other milestones remain; a pool's only
            // milestone is removed without resizing.
            if (childs.Count == 0)
            {
                if (participant.Milestones.Count > 1)
                {
                    resizeParticipant = true;
                }
            }
            else
            {
                if (this.CommandArgs.Recursive)
                {
                    // Remove each child to return to the initial state

                    foreach (var subElement in childs)
                    {
                        GraphicalElementEventArgs removeEventArgs = new GraphicalElementEventArgs(CommandType.RemoveElement.ToString(), CommandArgs.DiagramId);

                        removeEventArgs.GraphicalElement = subElement;
                        var removeCommand = new RemoveElementCommand(removeEventArgs, this.DiagramModel, this.ElementManager);

                        removeCommand.Execute();
                    }

                    if (participant.Milestones.Count > 1)
                    {
                        resizeParticipant = true;
                    }
                }
                else
                {
                    // Non-recursive removal keeps the children and lets a neighbour absorb the
                    // width. Example: milestones at X 0, 150 and 300, each 150 wide. Removing
                    // index 1 widens milestone 0 to 300; removing index 0 moves milestone 1 to X 0
                    // and widens it to 300.
                    if (participant.Milestones.Count > 1)
                    {
                        // Beacuse the width it only to reduce the sizes exists two forms of 
                        // resize based of the first added lane.

                        // If the removed lane is a consecutive one to the first top element, 
                        // the width is added to the left lane.
                        if (milestoneIdx > 0)
                        {
                            var upperMilestone = participant.Milestones[milestoneIdx - 1];
                            upperMilestone.GraphicalProperties.Width += milestone.GraphicalProperties.Width;
                        }
                        else
                        {
                            var lowerMilestone = participant.Milestones[milestoneIdx + 1];
                            lowerMilestone.GraphicalProperties.X = milestone.GraphicalProperties.X;
                            lowerMilestone.GraphicalProperties.Width += milestone.GraphicalProperties.Width;
                        }
                    }
                }
            }

            if (resizeParticipant)
            {
                // The threshold is the milestone's left edge in diagram coordinates, plus its
                // width when it is not the last. Example: pool X 10, milestone X 200, width 150,
                // not last → minX 360, with a shift of -150.
                var minX = participant.GraphicalProperties.X + milestone.GraphicalProperties.X;

                // elements that must be translated
                if (milestoneIdx < participant.Milestones.Count - 1)
                {
                    minX = minX + milestone.GraphicalProperties.Width;
                }

                // TranslateX receives the pool's vertical span, so only content within this pool's
                // height is moved.
                CommandHelper.TranslateX(
                    this.CommandArgs,
                    this.DiagramModel,
                    this.ElementManager,
                    minX,
                    -w,
                    participant.GraphicalProperties.Y,
                    participant.GraphicalProperties.Bottom);

                // The pool narrows by the removed width and is searched again for elements left
                // outside it.
                participant.GraphicalProperties.Width -= w;

                CommandHelper.FindParticipantRemovedElements(diagram, participant);

                // Milestones to the right shift left by the removed width.
                for (int i = milestoneIdx + 1; i < participant.Milestones.Count; i++)
                {
                    participant.Milestones[i].GraphicalProperties.X -= w;
                }

                foreach (var laneSet in participant.Process.LaneSets)
                {
                    foreach (var lane in laneSet.Lanes)
                    {
                        // Every lane is stretched or shrunk to end at the pool's new right edge:
                        // pool width minus lane X.
                        lane.GraphicalProperties.Width = participant.GraphicalProperties.Width - lane.GraphicalProperties.X;
                    }
                }
            }

            // The milestone is removed only after the geometry is adjusted, so milestoneIdx still
            // matches the list used above.
            participant.Milestones.Remove(milestone);

            this.ElementManager.OnCommandExecuted(CommandArgs);

            return true;
        }

        /// <summary>
        ///     Removes the participant element
        /// </summary>
        /// <param name="diagram"></param>
        /// <returns></returns>
        private bool RemoveParticipant(Collaboration diagram)
        {
            // Participants are keyed by Id, and a missing one returns false.
            Participant participant = diagram.Participants[CommandArgs.GraphicalElement.Id];

            if (participant == null)
            {
                return false;
            }

            // The pool leaves the diagram before its contents are handled.
            diagram.Participants.Remove(participant);

            if (CommandArgs.Recursive)
            {
                // Recursive removal deletes everything in the pool's process through
                // CommandHelper.
                CommandHelper.DeleteChildren(CommandArgs, participant.Process, this.ElementManager);
            }
            else
            {
                // Without Recursive, the process's elements are sorted and each is checked against
                // the diagram by VerifyElementParticipant. The loop runs over an array copy, so
                // the process collections can change while it iterates.
                participant.Process.FlowElements.Sort(new GraphicalElementComparer<FlowElement>());
                participant.Process.Artifacts.Sort(new GraphicalElementComparer<Artifact>());

                var elementsArray = participant.Process.GraphicalElements.ToArray();

                foreach (var element in elementsArray)
                {
                    CommandHelper.VerifyElementParticipant(diagram, participant, element);
                }
            }

            // Lanes and milestones are cleared last, after element handling; UndoRemoveParticipant
            // takes the lane sets from the snapshot instead.
            foreach (var laneSet in participant.Process.LaneSets)
            {
                laneSet.Lanes.Clear();
            }

            participant.Milestones.Clear();

            // One notification covers the pool; the child handling above sends its own.
            this.ElementManager.OnCommandExecuted(CommandArgs);

            return true;
        }

        /// <summary>
        ///     Undoes the remove lane operation
        /// </summary>
        /// <param name="diagram"></param>
        /// <param name="oldDiagram"></param>
        /// <returns></returns>
        private bool UndoRemoveLane(Collaboration diagram, Collaboration oldDiagram)
        {
            Participant oldParticipant = null;

            // The lane and its pool are read from the collaboration snapshot, and either one
            // missing returns false.
            var oldLane = BPMN20ModelUtil.GetElement(oldDiagram, CommandArgs.GraphicalElement.Id, ref oldParticipant) as Lane;

            if ((oldParticipant == null) || (oldLane == null))
            {
                return false;
            }

            // The snapshot pool is matched to the live pool by Id; the lane cannot be restored if
            // that pool is gone.
            Participant participant = diagram.Participants[oldParticipant.Id];

            if (participant == null)
            {
                return false;
            }

            // A clone of the snapshot lane enters the live model under the live pool, while the
            // snapshot lane keeps the snapshot pool as its parent before its children are read.
            var currentLane = (Lane)oldLane.Clone();

            currentLane.ParentParticipant = participant;

            oldLane.ParentParticipant = oldParticipant;

            // childs of the lane
            var childs = oldLane.GetElements();

            // A pool with no lane sets gets an empty one, so index 0 below always exists.
            if (participant.Process.LaneSets.Count == 0)
            {
                participant.Process.LaneSets.Add(new LaneSet());
            }

            // We'll work with the first lane set only, because the current implementation doesn't 
            // allows to partially select lanes that belongs to a to sub-lane set.
            var currentLaneSet = participant.Process.LaneSets[0];
            var oldLaneSet = oldParticipant.Process.LaneSets[0];

            // In an empty lane set, the lane is simply added with no geometry changes.
            if (currentLaneSet.Lanes.Count == 0)
            {
                currentLaneSet.Lanes.Add(currentLane);
            }
            else
            {
                // The original position comes from the snapshot set, so the lane returns to the
                // slot it was removed from.
                int laneSetIdx = oldLaneSet.Lanes.IndexOf(oldLane);

                // modify geometric information of update the added element 
                float transY = currentLane.GraphicalProperties.Height;

                bool translate = false;

                // An empty lane, or a recursive removal, was undone by shifting content, so the
                // pool grows back. Non-recursive removal with children is undone by taking the
                // height back from the neighbour that absorbed it.
                if (childs.Count == 0)
                {
                    translate = true;
                }
                else if (this.CommandArgs.Recursive)
                {
                    translate = true;
                }
                else if (oldLaneSet.Lanes.Count > 1)
                {
                    if (laneSetIdx > 0)
                    {
                        var upperLane = currentLaneSet.Lanes[laneSetIdx - 1];
                        upperLane.GraphicalProperties.Height -= currentLane.GraphicalProperties.Height;
                    }
                    else
                    {
                        // With index 0, the lane that absorbed the space is the one now at index
                        // 0. It moves down and shrinks by the restored height. Example: 200 high
                        // at Y 0 becomes 100 high at Y 100.
                        var lowerLane = currentLaneSet.Lanes[laneSetIdx];
                        lowerLane.GraphicalProperties.Y += currentLane.GraphicalProperties.Height;
                        lowerLane.GraphicalProperties.Height -= currentLane.GraphicalProperties.Height;
                    }
                }

                // The insert happens before translation, so the loop below shifts only the lanes
                // after it.
                currentLaneSet.Lanes.Insert(laneSetIdx, currentLane);

                if (translate)
                {
                    // Unlike Execute, the threshold here is only the restored lane's top (snapshot
                    // pool Y plus lane Y), and the shift is its positive height.
                    var minY = oldParticipant.GraphicalProperties.Y + currentLane.GraphicalProperties.Y;

                    CommandHelper.TranslateY(
                        this.CommandArgs,
                        this.DiagramModel,
                        this.ElementManager,
                        minY,
                        transY,
                        participant.GraphicalProperties.X,
                        participant.GraphicalProperties.Right,
                        oldParticipant.Id);

                    // The pool grows by the restored height and is searched again for elements
                    // that now fall inside it.
                    participant.GraphicalProperties.Height += transY;

                    // search new elements into the participant after resize
                    CommandHelper.FindParticipantAddedElements(diagram, participant);

                    for (int i = laneSetIdx + 1; i < currentLaneSet.Lanes.Count; i++)
                    {
                        currentLaneSet.Lanes[i].GraphicalProperties.Y += transY;
                    }

                    foreach (var milestone in participant.Milestones)
                    {
                        milestone.GraphicalProperties.Height = participant.GraphicalProperties.Height;
                    }
                }
            }

            // Undo the child removed
            if (childs.Count > 0 && CommandArgs.Recursive)
            {
                // Each child is restored by a nested command that is given this command's snapshot
                // through SetSerializedData. With no SubProcessId, each nested Undo takes the
                // collaboration path.
                foreach (var child in childs)
                {
                    var removeChildCommand = new RemoveElementCommand(
                        new GraphicalElementEventArgs(CommandType.RemoveElement.ToString(), CommandArgs.DiagramId)
                        {
                            GraphicalElement = child
                        },
                        this.DiagramModel,
                        this.ElementManager);

                    removeChildCommand.SetSerializedData(this.GetSerializedData());
                    removeChildCommand.Undo();
                }
            }

            // update ElementGuide
            CommandArgs.GraphicalElement = currentLane;
            // CommandArgs now names the restored lane and its pool as the new container, and a
            // clone of it is announced as AddElement.
            CommandArgs.NewContainerId = participant.Id;
            var args = (GraphicalElementEventArgs)CommandArgs.Clone();

            args.CommandName = CommandType.AddElement.ToString();
            this.ElementManager.OnCommandExecuted(args);
            return true;
        }

        /// <summary>
        ///     Undos the remove milestone operation
        /// </summary>
        /// <param name="diagram"></param>
        /// <param name="oldDiagram"></param>
        /// <returns></returns>
        private bool UndoRemoveMilestone(Collaboration diagram, Collaboration oldDiagram)
        {
            Participant oldParticipant = null;

            // The milestone and its pool are read from the collaboration snapshot; either one
            // missing returns false.
            var oldMilestone = BPMN20ModelUtil.GetElement(oldDiagram, CommandArgs.GraphicalElement.Id, ref oldParticipant) as Milestone;

            if ((oldParticipant == null) ||
                (oldMilestone == null))
            {
                return false;
            }

            Participant participant = diagram.Participants[oldParticipant.Id];

            if (participant == null)
            {
                return false;
            }

            // The clone enters the live pool, while the snapshot milestone keeps the snapshot pool
            // as its parent before its children are read.
            var currentMilestone = (Milestone)oldMilestone.Clone();

            currentMilestone.ParentParticipant = participant;

            oldMilestone.ParentParticipant = oldParticipant;

            // childs of the lane
            var childs = oldMilestone.GetElements();

            // A pool with no milestones simply gets this one, with no resizing.
            if (participant.Milestones.Count == 0)
            {
                participant.Milestones.Add(currentMilestone);
            }
            else
            {
                int milestoneIdx = oldParticipant.Milestones.IndexOf(oldMilestone);

                // modify geometric information of update the added element 

                float transW = currentMilestone.GraphicalProperties.Width;

                bool resizeParticipant = false;

                // Mirrors RemoveMilestone: an empty milestone or a recursive removal widens the
                // pool again, and otherwise the neighbour gives back the width it absorbed.
                if (childs.Count == 0)
                {
                    resizeParticipant = true;
                }
                else if (this.CommandArgs.Recursive)
                {
                    resizeParticipant = true;
                }
                else if (oldParticipant.Milestones.Count > 1)
                {
                    if (milestoneIdx > 0)
                    {
                        var leftMilestone = participant.Milestones[milestoneIdx - 1];
                        leftMilestone.GraphicalProperties.Width -= currentMilestone.GraphicalProperties.Width;
                    }
                    else
                    {
                        // With index 0, the milestone now at index 0 moves right and narrows.
                        // Example: 300 wide at X 0 becomes 150 wide at X 150.
                        var rightMilestone = participant.Milestones[milestoneIdx];
                        rightMilestone.GraphicalProperties.X += currentMilestone.GraphicalProperties.Width;
                        rightMilestone.GraphicalProperties.Width -= currentMilestone.GraphicalProperties.Width;
                    }
                }

                // The insert happens before translation, so only the milestones after it shift
                // right.
                participant.Milestones.Insert(milestoneIdx, currentMilestone);

                if (resizeParticipant)
                {
                    // The threshold is the restored milestone's left edge, taken from the snapshot
                    // pool X plus the milestone X.
                    var minx = oldParticipant.GraphicalProperties.X + currentMilestone.GraphicalProperties.X;

                    // elements that must be translated

                    CommandHelper.TranslateX(
                        this.CommandArgs,
                        this.DiagramModel,
                        this.ElementManager,
                        minx,
                        transW,
                        participant.GraphicalProperties.Y,
                        participant.GraphicalProperties.Bottom);

                    // The pool widens by the restored width and is searched again for elements
                    // that now fall inside it.
                    participant.GraphicalProperties.Width += transW;

                    // search new elements into the participant after resize
                    CommandHelper.FindParticipantAddedElements(diagram, participant);

                    for (int i = milestoneIdx + 1; i < participant.Milestones.Count; i++)
                    {
                        participant.Milestones[i].GraphicalProperties.X += transW;
                    }

                    // adjust with and width for existing childrens
                    foreach (var laneSet in participant.Process.LaneSets)
                    {
                        foreach (var lane in laneSet.Lanes)
                        {
                            // Lanes are stretched to the widened pool, in the same way as
                            // RemoveMilestone.
                            lane.GraphicalProperties.Width = participant.GraphicalProperties.Width - lane.GraphicalProperties.X;
                        }
                    }
                }
            }

            // Undo the child removed
            if (childs.Count > 0 && CommandArgs.Recursive)
            {
                foreach (var child in childs)
                {
                    var removeChildCommand = new RemoveElementCommand(
                        new GraphicalElementEventArgs(CommandType.RemoveElement.ToString(), CommandArgs.DiagramId)
                        {
                            GraphicalElement = child
                        },
                        this.DiagramModel,
                        this.ElementManager);

                    // Children are restored by nested commands that share this command's snapshot,
                    // the same way lanes are.
                    removeChildCommand.SetSerializedData(this.GetSerializedData());
                    removeChildCommand.Undo();
                }
            }

            // update ElementGuide
            CommandArgs.GraphicalElement = currentMilestone;

            // CommandArgs now names the restored milestone and its pool, and a clone of it is
            // announced as AddElement.
            CommandArgs.NewContainerId = participant.Id;
            var args = (GraphicalElementEventArgs)CommandArgs.Clone();

            args.CommandName = CommandType.AddElement.ToString();
            this.ElementManager.OnCommandExecuted(args);

            return true;
        }

        /// <summary>
        ///     Undoes the remove participant operation
        /// </summary>
        /// <param name="diagram"></param>
        /// <param name="oldDiagram"></param>
        /// <returns></returns>
        private bool UndoRemoveParticipant(Collaboration diagram, Collaboration oldDiagram)
        {
            // The pool is read from the collaboration snapshot by Id, and a missing one returns
            // false.
            Participant participant = oldDiagram.Participants[CommandArgs.GraphicalElement.Id];

            if (participant == null)
            {
                return false;
            }

            // The clone gets a fresh Process that holds only the snapshot's lane sets. Its flow
            // elements and artifacts are filled in below only when Recursive is set.
            var currentParticipant = (Participant)participant.Clone();

            currentParticipant.Process = new Process();
            currentParticipant.Process.LaneSets = participant.Process.LaneSets;

            CommandArgs.ElementType = ElementFactory.GetElementFactory().GetElementType(currentParticipant);
            CommandArgs.GraphicalElement = currentParticipant;

            // The pool rejoins the diagram and is announced before its contents, so listeners see
            // the container first.
            diagram.Participants.Add(currentParticipant);

            var evArgs = (GraphicalElementEventArgs)CommandArgs.Clone();

            evArgs.CommandName = CommandType.AddElement.ToString();

            this.ElementManager.OnCommandExecuted(evArgs);

            // Once the pool exists, the diagram is searched for elements that now belong to it.
            CommandHelper.FindParticipantAddedElements(diagram, currentParticipant);

            // Recursive removal deleted the contents, so they are copied back from the snapshot in
            // comparer order, each with its own AddElement notification.
            if (CommandArgs.Recursive)
            {
                // Let's verify the order of the elements.
                participant.Process.FlowElements.Sort(new GraphicalElementComparer<FlowElement>());
                participant.Process.Artifacts.Sort(new GraphicalElementComparer<Artifact>());

                // Undo the child removed
                foreach (var child in participant.Process.GraphicalElements)
                {
                    if (child is FlowElement)
                    {
                        currentParticipant.Process.FlowElements.Add((FlowElement)child);
                    }
                    else
                    {
                        // Graphical elements that are not flow elements are treated as artifacts.
                        currentParticipant.Process.Artifacts.Add((Artifact)child);
                    }

                    var addChildComEvArgs = (GraphicalElementEventArgs)CommandArgs.Clone();

                    addChildComEvArgs.CommandName = CommandType.AddElement.ToString();
                    addChildComEvArgs.GraphicalElement = child;
                    addChildComEvArgs.ElementType = ElementFactory.GetElementFactory().GetElementType(child);

                    this.ElementManager.OnCommandExecuted(addChildComEvArgs);
                }
            }

            return true;
        }

        /// <summary>
        ///     Removes the connected data input data outputs
        /// </summary>
        /// <param name="connectingObject">The connecting object.</param>
        private static void RemoveConnectedDataInputDataOutputs(IConnectingObject connectingObject)
        {
            // An association links an item-aware element, such as data, to a node or to a sequence
            // flow. The branch depends on which end is item-aware, and an association with neither
            // end item-aware changes nothing.
            var itemAwareSourceObject = connectingObject.Source as IItemAwareElement;

            // Check if an ItemAwareElement is the element being removed (source of the Association)
            if (itemAwareSourceObject != null)
            {
                var flowNodeWithDataInputsTarget = connectingObject.Target as IFlowNodeWithDataInputs;

                // Target of the Association can contain DataInputs, remove the associated one
                if (flowNodeWithDataInputsTarget != null)
                {
                    // Data flowing into a node: the node's data input for this item is removed.
                    BPMN20ModelUtil.RemoveDataInput(flowNodeWithDataInputsTarget, itemAwareSourceObject);
                }
                // Target of the Association refers to a SequenceFlow
                else
                {
                    // Data associated with a sequence flow: the flow's source loses its matching
                    // data output and its target loses its matching data input.
                    var sequenceFlowTarget = connectingObject.Target as SequenceFlow;

                    if (sequenceFlowTarget != null)
                    {
                        var flownNodeWithDataOutputsSource = sequenceFlowTarget.Source as IFlowNodeWithDataOutputs;

                        // Origin node (Source) of the SequenceFlow can contain DataOutputs, remove the associated one
                        if (flownNodeWithDataOutputsSource != null)
                        {
                            BPMN20ModelUtil.RemoveDataOutput(flownNodeWithDataOutputsSource, itemAwareSourceObject);
                        }

                        var sequenceFlowNodeWithDataInputsTarget = sequenceFlowTarget.Target as IFlowNodeWithDataInputs;

                        // Destination node (Target) of the SequenceFlow can contain DataInputs, remove the associated one
                        if (sequenceFlowNodeWithDataInputsTarget != null)
                        {
                            BPMN20ModelUtil.RemoveDataInput(sequenceFlowNodeWithDataInputsTarget, itemAwareSourceObject);
                        }
                    }
                }
            }
            else
            {
                // The mirrored case: data is the target, so the matching outputs are removed from
                // the source node, or from both ends of a source sequence flow.
                var itemAwareTargetObject = connectingObject.Target as IItemAwareElement;

                // Check if an ItemAwareElement is the element being removed (target of the Association)
                if (itemAwareTargetObject != null)
                {
                    var flowNodeWithDataOutputsSource = connectingObject.Source as IFlowNodeWithDataOutputs;

                    // Source of the Association can contain DataOutputs, remove the associated one
                    if (flowNodeWithDataOutputsSource != null)
                    {
                        BPMN20ModelUtil.RemoveDataOutput(flowNodeWithDataOutputsSource, itemAwareTargetObject);
                    }
                    else
                    {
                        var sequenceFlowSource = connectingObject.Source as SequenceFlow;

                        if (sequenceFlowSource != null)
                        {
                            var flownNodeWithDataOutputsSource2 = sequenceFlowSource.Source as IFlowNodeWithDataOutputs;

                            // Origin node (Source) of the SequenceFlow can contain DataOutputs, remove the associated one
                            if (flownNodeWithDataOutputsSource2 != null)
                            {
                                BPMN20ModelUtil.RemoveDataOutput(flownNodeWithDataOutputsSource2, itemAwareTargetObject);
                            }

                            // A sequence-flow source also loses the matching data input on its own
                            // target, so both ends are cleaned, as in the source case above.
                            var flowNodeWithDataInputTarget = sequenceFlowSource.Target as IFlowNodeWithDataInputs;

                            // Destination node (Target) of the SequenceFlow can contain DataInputs, remove the associated one
                            if (flowNodeWithDataInputTarget != null)
                            {
                                BPMN20ModelUtil.RemoveDataInput(flowNodeWithDataInputTarget, itemAwareTargetObject);
                            }
                        }
                    }
                }
            }
        }
    }
}
