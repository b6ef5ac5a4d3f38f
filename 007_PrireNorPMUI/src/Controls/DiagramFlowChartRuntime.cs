/*
 * Customizes the ERM4 diagram runtime for a BPMN flowchart editor. It decides whether a connector
 * end being dragged may dock onto the element under the mouse, and it supplies the label editor.
 * CanDock resolves the element under the pointer (a shape, a connector, or a port's parent) and
 * works out which BPMN element would become the line's source and which its target. It then asks
 * the flowchart's DiagramContext for the verdict. Separate rule sets for sequence, association and
 * message flows check element kinds and event definitions. They share a pool test that maps shapes
 * to their owning Participant through the edited diagram's participants.
 */
using System;
using System.Windows.Forms;

using Crainiate.ERM4;
using Crainiate.ERM4.Editing;

using PrireNor.PM.UI.Controls.Editing;
using PrireNor.PM.UI.Shapes20;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.UI.Controls
{
    public class DiagramFlowChartRuntime : Crainiate.ERM4.Runtime
    {
        /// <summary>
        /// Runs with the pointer state during a drag. It returns false outright for connectors,
        /// text shapes and ports on text shapes under the pointer. It defers to the base runtime
        /// only when the drag did not start on a connector.
        /// </summary>
        public override bool CanDock(Crainiate.ERM4.Diagram.MouseElements mouseElements)
        {
            BaseShape shape = null;
            ConnectingShape connectingShape = null;
            // Resolves what is under the pointer to either a shape or a connector, with a port
            // standing in for its parent. Over empty canvas, or over a port whose parent is none
            // of the handled kinds, both stay null and the BPMN check below runs with a null end
            // element.
            if (mouseElements.MouseMoveSelectable is BaseShape)
            {
                shape = ((BaseShape)(mouseElements.MouseMoveSelectable));
            }
            else
            {
                if (mouseElements.MouseMoveSelectable is ConnectingShape)
                {
                    // A connector body is never a dock target here; a connector can only be
                    // reached through one of its ports.
                    return false;
                }
                else
                {
                    if (mouseElements.MouseMoveSelectable is PrireNor.PM.UI.Shapes20.Port)
                    {
                        PrireNor.PM.UI.Shapes20.Port port = ((PrireNor.PM.UI.Shapes20.Port)(mouseElements.MouseMoveSelectable));
                        if (port.Parent is BaseShape)
                        {
                            shape = ((BaseShape)(port.Parent));
                        }
                        else if (port.Parent is ConnectingShape)
                        {
                            connectingShape = ((ConnectingShape)(port.Parent));
                        }
                        else if (port.Parent is TextShape)
                        {
                            return false;
                        }
                    }
                    else if (mouseElements.MouseMoveSelectable is TextShape)
                    {
                        return false;
                    }
                }
            }
            // A non-null value means the drag started on a connector, so one of that connector's
            // ends is being moved.
            ConnectingShape lineToConnect = (mouseElements.MouseStartSelectable as ConnectingShape);
            if (lineToConnect != null)
            {
                GraphicalElementBase sourceElement = null;
                GraphicalElementBase targetElement = null;
                DiagramFlowChart DF20 = (Diagram as DiagramFlowChart);
                if (DF20 != null)
                {
                    // Comparing with Start tells which end is moving. The element under the
                    // pointer takes that end's role, and the other role is read from the
                    // connector's existing BPMN object. Example: dragging the Start of a flow
                    // whose BPMN target is task T onto gateway G asks whether G to T is allowed.
                    if (mouseElements.MouseStartOrigin == lineToConnect.Start)
                    {
                        if (shape != null)
                        {
                            sourceElement = shape.BpmnElement;
                        }
                        else if (connectingShape != null)
                        {
                            sourceElement = connectingShape.BpmnConnectingObject;
                        }
                        // A connector without a BPMN object leaves the opposite role null.
                        if (lineToConnect.BpmnConnectingObject != null)
                        {
                            targetElement = ((IConnectingObject)lineToConnect.BpmnConnectingObject).Target;
                        }
                    }
                    else
                    {
                        if (shape != null)
                        {
                            targetElement = shape.BpmnElement;
                        }
                        else if (connectingShape != null)
                        {
                            targetElement = connectingShape.BpmnConnectingObject;
                        }
                        if (lineToConnect.BpmnConnectingObject != null)
                        {
                            sourceElement = ((IConnectingObject)lineToConnect.BpmnConnectingObject).Source;
                        }
                    }
                }
                // Event connectors carry a BPMN event, which is passed as an extra argument to the
                // context's CanDock overload.
                ConnectingEventShape eventShape = (lineToConnect as ConnectingEventShape);
                if (eventShape != null)
                {
                    return DF20.DiagramContext.CanDock(eventShape.BpmnConnectingObjectType, eventShape.BpmnEvent, sourceElement, targetElement);
                }
                else
                {
                    return DF20.DiagramContext.CanDock(lineToConnect.BpmnConnectingObjectType, sourceElement, targetElement);
                }
            }
            // Reached only when the drag did not start on a connector.
            return base.CanDock(mouseElements);
        }

        /// <summary>
        /// Returns a new EditableLabelEdit on each call, for in-place label editing.
        /// </summary>
        public override ILabelEdit CreateLabelEdit()
        {
            return (ILabelEdit)(new EditableLabelEdit());
        }

        /// <summary>
        /// Finds the Participant (pool) that owns a BPMN element, matching by reference identity:
        /// the element may be the participant itself or any graphical element of its process.
        /// Returns null when no pool matches or there is no edited diagram. It also returns null
        /// while a sub-process is being edited, so every element then maps to null.
        /// </summary>
        private Participant getElementPool(GraphicalElementBase element)
        {
            DiagramFlowChart DF20 = (Diagram as DiagramFlowChart);
            if ((DF20 != null) && (DF20.EditedDiagram != null) && (DF20.EditedSubProcess == null))
            {
                foreach (Participant participant in DF20.EditedDiagram.Participants)
                {
                    if (object.ReferenceEquals(element, participant))
                    {
                        return participant;
                    }
                    foreach (GraphicalElementBase candidate in participant.Process.GraphicalElements)
                    {
                        if (object.ReferenceEquals(element, candidate))
                        {
                            return participant;
                        }
                    }
                }
            }
            return null;
        }

        private bool CanDockSequence(ConnectingShape lineToConnect, Origin toDockOrigin, BaseShape shapeToConnect)
        {
            if (shapeToConnect is FlowObjectShape)
            {
                SubProcessShape subprocShape = (shapeToConnect as SubProcessShape);
                if ((subprocShape != null)
                    && (subprocShape.BpmnElement.ElementType == ElementType.SubProcess)
                    && ((SubProcess)(subprocShape.BpmnElement)).TriggeredByEvent)
                {
                    return false;
                }
                if (toDockOrigin != null)
                {
                    Origin origin = null;
                    // Moving the Start makes the shape the source, so end events and groups are
                    // refused as a source.
                    if (object.ReferenceEquals(toDockOrigin, lineToConnect.Start))
                    {
                        if ((shapeToConnect is EventShape) && (shapeToConnect.BpmnElement is EndEvent))
                        {
                            return false;
                        }
                        if (shapeToConnect.BpmnElementType.Type == ElementType.Group)
                        {
                            return false;
                        }

                        // A ConnectingEventShape may only start at an activity. When the event's
                        // first definition is an escalation, a sub-process source must be ad hoc;
                        // other sub-process element kinds pass.
                        if (lineToConnect is ConnectingEventShape)
                        {
                            if (!(shapeToConnect is ActivityShape)) return false;
                            ConnectingEventShape eventShape = (ConnectingEventShape)(lineToConnect as ConnectingEventShape);
                            // Reads the first entry, so the event needs at least one definition.
                            if (eventShape.BpmnEvent.EventDefinitions[0].EventDefinitionType == EventDefinitionType.Escalation)
                            {
                                if (subprocShape != null)
                                {
                                    ISubProcessElement subprocElement = (ISubProcessElement)(subprocShape.BpmnElement);
                                    if (subprocElement.SubProcessType == SubProcessElementType.SubProcess)
                                    {
                                        if ((((SubProcess)(subprocShape.BpmnElement)).SubProcessType != SubProcessType.AdHoc))
                                        {
                                            return false;
                                        }
                                    }
                                }
                            }
                        }
                        // Keeps the opposite end for the pool check below.
                        origin = lineToConnect.End;
                    }
                    else
                    {
                        // Moving the End makes the shape the target, so start events and groups
                        // are refused. Because && binds tighter than ||, a group is rejected
                        // whatever its shape type.
                        if ((shapeToConnect is EventShape) && (shapeToConnect.BpmnElement is StartEvent) ||
                            shapeToConnect.BpmnElementType.Type == ElementType.Group)
                        {
                            return false;
                        }
                        origin = lineToConnect.Start;
                    }
                    // A free-floating line is accepted, and so is any line while a sub-process is
                    // being edited. A line whose opposite end is not on a shape is accepted too.
                    // Otherwise both ends must sit in the same pool, so a sequence flow never
                    // crosses pools.
                    if (!lineToConnect.Start.Docked && !lineToConnect.End.Docked) return true;
                    DiagramFlowChart flowChart = Diagram as DiagramFlowChart;
                    if (flowChart != null)
                    {
                        if (flowChart.EditedSubProcess != null) return true;
                        BaseShape dockedshape = origin.DockedElement as BaseShape;
                        if (dockedshape == null || AreInTheSameParticipant(dockedshape, shapeToConnect)) return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Rules for an association end. Event connectors attach only to activities in the same
        /// pool. Other associations need an item-aware element or an artifact on one side. A
        /// sequence flow between two activities accepts an association whose other end is free,
        /// unresolved or item-aware.
        /// </summary>
        private bool CanDockAssociation(ConnectingShape lineToConnect, Origin toDockOrigin, Element elementToConnect)
        {
            if (elementToConnect is BaseShape)
            {
                /* Allow if both line ends are disconnected. */
                BaseShape shapeToConnect = ((BaseShape)(elementToConnect));
                if (lineToConnect is ConnectingEventShape)
                {
                    SubProcessShape subprocShape = (elementToConnect as SubProcessShape);
                    if (subprocShape != null
                        && subprocShape.BpmnElement.ElementType == ElementType.SubProcess
                        && ((SubProcess)(subprocShape.BpmnElement)).TriggeredByEvent)
                    {
                        return false;
                    }
                    if (toDockOrigin != null && shapeToConnect is ActivityShape)
                    {
                        if (lineToConnect.Start.Docked == false && lineToConnect.End.Docked == false) return true;
                        Origin origin = null;
                        if (object.ReferenceEquals(toDockOrigin, lineToConnect.Start))
                        {
                            origin = lineToConnect.End;
                        }
                        else
                        {
                            origin = lineToConnect.Start;
                        }
                        DiagramFlowChart flowChart = Diagram as DiagramFlowChart;
                        if (flowChart != null)
                        {
                            BaseShape dockedshape = origin.DockedElement as BaseShape;
                            if (dockedshape == null || AreInTheSameParticipant(dockedshape, shapeToConnect)) return true;
                        }
                    }

                    return false;
                }
                else
                {
                    GraphicalElementBase connectedElement = null;
                    if (object.ReferenceEquals(toDockOrigin, lineToConnect.Start))
                    {
                        if (((ConnectingShape)(lineToConnect)).End.DockedElement == null)
                        {
                            return true;
                        }
                        connectedElement = GetDockedBpmnElement(((ConnectingShape)(lineToConnect)).End.DockedElement);
                    }
                    else if (object.ReferenceEquals(toDockOrigin, lineToConnect.End))
                    {
                        if (((ConnectingShape)(lineToConnect)).Start.DockedElement == null)
                        {
                            return true;
                        }
                        connectedElement = GetDockedBpmnElement(((ConnectingShape)(lineToConnect)).Start.DockedElement);
                    }
                    // Example: if the opposite end holds an Artifact, any flow object, artifact or
                    // data-store shape is accepted. If neither side is item-aware or an artifact,
                    // the result is false.
                    if (connectedElement != null && shapeToConnect != null
                        && (shapeToConnect is FlowObjectShape || shapeToConnect is ArtifactShape || shapeToConnect is DataStoreShape))
                    {
                        if (connectedElement is IItemAwareElement || connectedElement is Artifact)
                        {
                            return true;
                        }
                        if (shapeToConnect.BpmnElement is IItemAwareElement || shapeToConnect.BpmnElement is Artifact)
                        {
                            return true;
                        }
                    }
                }
            }
            else if (elementToConnect is ConnectingShape)
            {
                ConnectingShape connElementToConnect = ((ConnectingShape)(elementToConnect));
                // A connector target is allowed only when it is a sequence flow between two
                // activities.
                if (connElementToConnect.BpmnConnectingObjectType == ConnectingObjectType.SequenceFlow)
                {
                    SequenceFlow sequence = (SequenceFlow)connElementToConnect.BpmnConnectingObject;
                    if (sequence.Source is Activity && sequence.Target is Activity)
                    {
                        GraphicalElementBase connectedElement = null;
                        if (object.ReferenceEquals(toDockOrigin, lineToConnect.Start))
                        {
                            if (((ConnectingShape)(lineToConnect)).End.DockedElement == null)
                            {
                                return true;
                            }
                            connectedElement = GetDockedBpmnElement(((ConnectingShape)(lineToConnect)).End.DockedElement);
                        }
                        else if (object.ReferenceEquals(toDockOrigin, lineToConnect.End))
                        {
                            if (((ConnectingShape)(lineToConnect)).Start.DockedElement == null)
                            {
                                return true;
                            }
                            connectedElement = GetDockedBpmnElement(((ConnectingShape)(lineToConnect)).Start.DockedElement);
                        }
                        if (connectedElement == null || connectedElement is IItemAwareElement) return true;
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Rules for a message flow end. The shape must be a pool or a non-gateway flow object, not
        /// an event-triggered sub-process, and the two ends must lie in different pools.
        /// </summary>
        private bool CanDockMessage(ConnectingShape lineToConnect, Origin toDockOrigin, BaseShape shapeToConnect)
        {
            if (toDockOrigin != null)
            {
                if ((shapeToConnect is ParticipantShape) ||
                    (shapeToConnect is FlowObjectShape &&
                    !(shapeToConnect is GatewayShape)))
                {
                    SubProcessShape subprocShape = (shapeToConnect as SubProcessShape);
                    if ((subprocShape != null)
                        && (subprocShape.BpmnElement.ElementType == ElementType.SubProcess)
                        && ((SubProcess)(subprocShape.BpmnElement)).TriggeredByEvent)
                    {
                        return false;
                    }
                    Origin origin = null;
                    if (object.ReferenceEquals(toDockOrigin, lineToConnect.Start))
                    {
                        origin = lineToConnect.End;
                    }
                    else
                    {
                        origin = lineToConnect.Start;
                    }

                    // Null when the opposite end is free or docked to a connector.
                    // AreInTheSameParticipant then returns false, so the other-pool tests below
                    // pass.
                    BaseShape dockedshape = origin.DockedElement as BaseShape;

                    // Source side: start events and message catch events cannot send, and
                    // non-message end events are rejected. Message end events may send to another
                    // pool. Other intermediate catch events and the remaining shapes go on to the
                    // general check.
                    if (object.ReferenceEquals(toDockOrigin, lineToConnect.Start))
                    {
                        if (shapeToConnect.BpmnElement is StartEvent) return false;
                        if (shapeToConnect.BpmnElement is IntermediateCatchEvent)
                        {
                            Event messageEvent = (Event)shapeToConnect.BpmnElement;
                            if (messageEvent.EventDefinitions.EventDefinitionType
                                == EventDefinitionType.Message)
                            {
                                return false;
                            }
                        }
                        if (shapeToConnect.BpmnElement is EndEvent)
                        {
                            EndEvent messageEvent = (EndEvent)shapeToConnect.BpmnElement;
                            if (messageEvent.EventDefinitions.EventDefinitionType
                                == EventDefinitionType.Message)
                            {
                                /* require other pool */
                                if (!AreInTheSameParticipant(dockedshape, shapeToConnect)) return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                    else
                    {
                        // Target side: only message start events and message catch events may
                        // receive, and only from another pool. Non-message start and catch events,
                        // throw events and end events are rejected.
                        if (shapeToConnect.BpmnElement is StartEvent)
                        {
                            StartEvent messageEvent = (StartEvent)shapeToConnect.BpmnElement;
                            if (messageEvent.EventDefinitions.EventDefinitionType
                                == EventDefinitionType.Message)
                            {
                                /* require other pool */
                                if (!AreInTheSameParticipant(dockedshape, shapeToConnect)) return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        if (shapeToConnect.BpmnElement is IntermediateThrowEvent)
                        {
                            return false;
                        }
                        if (shapeToConnect.BpmnElement is IntermediateCatchEvent)
                        {
                            Event messageEvent = (Event)shapeToConnect.BpmnElement;
                            if (messageEvent.EventDefinitions.EventDefinitionType
                                == EventDefinitionType.Message)
                            {
                                /* require other pool */
                                if (!AreInTheSameParticipant(dockedshape, shapeToConnect)) return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        if (shapeToConnect.BpmnElement is EndEvent)
                        {
                            return false;
                        }
                    }

                    // General check: a line with neither end docked is accepted. Otherwise the
                    // opposite end's shape must lie in another pool, and an opposite end that is
                    // not on a shape is accepted. Example: a task in pool A to a task in pool B
                    // gives two different Participants, so the result is true; both tasks in pool
                    // A give false.
                    if (lineToConnect.Start.Docked == false && lineToConnect.End.Docked == false) return true;
                    DiagramFlowChart flowChart = Diagram as DiagramFlowChart;
                    if (flowChart != null)
                    {
                        if (dockedshape != null)
                        {
                            if (!AreInTheSameParticipant(dockedshape, shapeToConnect)) return true;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The BPMN element a line end is docked to: a shape's BPMN element or a connector's BPMN
        /// object; null when it is docked to neither.
        /// </summary>
        private static GraphicalElementBase GetDockedBpmnElement(Element dockedElement)
        {
            BaseShape dockedShape = dockedElement as BaseShape;
            if (dockedShape != null)
            {
                return dockedShape.BpmnElement;
            }
            ConnectingShape dockedConnection = dockedElement as ConnectingShape;
            return dockedConnection != null ? dockedConnection.BpmnConnectingObject : null;
        }

        /// <summary>
        /// True only when both shapes are given and map to the same Participant by reference, and a
        /// null argument always gives false. Two shapes outside every pool both map to null and
        /// count as the same pool. So does any pair while a sub-process is being edited.
        /// </summary>
        private bool AreInTheSameParticipant(BaseShape dockedElement, BaseShape shapeToConnect)
        {
            if (dockedElement != null && shapeToConnect != null)
            {
                Participant pool1 = getElementPool(shapeToConnect.BpmnElement);
                Participant pool2 = getElementPool(dockedElement.BpmnElement);
                if (object.ReferenceEquals(pool1, pool2)) return true;
            }
            return false;
        }
    }
}
