/*
 * Pastes copies of diagram elements into a diagram as one command built from AddElementCommand and
 * AttachEventCommand sub-commands. On the first Execute it shifts the elements in the paste
 * arguments, sorts them, and clones each one the target context accepts under a fresh Guid. Each
 * clone is stripped of data associations, flows and default flows, and its extended attribute
 * values, including attached files, are copied to the new id. A dictionary from original id to
 * clone then lets a second pass redirect each copied connector's ends to the clones, and ends that
 * point outside the pasted set are cut. Every Execute then runs the stored sub-commands and
 * reports the elements that succeeded through ElementManager.OnCommandExecuted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessLogic.Runtime;
using PrireNor.PM.BusinessEntities;
using System.Drawing;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.Persistence;
using System.IO;
using PrireNor.PM.Persistence.Providers;

namespace PrireNor.PM.BusinessLogic.Command
{
    internal class PasteCommand : ElementCollectionCommand
    {
        /// <summary>
        /// Keeps the arguments typed as PasteEventArgs, because the paste position fields
        /// PasteInPlace, PasteLocation and PasteOffset are read only from this reference.
        /// </summary>
        private PasteEventArgs _commandArgs;

        public PasteCommand(PasteEventArgs commandArgs, DiagramModel model, 
            ElementManager elementManager)
            : base(commandArgs, model, elementManager)
        {
            _commandArgs = commandArgs;
        }

        public override ElementCollectionEventArgs CommandArgs
        {
            get { return base.CommandArgs; }
        }


        public override CommandType CommandType
        {
            get { return CommandType.PasteElements; }
        }

        /// <summary>
        /// Makes a cloned attribute value point at its own copy of any attached file. File and
        /// Image values are copied into an attachments folder named after the element id, and
        /// Content is rewritten to the new path; for example, a Content of "C:\x\a.png" for element
        /// G becomes "&lt;Attachments folder&gt;\G\a.png". A File or Image value whose file is
        /// missing has its Content cleared. Table values recurse into every cell. Values of any
        /// other attribute type are left unchanged.
        /// </summary>
        private void CopyExtendedAttributeValueFile(ExtendedAttributeValue extendedAttributeValue,
            ExtendedAttribute<ElementType> extendedAttribute, Guid diagramId, Guid elementId)
        {
            if (extendedAttribute.AttributeType == ExtendedAttributeType.File ||
                extendedAttribute.AttributeType == ExtendedAttributeType.Image)
            {
                // File.Exists returns false for a null, empty or missing path, so all of these
                // reach the branch that clears Content.
                if (File.Exists(extendedAttributeValue.Content))
                {
                    string folderPath = PersistenceUtil.GetFolderPath(this.DiagramModel, diagramId, ModelerSpecialFolder.Attachments);
                    // The attachments folder and the per-element subfolder are created on demand,
                    // so the copy below always has an existing target directory.
                    if (!Directory.Exists(folderPath))
                    {
                        Directory.CreateDirectory(folderPath);
                    }
                    string elementIdPath = Path.Combine(folderPath, elementId.ToString());
                    if (!Directory.Exists(elementIdPath))
                    {
                        Directory.CreateDirectory(elementIdPath);
                    }
                    // Only the file name is kept, so two values of the same element that hold
                    // files with the same name map to the same destination path.
                    string fileName = Path.Combine(elementIdPath, Path.GetFileName(extendedAttributeValue.Content));
                    PersistenceUtil.CopyFileRetry(extendedAttributeValue.Content, fileName);
                    // The clone now refers to the copied file, so the source element's attachment
                    // is not shared with the pasted element.
                    extendedAttributeValue.Content = fileName;
                }
                else
                {
                    extendedAttributeValue.Content = string.Empty;
                }
            }
            else if (extendedAttribute.AttributeType == ExtendedAttributeType.Table)
            {
                foreach (TableRowValues rowValues in extendedAttributeValue.TableValues)
                {
                    foreach (ExtendedAttributeValue value in rowValues)
                    {
                        // Each cell is resolved against the table's column definitions by its
                        // attribute id. A cell whose column definition comes back null is skipped
                        // and keeps its original Content.
                        ExtendedAttribute<ElementType> tableExtendedAttribute = extendedAttribute.TableColumns[value.ExtendedAttributeId];
                        if (tableExtendedAttribute != null)
                        {
                            CopyExtendedAttributeValueFile(value, tableExtendedAttribute, diagramId, elementId);
                        }
                    }
                }
            }
        } 

        /// <summary>
        /// Copies the extended attribute values of the element elementId onto clonedElementId
        /// within diagram diagramId. If the source has no values, nothing is written. Values whose
        /// definition is no longer found are dropped. Each kept value is cloned before its file is
        /// relocated, so the source element's values are never modified.
        /// </summary>
        private void CopyExtendedAttributeValue(Guid diagramId, Guid elementId, Guid clonedElementId)
        {

            ElementAttributeValues values = 
                DiagramModel.ExtendedAttributes.GetElementValues(elementId);
            if (values != null)
            {
                ElementAttributeValues newValues = new ElementAttributeValues(clonedElementId);
                foreach(ExtendedAttributeValue value in values.Values)
                {
                    ExtendedAttribute<ElementType> extendedAttribute = 
                        DiagramModel.ExtendedAttributes.Definitions[value.ExtendedAttributeId];
                    if (extendedAttribute != null)
                    {
                        ExtendedAttributeValue clonedValue = value.Clone();
                        newValues.Values.Add(clonedValue);
                        CopyExtendedAttributeValueFile(clonedValue, extendedAttribute, diagramId,
                            clonedElementId);
                    }
                }
                // Creates the diagram's value bucket and the clone's entry when they are missing,
                // so the indexers used on the following lines do not fail.
                if (!DiagramModel.ExtendedAttributes.Values.ContainsKey(diagramId))
                {
                    DiagramModel.ExtendedAttributes.Values.Add(diagramId, new DiagramAttributeValues());
                }
                if (!DiagramModel.ExtendedAttributes.Values[diagramId].Contains(clonedElementId))
                {
                    DiagramModel.ExtendedAttributes.Values[diagramId].Add(new ElementAttributeValues(clonedElementId));
                }
                // Replaces rather than merges any values already stored for the cloned id.
                DiagramModel.ExtendedAttributes.Values[diagramId][clonedElementId].Values = newValues.Values;
            } 
        }

        public override string Description
        {
            get
            {
                return "Paste the selected elements into the current diagram.";
            }
        }

        /// <summary>
        /// Returns false without running any sub-command when the target diagram is not found.
        /// Otherwise it runs the sub-commands and returns true, even if some of them failed.
        /// </summary>
        public override bool Execute()
        {
            Collaboration diagram = 
                DiagramModel.Diagrams[_commandArgs.DiagramId];
            if (diagram == null)
            {
                return false;
            }

            // Cloning and sub-command creation happen only while SubCommands is empty. A later
            // Execute call reruns the same sub-commands, so the pasted elements keep the ids they
            // got the first time.
            if (SubCommands.Count == 0)
            {
                if (_commandArgs.PasteInPlace)
                {
                    // Move to the correct paste location.
                    RectangleF bounds = CommandHelper.GetRectangleF(_commandArgs.Elements);
                    // The offset moves the top-left of the group's bounding rectangle onto the
                    // paste location; for example, bounds at (100, 50) and a location of (300,
                    // 200) give an offset of (200, 150).
                    float offsetX =  _commandArgs.PasteLocation.X - bounds.X;
                    float offsetY = _commandArgs.PasteLocation.Y - bounds.Y;
                    // The elements are moved before they are cloned, so the clones take over the
                    // shifted positions.
                    CommandHelper.Move(_commandArgs.Elements, offsetX, offsetY);
                }
                else
                {
                    CommandHelper.Move(_commandArgs.Elements, _commandArgs.PasteOffset.Width,
                        _commandArgs.PasteOffset.Height);
                }

                // The sorted order of Elements sets the order in which sub-commands are created
                // and later executed.
                CommandArgs.Elements.Sort(new GraphicalElementComparer<GraphicalElementBase>());

                Dictionary<Guid, GraphicalElementBase> clonedElements = 
                    new Dictionary<Guid, GraphicalElementBase>();
                // When pasting into a subprocess, the DiagramContext is built with that
                // subprocess, and IsValid checks each element type against that context.
                SubProcess parentSubProcess = null;
                if (CommandArgs.SubProcessId != null)
                {
                    parentSubProcess = 
                        BPMN20ModelUtil.GetSubProcess(diagram, CommandArgs.SubProcessId.Value);
                }
                DiagramContext context = new DiagramContext(diagram, parentSubProcess);
                foreach (GraphicalElementBase element in CommandArgs.Elements)
                {
                    // Boundary events are never pasted as stand-alone elements. One is recreated
                    // only through a copied connector whose source is a boundary event, handled
                    // further down.
                    if (element is BoundaryEvent)
                    {
                        continue;
                    }
                    ElementDescriptor type = 
                        ElementFactory.GetElementFactory().GetElementType(element);
                    if (!context.IsValid(type))
                    {
                        continue;
                    }
                    // Pools, lanes and message flows are skipped when the paste target is a
                    // subprocess.
                    if (CommandArgs.SubProcessId != null && (
                        element is Participant || element is Lane ||
                        element is MessageFlow))
                    {
                        continue;
                    }
                    // The clone receives a new Guid, while the original id is used below as the
                    // key that maps to this clone.
                    GraphicalElementBase newElement = 
                        (GraphicalElementBase)((BaseElement)element).Clone();
                    ((BaseElement)newElement).Id = Guid.NewGuid();

                    Activity activity = newElement as Activity;
                    ThrowEvent throwEvent = newElement as ThrowEvent;
                    CatchEvent catchEvent = newElement as CatchEvent;
                    Participant participant = newElement as Participant;
                    IGatewayWithDefaultSequenceFlow sequenceFlow = 
                        newElement as IGatewayWithDefaultSequenceFlow;
                    // Data input and output associations and the I/O specification are cleared so
                    // that the clone carries no references to the source element's data objects.
                    if (activity != null)
                    {
                        activity.IoSpecification = null;
                        activity.DataInputAssociations.Clear();
                        activity.DataOutputAssociations.Clear();
                        SubProcess subProcess = activity as SubProcess;
                        if (subProcess != null)
                        {
                            // A pasted subprocess starts empty; its flow elements and artifacts
                            // are not copied with it.
                            subProcess.FlowElements.Clear();
                            subProcess.Artifacts.Clear();
                        }
                    }
                    else if (throwEvent != null)
                    {
                        throwEvent.InputSet = null;
                        throwEvent.DataInputs.Clear();
                        throwEvent.DataInputAssociations.Clear();
                    }
                    else if (catchEvent != null)
                    {
                        catchEvent.OutputSet = null;
                        catchEvent.DataOutputs.Clear();
                        catchEvent.DataOutputAssociations.Clear();
                    }
                    else if (participant != null)
                    {
                        // Lane sets, lanes and milestones are rebuilt with new ids and parented to
                        // the cloned participant. Their attribute values are copied, and each one
                        // is recorded under its original id so that connectors attached to lanes
                        // or milestones can be redirected.
                        ElementCollection<LaneSet> laneSets = new ElementCollection<LaneSet>();
                        ElementCollection<Milestone> milestones = new ElementCollection<Milestone>();

                        Participant oldParticipant = (Participant)element;
                        foreach (LaneSet oldLaneSet in oldParticipant.Process.LaneSets)
                        {
                            LaneSet newLaneSet = (LaneSet)((BaseElement)oldLaneSet).Clone();
                            ((BaseElement)newLaneSet).Id = Guid.NewGuid();
                            newLaneSet.Lanes.Clear();
                            foreach (Lane oldLane in oldLaneSet.Lanes)
                            {
                                Lane newLane = (Lane)((BaseElement)oldLane).Clone();
                                ((BaseElement)newLane).Id = Guid.NewGuid();
                                newLane.ParentParticipant = participant;
                                newLaneSet.Lanes.Add(newLane);
                                CopyExtendedAttributeValue(((BaseElement)diagram).Id,
                                    ((BaseElement)oldLane).Id, ((BaseElement)newLane).Id);
                                // Dictionary.Add throws if the same original id is recorded twice.
                                clonedElements.Add(((BaseElement)oldLane).Id, newLane);
                            }
                            laneSets.Add(newLaneSet);

                        }
                        participant.Milestones.Clear();
                        foreach (Milestone milestone in oldParticipant.Milestones)
                        {
                            Milestone newMilestone = (Milestone)((BaseElement)milestone).Clone();
                            ((BaseElement)newMilestone).Id = Guid.NewGuid();

                            newMilestone.ParentParticipant = participant;
                            milestones.Add(newMilestone);

                            CopyExtendedAttributeValue(((BaseElement)diagram).Id,
                                ((BaseElement)milestone).Id, ((BaseElement)newMilestone).Id);
                            clonedElements.Add(((BaseElement)milestone).Id, newMilestone);
                        }

                        // The clone's lane sets are replaced as a whole, so the collections copied
                        // from the source participant are no longer referenced.
                        participant.Process.LaneSets = laneSets;
                        participant.Milestones.AddRange(milestones);
                    }
                    else if (sequenceFlow != null)
                    {
                        // The default sequence flow is cleared because it still refers to a flow
                        // of the source element.
                        sequenceFlow.DefaultSequenceFlow = null;
                    }

                    FlowNode node = newElement as FlowNode;
                    if (node != null)
                    {
                        // The clone starts with no incoming or outgoing sequence flows.
                        node.IncomingSequenceFlows.Clear();
                        node.OutgoingSequenceFlows.Clear();
                    }

                    // Runs for every accepted element, including participants, whose lanes and
                    // milestones were handled above.
                    CopyExtendedAttributeValue(((BaseElement)diagram).Id,
                        ((BaseElement)element).Id, ((BaseElement)newElement).Id);

                    // visited records whether an AttachEventCommand was created; when it stays
                    // false, the element is pasted with a plain AddElementCommand.
                    bool visited = false;
                    IConnectingObject connectingObject = newElement as IConnectingObject;
                    if (connectingObject != null)
                    {
                        // Clone the connecting object information
                        BoundaryEvent boundaryEvent = connectingObject.Source as BoundaryEvent;
                        // If the boundary event's type is not valid in the target context, the
                        // connector loses its source and is pasted as a plain connector. Otherwise
                        // it becomes an AttachEventCommand that recreates the event on its
                        // activity.
                        if (boundaryEvent != null)
                        {
                            type = ElementFactory.GetElementFactory().GetElementType(boundaryEvent);
                            if (!context.IsValid(type))
                            {
                                connectingObject.Source = null;
                                visited = false;
                            }
                            else
                            {
                                visited = true;
                                GraphicalProperties graphicalProperties = new GraphicalProperties();
                                // The attached event is placed at the connector's first point;
                                // with no points, it keeps the default GraphicalProperties.
                                if (connectingObject.Points.Count > 0)
                                {
                                    graphicalProperties.X = connectingObject.Points[0].X;
                                    graphicalProperties.Y = connectingObject.Points[0].Y;
                                }

                                AttachedEventEventArgs args = new AttachedEventEventArgs(CommandType.AttachEvent.ToString());
                                args.CopyFrom(CommandArgs);
                                args.CommandName = CommandType.AttachEvent.ToString();
                                // Target is still the source activity here; the fix-up pass below
                                // redirects it to that activity's clone.
                                args.Target = boundaryEvent.AttachedToRefActivity;
                                args.ElementType = ElementFactory.GetElementFactory().GetElementType(boundaryEvent);
                                args.GraphicalProperties = graphicalProperties;
                                args.ConnectorPoints.AddRange(connectingObject.Points);
                                args.StartPort = connectingObject.SourcePort;
                                args.GraphicalElement = newElement;
                                if (connectingObject.Target != null)
                                {
                                    args.EndElementId = ((BaseElement)connectingObject.Target).Id;
                                    args.EndPort = connectingObject.TargetPort;
                                }

                                AttachEventCommand command = new AttachEventCommand(args,
                                    DiagramModel, ElementManager);
                                SubCommands.Add(command);
                                // Registered under the original connector id, just as a plain add
                                // is below.
                                clonedElements.Add(((BaseElement)element).Id, newElement);
                            }
                        }
                    }
                    if (!visited)
                    {
                        // Connectors get ConnectingObjectEventArgs, because the fix-up pass casts
                        // the arguments of every connector AddElementCommand to that type.
                        GraphicalElementEventArgs args = 
                            newElement is IConnectingObject ?
                            new ConnectingObjectEventArgs(string.Empty) : 
                            new GraphicalElementEventArgs(string.Empty);
                        args.CopyFrom(CommandArgs);
                        args.CommandName = CommandType.AddElement.ToString();
                        args.GraphicalElement = newElement;
                        args.GraphicalProperties = newElement.GraphicalProperties;
                        // Custom artifacts also pass their artifact type so that the add command
                        // can recreate the right kind.
                        if (((BaseElement)element).ElementType == ElementType.CustomArtifact)
                        {
                            args.CustomArtifactType =
                                ((CustomArtifact)element).CustomArtifactType;
                        }
                        AddElementCommand command = new AddElementCommand(args, 
                            DiagramModel, ElementManager);

                        // Serialization happens once, while the sub-command is built, and not
                        // again on later Execute calls.
                        command.SerializeData(args.GraphicalElement);

                        SubCommands.Add(command);
                        clonedElements.Add(((BaseElement)element).Id, newElement);
                    }
                }

                // Fix up references to the cloned elements.
                foreach (ICommand command in SubCommands)
                {
                    // Redirects each end of a copied connector to the clone of the element it
                    // touched. For example, if a flow runs from A to B and only A was copied, the
                    // Source becomes A's clone, while the Target, EndElementId and EndPort are set
                    // to null.
                    if (command is AddElementCommand)
                    {
                        AddElementCommand addElement = (AddElementCommand)command;
                        IConnectingObject connectingObject =
                            addElement.CommandArgs.GraphicalElement as IConnectingObject;
                        if (connectingObject != null)
                        {
                            ConnectingObjectEventArgs args =
                                (ConnectingObjectEventArgs)addElement.CommandArgs;
                            if (connectingObject.Source != null)
                            {
                                if (clonedElements.ContainsKey(((BaseElement)connectingObject.Source).Id))
                                {
                                    connectingObject.Source =
                                        clonedElements[((BaseElement)connectingObject.Source).Id];
                                    args.StartElementId =
                                        ((BaseElement)connectingObject.Source).Id;
                                    args.StartPort = connectingObject.SourcePort;
                                }
                                else
                                {
                                    connectingObject.Source = null;
                                    args.StartElementId = null;
                                    args.StartPort = null;
                                }
                            }
                            if (connectingObject.Target != null)
                            {
                                if (clonedElements.ContainsKey(((BaseElement)connectingObject.Target).Id))
                                {
                                    connectingObject.Target =
                                        clonedElements[((BaseElement)connectingObject.Target).Id];
                                    args.EndElementId =
                                        ((BaseElement)connectingObject.Target).Id;
                                    args.EndPort = connectingObject.TargetPort;
                                }
                                else
                                {
                                    connectingObject.Target = null;
                                    args.EndElementId = null;
                                    args.EndPort = null;
                                }
                            }
                            // The connector's points are appended to ConnectorPoints only here,
                            // after the ends are resolved.
                            args.ConnectorPoints.AddRange(connectingObject.Points);
                        }
                    }
                    else if (command is AttachEventCommand)
                    {
                        // Only the activity the event is attached to and the connector target are
                        // redirected here. The source stays the boundary event, and its start port
                        // was already set when the command was built.
                        AttachEventCommand attachCommand = (AttachEventCommand)command;

                        IConnectingObject connectingObject =
                            (IConnectingObject)attachCommand.CommandArgs.GraphicalElement;
                        if (attachCommand.CommandArgs.Target != null)
                        {
                            if (clonedElements.ContainsKey(((BaseElement)attachCommand.CommandArgs.Target).Id))
                            {
                                // The clone stored under the activity's original id is cast to
                                // Activity, which holds because a clone has the same type as its
                                // source.
                                attachCommand.CommandArgs.Target = (Activity)
                                    clonedElements[((BaseElement)attachCommand.CommandArgs.Target).Id];
                            }
                            else
                            {
                                attachCommand.CommandArgs.Target = null;
                            }
                        }
                        if (connectingObject.Target != null)
                        {
                            if (clonedElements.ContainsKey(((BaseElement)connectingObject.Target).Id))
                            {
                                connectingObject.Target =
                                    clonedElements[((BaseElement)connectingObject.Target).Id];
                                attachCommand.CommandArgs.EndElementId =
                                    ((BaseElement)connectingObject.Target).Id;
                                attachCommand.CommandArgs.EndPort = connectingObject.TargetPort;
                            }
                            else
                            {
                                connectingObject.Target = null;
                                attachCommand.CommandArgs.EndElementId = null;
                                attachCommand.CommandArgs.EndPort = null;
                            }
                        }
                    }
                }
            }


            // Only sub-commands that report success contribute their element to the notification.
            List<GraphicalElementBase> elements =
                new List<GraphicalElementBase>();
            foreach (ICommand command in SubCommands)
            {
                if (command.Execute())
                {
                    if (command is AddElementCommand)
                    {
                        elements.Add(((AddElementCommand)command).CommandArgs.GraphicalElement);
                    }
                    else if (command is AttachEventCommand)
                    {
                        elements.Add(((AttachEventCommand)command).CommandArgs.GraphicalElement);
                    }
                }
            }
            // A new argument object is raised as a PasteElements notification, carrying the
            // diagram id, the subprocess id and the successfully pasted elements.
            ElementCollectionEventArgs commandArgs =
                new ElementCollectionEventArgs(CommandType.PasteElements.ToString(), CommandArgs.DiagramId);
            commandArgs.SubProcessId = CommandArgs.SubProcessId;
            commandArgs.Elements.AddRange(elements);
            // AddRange has already copied the references into commandArgs.Elements, so clearing
            // the local list leaves the notification unchanged.
            elements.Clear();
            ElementManager.OnCommandExecuted(commandArgs);
            return true;
        }

        /// <summary>
        /// Drops the reference to the paste arguments after the base class has disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                _commandArgs = null;
            }
        }
    }
}
