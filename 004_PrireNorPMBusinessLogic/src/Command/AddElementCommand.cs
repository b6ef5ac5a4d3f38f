/*
 * Adds one BPMN element to a diagram as an undoable command and reports each resulting model
 * change to the ElementManager. Execute either builds a new element from the factory and stores it
 * with SerializeData, or rebuilds the stored copy with DeserializeData, so a repeated run restores
 * the same element and Id. Participants, lanes and milestones go into the diagram or a parent
 * participant, shifting sibling lanes or milestones to make room. Every other element goes into a
 * pool's process or a subprocess, has its connector ends and artifact data set, and may split an
 * existing sequence flow into two. Undo hands a copy of the same arguments to
 * RemoveElementCommand.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Util;
// Persistence
using PrireNor.PM.Persistence;

using PrireNor.PM.BusinessLogic.Util;

namespace PrireNor.PM.BusinessLogic.Command
{
    /// <summary>
    /// Add Element Command class that handle the undo and redo operations of the BPMN elements
    /// </summary>
    internal class AddElementCommand : GraphicalElementCommand
    {
        #region Fields
        /// <summary>
        /// Logic to split in two another sequence flow
        /// </summary>
        private SequenceFlow _sequenceFlow;
        #endregion
        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="commandArgs">Graphical element event arguments instance</param>
        /// <param name="model">DiagramModel instance</param>
        /// <param name="elementManager">ElementManager instance that set up a new action for Command</param>
        public AddElementCommand(GraphicalElementEventArgs commandArgs, DiagramModel model, ElementManager elementManager) :
            base(commandArgs, model, elementManager)
        {
        }
        #endregion
        #region Properties
        /// <summary>
        /// Command type enum value associated with this Command implementation
        /// </summary>
        public override CommandType CommandType
        {
            // Returned by both CommandType and Name, so the command's name is the enum member's
            // text.
            get { return CommandType.AddElement; }
        }
        /// <summary>
        /// Name of Command
        /// </summary>
        public override string Name
        {
            get { return CommandType.AddElement.ToString(); }
        }

        /// <summary>
        /// Description of Command
        /// </summary>
        public override string Description
        {
            get { return "Add an element to diagram."; }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Executes the Command
        /// </summary>
        /// <returns>true if execution finished without errors</returns>
        public override bool Execute()
        {
            // A missing diagram makes the command fail with false before anything is changed or
            // stored.
            var diagram = DiagramModel.Diagrams[CommandArgs.DiagramId];

            if (diagram == null)
                return false;

            // The diagram is the default container; a subprocess replaces it below, and for
            // top-level elements processContainer is later set to the pool's process.
            BaseElement containerElement = diagram;
            IFlowElementsContainer processContainer = null;
            SubProcess subProcess = null;
            if (CommandArgs.SubProcessId.HasValue)
            {
                // An unknown subprocess Id throws instead of returning false, so the caller sees
                // an exception.
                subProcess = BPMN20ModelUtil.GetSubProcess(diagram, CommandArgs.SubProcessId.Value);
                if (subProcess == null)
                    throw new InvalidOperationException("The subprocess container is not found into the diagram");

                containerElement = subProcess;
                processContainer = subProcess;
            }

            GraphicalElementBase newBpmnElement = null;
            // With no stored data the element is built new; otherwise the stored copy is rebuilt,
            // so a repeated run does not create a second Id.
            if (GetSerializedData() == null)
            {
                newBpmnElement = ElementFactory.GetElementFactory().Create(CommandArgs.ElementType);
                if (newBpmnElement == null)
                    return false;

                // The Id, geometry, default text and default name are all set before
                // SerializeData, so the stored copy carries them and a later rebuild keeps the
                // same identity.
                newBpmnElement.Id = Guid.NewGuid();
                newBpmnElement.GraphicalProperties = CommandArgs.GraphicalProperties;
                CommandHelper.SetDefaultText(containerElement, newBpmnElement);
                CommandHelper.SetDefaultPrireNorName(containerElement, newBpmnElement);
                // If serialization throws, the command returns false before anything is added to
                // the model.
                try
                {
                    SerializeData(newBpmnElement);
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                // Deserialization exceptions are swallowed; a failure, or data that is not a
                // GraphicalElementBase, leaves the element null and ends in false below.
                try
                {
                    newBpmnElement = DeserializeData() as GraphicalElementBase;
                }
                catch
                {
                }
                if (newBpmnElement == null)
                    return false;
            }

            // This check runs on both the new and the rebuilt element, so a disallowed type inside
            // a subprocess throws before the model is touched.
            if (subProcess != null
                && !BPMN20ModelUtil.IsValidElementTypeForSubProcess(newBpmnElement.ElementType))
            {
                throw new InvalidOperationException("This element type can't be used into a SubProcess");
            }

            if (newBpmnElement.ElementType == ElementType.Participant)
            {
                // A participant goes straight into the diagram; listeners are notified first, then
                // CommandHelper.FindParticipantAddedElements is run on the diagram and the new
                // participant.
                var participant = newBpmnElement as Participant;
                diagram.Participants.Add(participant);
                this.CommandArgs.GraphicalElement = participant;
                this.ElementManager.OnCommandExecuted(this.CommandArgs);
                CommandHelper.FindParticipantAddedElements(diagram, participant);
            }
            else if (newBpmnElement.ElementType == ElementType.Lane)
            {
                // NewContainerId must name an existing participant; if it has no value,
                // Nullable.Value throws, and an unknown Id gives null and an ArgumentException.
                var parentParticipant = diagram.Participants[CommandArgs.NewContainerId.Value];
                if (parentParticipant == null)
                    throw new ArgumentException("Participant not found");

                var lane = newBpmnElement as Lane;
                // A participant with no lane set gets one, and lanes are always added to the first
                // set.
                lane.ParentParticipant = parentParticipant;
                if (parentParticipant.Process.LaneSets.Count == 0)
                    parentParticipant.Process.LaneSets.Add(new LaneSet());

                var laneSet = parentParticipant.Process.LaneSets[0];
                if (laneSet.Lanes.Count == 0)
                {
                    // The first lane needs no shifting because nothing sits below it.
                    laneSet.Lanes.Add(lane);
                }
                else
                {
                    // Passes TranslateY the absolute Y where the lane starts (participant Y plus
                    // the lane's relative Y), the lane height as the offset, and the participant's
                    // horizontal span and Id.
                    CommandHelper.TranslateY(this.CommandArgs,
                        this.DiagramModel,
                        this.ElementManager,
                        parentParticipant.GraphicalProperties.Y + lane.GraphicalProperties.Y,
                        lane.GraphicalProperties.Height,
                        parentParticipant.GraphicalProperties.X,
                        parentParticipant.GraphicalProperties.Right,
                        parentParticipant.Id);

                    // The pool grows by exactly the inserted lane's height, so existing lanes keep
                    // their heights.
                    parentParticipant.GraphicalProperties.Height += lane.GraphicalProperties.Height;

                    CommandHelper.FindParticipantAddedElements(diagram, parentParticipant);

                    // The new lane is inserted in front of the existing lane with the same Y, and
                    // that lane and every lane below it move down by the new height. Example:
                    // lanes at Y 0, 100 and 200, each 100 high, and a new lane at Y 100 give the
                    // order new(100), 200, 300 after the lane at 0.
                    bool added = false;
                    for (int index = 0; index < laneSet.Lanes.Count; index++)
                    {
                        var item = laneSet.Lanes[index];
                        if (item.GraphicalProperties.Y == lane.GraphicalProperties.Y)
                        {
                            laneSet.Lanes.Insert(index, lane);
                            added = true;
                            // Skips past the inserted lane so the loop does not meet it again;
                            // item still refers to the lane that was pushed down, which is shifted
                            // just below.
                            index++;
                        }

                        if (item.GraphicalProperties.Y >= lane.GraphicalProperties.Y)
                        {
                            item.GraphicalProperties.Y += lane.GraphicalProperties.Height;
                        }
                    }

                    // If no existing lane starts at the new Y, the lane is appended at the end,
                    // while lanes at or below its Y are still shifted.
                    if (!added)
                    {
                        laneSet.Lanes.Add(lane);
                    }
                }

                // Milestones span the whole pool height, so they are resized after any growth,
                // including when the first lane is added.
                foreach (Milestone item in parentParticipant.Milestones)
                {
                    item.GraphicalProperties.Height = parentParticipant.GraphicalProperties.Height;
                }

                this.CommandArgs.GraphicalElement = lane;
                this.ElementManager.OnCommandExecuted(this.CommandArgs);
            }
            else if (newBpmnElement.ElementType == ElementType.Milestone)
            {
                // Same participant lookup as for lanes, with the same exception on a missing Id or
                // missing value.
                var parentParticipant = diagram.Participants[CommandArgs.NewContainerId.Value];
                if (parentParticipant == null)
                {
                    throw new ArgumentException("Participant not found");
                }

                var milestone = (Milestone)newBpmnElement;
                milestone.ParentParticipant = parentParticipant;
                if (parentParticipant.Milestones.Count == 0)
                {
                    parentParticipant.Milestones.Add(milestone);
                }
                else
                {
                    // Mirrors the lane case on the horizontal axis: the start X is absolute
                    // (participant X plus the milestone's relative X), the shift is the milestone
                    // width, and the range is the participant's vertical span.
                    CommandHelper.TranslateX(this.CommandArgs,
                        this.DiagramModel,
                        this.ElementManager,
                        parentParticipant.GraphicalProperties.X + milestone.GraphicalProperties.X,
                        milestone.GraphicalProperties.Width,
                        parentParticipant.GraphicalProperties.Y,
                        parentParticipant.GraphicalProperties.Bottom);

                    parentParticipant.GraphicalProperties.Width += milestone.GraphicalProperties.Width;

                    CommandHelper.FindParticipantAddedElements(diagram, parentParticipant);

                    bool added = false;
                    // Inserts before the milestone with the same X and moves it and all later
                    // milestones right by the new width. Example: milestones at X 0 and 150, each
                    // 150 wide, and a new one at X 150 give the order 0, new(150), 300.
                    for (int index = 0; index < parentParticipant.Milestones.Count; index++)
                    {
                        var item = parentParticipant.Milestones[index];
                        if (item.GraphicalProperties.X == milestone.GraphicalProperties.X)
                        {
                            parentParticipant.Milestones.Insert(index, milestone);
                            added = true;
                            index++;
                        }

                        if (item.GraphicalProperties.X >= milestone.GraphicalProperties.X)
                        {
                            item.GraphicalProperties.X += milestone.GraphicalProperties.Width;
                        }
                    }

                    if (!added)
                    {
                        parentParticipant.Milestones.Add(milestone);
                    }
                }

                // Lanes stretch to the new pool width less their own X offset, e.g. pool width 900
                // and lane X 30 give a lane width of 870.
                foreach (LaneSet laneSet in parentParticipant.Process.LaneSets)
                {
                    foreach (Lane lane in laneSet.Lanes)
                    {
                        lane.GraphicalProperties.Width = parentParticipant.GraphicalProperties.Width
                            - lane.GraphicalProperties.X;
                    }
                }

                this.CommandArgs.GraphicalElement = milestone;
                this.ElementManager.OnCommandExecuted(this.CommandArgs);
            }
            else
            {
                // Only in process design mode is the element first moved inside the process pool's
                // borders, before the pool is found by location.
                if (this.ElementManager.ProjectMode == ProjectMode.ProcessDesign)
                {
                    ValidateElementIsInProcessPool(diagram, newBpmnElement);
                }

                var newElementContainer = default(Participant);
                if (subProcess == null)
                {
                    // At top level the owning pool is the one under the element's center; with no
                    // pool there, the command returns false even though the element has already
                    // been serialized.
                    newElementContainer = CommandHelper.GetPoolFromLocation(diagram, CommandArgs.GraphicalProperties.Center);
                    if (newElementContainer == null)
                        return false;

                    processContainer = newElementContainer.Process;
                }

                // Artifacts stay at diagram or subprocess level and are never added to a pool's
                // process.
                var dataArtifact = newBpmnElement as Artifact;
                if (dataArtifact != null)
                {
                    if (subProcess != null)
                    {
                        subProcess.Artifacts.Add(dataArtifact);
                    }
                    else
                    {
                        diagram.Artifacts.Add(dataArtifact);
                    }
                }
                else
                {
                    var flow = newBpmnElement as FlowElement;
                    if (flow != null)
                    {
                        // processContainer is the subprocess or the pool's process, so at this
                        // point it is never null.
                        processContainer.FlowElements.Add(flow);
                        if (flow.ElementType == ElementType.DataStoreReference)
                        {
                            var dataStoreReference = (DataStoreReference)flow;
                            // One DataStore can be shared by several references, so it is added to
                            // the diagram's list only once.
                            if (dataStoreReference.DataStore != null && !diagram.DataStore.Contains(dataStoreReference.DataStore))
                            {
                                diagram.DataStore.Add(dataStoreReference.DataStore);
                            }
                        }
                    }
                    else if (dataArtifact != null)
                    {
                        processContainer.Artifacts.Add(dataArtifact);
                    }
                    else
                    {
                        // Any element that is not an artifact, a flow element or a message flow
                        // throws here.
                        var newMessageFlow = newBpmnElement as MessageFlow;
                        if (newMessageFlow != null)
                        {
                            diagram.MessageFlows.Add(newMessageFlow);
                        }
                        else
                        {
                            throw new InvalidOperationException("Invalid element type");
                        }
                    }
                }

                var connector = newBpmnElement as IConnectingObject;
                var cmdConnectingObject = default(ConnectingObjectEventArgs);
                if (connector != null)
                {
                    // A connector must arrive with ConnectingObjectEventArgs; any other argument
                    // type makes this cast throw.
                    cmdConnectingObject = (ConnectingObjectEventArgs)CommandArgs;
                    if (cmdConnectingObject.StartElementId.HasValue)
                    {
                        // Message flows, and associations outside a subprocess, may link elements
                        // in different pools, so their ends are looked up across the whole
                        // diagram; other connectors are resolved only inside processContainer.
                        connector.Source = (connector.ConnectingObjectType == ConnectingObjectType.MessageFlow
                            || (connector.ConnectingObjectType == ConnectingObjectType.Association && subProcess == null)) ?
                            BPMN20ModelUtil.GetElement(diagram, cmdConnectingObject.StartElementId.Value) :
                            BPMN20ModelUtil.GetElement(processContainer, cmdConnectingObject.StartElementId.Value);

                        connector.SourcePort = cmdConnectingObject.StartPort;
                        // The source port and the condition type are updated only when a start
                        // element is given.
                        CommandHelper.UpdateSequenceFlowConditionType(connector);
                    }

                    if (cmdConnectingObject.EndElementId.HasValue)
                    {
                        connector.Target = (connector.ConnectingObjectType == ConnectingObjectType.MessageFlow
                            || (connector.ConnectingObjectType == ConnectingObjectType.Association && subProcess == null)) ?
                            BPMN20ModelUtil.GetElement(diagram, cmdConnectingObject.EndElementId.Value) :
                            BPMN20ModelUtil.GetElement(processContainer, cmdConnectingObject.EndElementId.Value);

                        connector.TargetPort = cmdConnectingObject.EndPort;
                    }

                    //Update connector edges
                    connector.Points.Clear();
                    connector.Points.AddRange(cmdConnectingObject.ConnectorPoints);

                    if (connector.ConnectingObjectType == ConnectingObjectType.SequenceFlow)
                    {
                        // Keeps the incoming and outgoing lists on both ends in step with the
                        // connector's new Source and Target.
                        CommandHelper.UpdateIncomingAndOutgoingSequenceFlowReferences((SequenceFlow)connector);
                    }

                    if (connector.ConnectingObjectType == ConnectingObjectType.Association)
                    {
                        BPMN20ModelUtil.UpdateAssociationDataInputDataOutputs((Association)connector);
                    }
                }

                if (newBpmnElement is Artifact)
                {
                    var artifact = (Artifact)newBpmnElement;
                    switch (artifact.ArtifactType)
                    {
                        case ArtifactType.Group:
                            var group = (Group)newBpmnElement;
                            if (subProcess == null)
                            {
                                // Which elements the new group gathers depends on where it was
                                // dropped: the whole diagram or only the subprocess's graphical
                                // elements.
                                BPMN20ModelUtil.FindAddedElementsToGroup(diagram, group);
                            }
                            else
                            {
                                BPMN20ModelUtil.FindAddedElementsToGroup(subProcess.GraphicalElements, group);
                            }
                            break;
                        case ArtifactType.Image:
                            var imageArtifact = (ImageArtifact)newBpmnElement;
                            // A picture is loaded from ImageArtifactPath only when the element has
                            // none, and the element then takes the bitmap's pixel width and
                            // height.
                            if (imageArtifact.Picture == null)
                            {
                                Bitmap picture = BitmapUtil.LoadImageArtifactPicture(CommandArgs.ImageArtifactPath);
                                imageArtifact.Picture = picture;
                                imageArtifact.GraphicalProperties.Width = imageArtifact.Picture.Width;
                                imageArtifact.GraphicalProperties.Height = imageArtifact.Picture.Height;
                            }

                            // Each image is written as the artifact Id plus ".png" in the
                            // diagram's image folder, which is created when it does not exist yet.
                            string imagePath = PersistenceUtil.GetFolderPath(DiagramModel, diagram.Id, PrireNor.PM.Persistence.Providers.ModelerSpecialFolder.ImageArtifactImages);
                            if (!Directory.Exists(imagePath))
                            {
                                Directory.CreateDirectory(imagePath);
                            }
                            if (imageArtifact.Picture != null)
                            {
                                imageArtifact.Picture.Save(string.Concat(imagePath, "\\", imageArtifact.Id.ToString(), ".png"), System.Drawing.Imaging.ImageFormat.Png);
                            }
                            break;
                        case ArtifactType.Header:
                            var headerArtifact = (HeaderArtifact)newBpmnElement;
                            headerArtifact.Diagram = diagram;
                            break;
                        case ArtifactType.Custom:
                            var customArtifact = (CustomArtifact)newBpmnElement;
                            // The model keeps one entry per custom type Id: an unknown type is
                            // added, and a known one is refreshed from the arguments with
                            // CopyFrom; the element itself refers to the instance from the
                            // arguments.
                            if (CommandArgs.CustomArtifactType != null)
                            {
                                CustomArtifactType customType = ElementManager.DiagramModel.CustomArtifactTypes[CommandArgs.CustomArtifactType.Id];
                                if (customType == null)
                                {
                                    ElementManager.DiagramModel.CustomArtifactTypes.Add(CommandArgs.CustomArtifactType);
                                }
                                else
                                {
                                    customType.CopyFrom(CommandArgs.CustomArtifactType);
                                }
                                customArtifact.CustomArtifactType = CommandArgs.CustomArtifactType;
                            }
                            // An unnamed custom artifact takes its type's name, which needs a type
                            // in the arguments.
                            if (string.IsNullOrEmpty(customArtifact.DisplayName) && CommandArgs.CustomArtifactType != null)
                            {
                                customArtifact.DisplayName = CommandArgs.CustomArtifactType.Name;
                            }

                            // Each custom type Id is listed once among the model's extended
                            // element types.
                            if (!this.DiagramModel.ExtendedAttributes.ElementTypes.Contains(customArtifact.CustomArtifactTypeId))
                            {
                                this.DiagramModel.ExtendedAttributes.ElementTypes.Add(
                                    new AttributeElementTypeItem<ElementType>(customArtifact.CustomArtifactTypeId)
                                    );
                            }
                            break;
                    }
                }

                SequenceFlow splitSequenceFlow = null;
                // A SplitConnectorId means the element was dropped onto an existing connector; the
                // lookup searches the whole diagram, including nested containers.
                if (CommandArgs.SplitConnectorId.HasValue)
                {
                    //Element added over a SequenceFlow
                    splitSequenceFlow = BPMN20ModelUtil.GetElementRecursive(diagram, CommandArgs.SplitConnectorId.Value) as SequenceFlow;
                    // Connectors never split a flow, and an Id that resolves to anything other
                    // than a SequenceFlow is ignored.
                    if (splitSequenceFlow != null && !(newBpmnElement is IConnectingObject))
                    {
                        //Remove connector reference on target
                        var targetAsFlowNode = (splitSequenceFlow.Target as FlowNode);
                        if (targetAsFlowNode != null)
                        {
                            // The split flow no longer ends at its old target, so it is removed
                            // from that target's incoming list by Id.
                            targetAsFlowNode.IncomingSequenceFlows.RemoveAll(flow => flow.Id == splitSequenceFlow.Id);
                        }

                        // Remove from Command history
                        var cmdRemoveElementArgs = new GraphicalElementEventArgs(CommandType.RemoveElement.ToString(), CommandArgs.DiagramId)
                        {
                            SubProcessId = CommandArgs.SubProcessId,
                            GraphicalElement = splitSequenceFlow
                        };
                        // Listeners are told the split flow was removed; it is reported again as
                        // added, with its new target, further below.
                        ElementManager.OnCommandExecuted(cmdRemoveElementArgs);
                    }
                }

                // Records which pool received a top-level element, so later steps that use the
                // arguments can find it.
                if (newElementContainer != null)
                {
                    CommandArgs.NewContainerId = newElementContainer.Id;
                }

                CommandArgs.GraphicalElement = newBpmnElement;
                if (subProcess != null)
                {
                    // For a subprocess, event definition types are updated before listeners are
                    // notified about the new element.
                    CommandHelper.SetEventDefinitionType(subProcess, ElementManager, diagram);
                }
                this.ElementManager.OnCommandExecuted(this.CommandArgs);

                // newElementContainer is null only inside a subprocess, because a top-level
                // element with no pool has already returned false; so the group check uses the
                // diagram's artifacts or the subprocess's.
                if (newElementContainer != null)
                {
                    CommandHelper.VerifyElementGroup(diagram.Artifacts, newBpmnElement);
                }
                else
                {
                    CommandHelper.VerifyElementGroup(processContainer.Artifacts, newBpmnElement);
                }

                // Split sequence flow logic
                if (splitSequenceFlow != null && !(newBpmnElement is IConnectingObject))
                {
                    var sequenceFlow = default(SequenceFlow);
                    // A repeated run reuses a clone of the flow cached on the first run instead of
                    // making another one from the factory; the first run caches a clone of what it
                    // creates.
                    if (_sequenceFlow != null)
                    {
                        sequenceFlow = (SequenceFlow)_sequenceFlow.Clone();
                    }
                    else
                    {
                        sequenceFlow = (SequenceFlow)ElementFactory.GetElementFactory().CreateConnector(ConnectingObjectType.SequenceFlow);
                        sequenceFlow.GraphicalProperties = splitSequenceFlow.GraphicalProperties;
                        _sequenceFlow = (SequenceFlow)sequenceFlow.Clone();
                    }

                    // The new flow takes the element to the old target, while the original flow is
                    // shortened to end at the element; the references on both ends are updated
                    // after each change.
                    sequenceFlow.Source = newBpmnElement;
                    sequenceFlow.Target = splitSequenceFlow.Target;
                    CommandHelper.UpdateIncomingAndOutgoingSequenceFlowReferences(sequenceFlow);

                    splitSequenceFlow.Target = newBpmnElement;
                    CommandHelper.UpdateIncomingAndOutgoingSequenceFlowReferences(splitSequenceFlow);

                    // Add new SequenceFlow to command history
                    var cmdRargsConnectingObject = new ElementDescriptor
                    {
                        Type = ElementType.SequenceFlow
                    };

                    // The first notification reports the shortened original flow as added, from
                    // its source to the new element, balancing the removal reported above.
                    var cmdAddArgsConn = new ConnectingObjectEventArgs(CommandType.AddElement.ToString(), CommandArgs.DiagramId)
                    {
                        SubProcessId = CommandArgs.SubProcessId,
                        ElementType = cmdRargsConnectingObject,
                        GraphicalProperties = splitSequenceFlow.GraphicalProperties,
                        StartElementId = splitSequenceFlow.Source.Id,
                        EndElementId = newBpmnElement.Id,
                        GraphicalElement = splitSequenceFlow
                    };
                    ElementManager.OnCommandExecuted(cmdAddArgsConn);

                    cmdAddArgsConn = new ConnectingObjectEventArgs(CommandType.AddElement.ToString(), CommandArgs.DiagramId)
                    {
                        SubProcessId = CommandArgs.SubProcessId,
                        ElementType = cmdRargsConnectingObject,
                        GraphicalProperties = splitSequenceFlow.GraphicalProperties,
                        StartElementId = newBpmnElement.Id,
                        EndElementId = sequenceFlow.Target.Id,
                        GraphicalElement = sequenceFlow
                    };

                    // The second flow is added by a nested command; serializing it first makes
                    // that Execute rebuild this flow from stored data, and with no
                    // SplitConnectorId it cannot split again.
                    var command = new AddElementCommand(cmdAddArgsConn, this.DiagramModel, this.ElementManager);
                    command.SerializeData(sequenceFlow);
                    command.Execute();

                    // Stores the second flow's Id with this command's arguments, so later steps
                    // that use the arguments can find the flow.
                    CommandArgs.RelatedElementId = sequenceFlow.Id;
                }
            }

            return true;
        }

        /// <summary>
        /// Undoes the Command
        /// </summary>
        /// <returns>true if undo finished without errors</returns>
        public override bool Undo()
        {
            // Configure event args for Remove Element Operation
            var cmdArgs = (GraphicalElementEventArgs)CommandArgs.Clone();
            // Undo works on a copy of the arguments renamed to RemoveElement, so this command's
            // own arguments stay as they are for a later Execute.
            cmdArgs.CommandName = CommandType.RemoveElement.ToString();

            // Instance an execute Remove Command
            var command = new RemoveElementCommand(cmdArgs, DiagramModel, ElementManager);

            // The undo succeeds exactly when the remove command's Execute does.
            return command.Execute();
        }

        protected override void Dispose(bool disposing)
        {
            // Only the cached split flow belongs to this class; the base dispose runs first, and
            // the cache is dropped only on an explicit dispose.
            base.Dispose(disposing);
            if (disposing)
            {
                _sequenceFlow = null;
            }
        }

        /// <summary>
        /// Move the new element inside the process pool borders.
        /// </summary>
        /// <param name="diagram"></param>
        /// <param name="newBpmnElement"></param>
        private static void ValidateElementIsInProcessPool(Collaboration diagram, GraphicalElementBase newBpmnElement)
        {
            // The target pool is the first participant that is not the main one; with none, the
            // element is left where it is.
            Participant processPool = null;
            foreach (Participant participant in diagram.Participants)
            {
                if (!participant.IsMainParticipant)
                {
                    processPool = participant;
                    break;
                }
            }

            if (processPool != null)
            {
                // The left edge is kept 52 units inside the pool and the top edge 2 units inside.
                // Example: a pool at X 100, Y 40 moves an element at X 120, Y 30 to X 152, Y 42.
                if (newBpmnElement.GraphicalProperties.X < processPool.GraphicalProperties.X + 50 + 2)
                {
                    newBpmnElement.GraphicalProperties.X = processPool.GraphicalProperties.X + 50 + 2;
                }

                if (newBpmnElement.GraphicalProperties.Y < processPool.GraphicalProperties.Y + 2)
                {
                    newBpmnElement.GraphicalProperties.Y = processPool.GraphicalProperties.Y + 2;
                }

                // The right and bottom checks run after the left and top ones, so when both apply,
                // their positions win. Example: a pool with Right 600 moves an element 100 wide
                // whose right edge is at 650 to X 498.
                if (newBpmnElement.GraphicalProperties.Right > processPool.GraphicalProperties.Right - 2)
                {
                    newBpmnElement.GraphicalProperties.X = processPool.GraphicalProperties.Right - 2 - newBpmnElement.GraphicalProperties.Width;
                }

                if (newBpmnElement.GraphicalProperties.Bottom > processPool.GraphicalProperties.Bottom - 2)
                {
                    newBpmnElement.GraphicalProperties.Y = processPool.GraphicalProperties.Bottom - 2 - newBpmnElement.GraphicalProperties.Height;
                }
            }
        }

        #endregion
    }
}
