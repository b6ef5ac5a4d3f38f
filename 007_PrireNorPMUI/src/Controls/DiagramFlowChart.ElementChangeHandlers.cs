#region Using Directives

using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using PrireNor.Commons;

using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessEntities.Util;

using PrireNor.PM.BusinessLogic;
using PrireNor.PM.BusinessLogic.Documentation;
using PrireNor.PM.BusinessLogic.Runtime;
using PrireNor.PM.BusinessLogic.Spelling;


using PrireNor.PM.UI.Shapes20;

using Crainiate.Diagramming;

#endregion Using Directives

namespace PrireNor.PM.UI.Controls
{
    /// <summary>
    /// Base class for flowchart
    /// </summary>
    public partial class DiagramFlowChart : ModelFlowChart, IView, IMenuListener
    {
        #region Browse Actions

        /// <summary>
        /// Updates the font of an element's labels
        /// </summary>
        /// <param name="args">The route event data.</param>
        private void DoElementFontChanged(PrireNor.PM.BusinessEntities.EventArgs.GraphicalElementEventArgs args)
        {
            // Check if the element is in the edited diagram an update it
            // Validate the diagram id
            if (_editedDiagram == null || _editedDiagram.Id.CompareTo(args.DiagramId) != 0)
                return;

            // Validate the subprocess Id
            if (args.SubProcessId == null && _editedSubProcess != null)
                return;

            // Validate the subprocess Id
            if (args.SubProcessId != null)
            {
                // There is a id specified, compare with the edited subprocess
                if (_editedSubProcess == null || _editedSubProcess.Id.CompareTo(args.SubProcessId) != 0)
                    return;
            }

            // Get the element shape
            if (args.GraphicalElement is IConnectingObject)
            {
                // Get the connecting line
                ConnectingShape connectingShape = GetConnector(args.GraphicalElement.Id);
                // A connector that is not on the current diagram is skipped.
                if (connectingShape != null)
                {
                    // Update the element label
                    UpdatePropertiesTextLabel(connectingShape.Label, args.GraphicalProperties.Formatting);

                    // Update the connector's text shape (if exists)
                    TextShape textShape = GetTextShape(connectingShape);
                    if (textShape != null)
                    {
                        UpdatePropertiesTextLabel(textShape.Label, args.GraphicalProperties.Formatting);
                    }
                }
            }
            else
            {
                // Get the text shape
                BaseShape foundBaseShape = BPMN20ModelUtil.IsSwimLaneElement(args.GraphicalElement) ? GetSwimlane(args.GraphicalElement.Id) : this[args.GraphicalElement.Id];
                if (foundBaseShape != null)
                {
                    // Update the element label
                    UpdatePropertiesTextLabel(foundBaseShape.TextLabel, args.GraphicalProperties.Formatting);

                    // Update the shape's text shape (if exists)
                    TextShape foundTextShape = GetTextShape(foundBaseShape);
                    if (foundTextShape != null)
                    {
                        UpdatePropertiesTextLabel(foundTextShape.Label, args.GraphicalProperties.Formatting);
                    }

                    // Update the shape itself lane and/or participant
                    if (BPMN20ModelUtil.IsSwimLaneElement(args.GraphicalElement) || args.GraphicalElement is PrireNorArtifact)
                    {
                        UpdatePropertiesTextLabel(foundBaseShape.Label, args.GraphicalProperties.Formatting);
                    }

                }
            }
        }

        /// <summary>
        /// Updates the location of an element's shape
        /// </summary>
        /// <param name="args">The route event data.</param>
        private void DoElementLocationChanged(PrireNor.PM.BusinessEntities.EventArgs.GraphicalElementEventArgs args)
        {
            // Check if the element is in the edited diagram an update it
            // Validate the diagram id
            if (_editedDiagram == null || _editedDiagram.Id.CompareTo(args.DiagramId) != 0)
                return;

            // Validate the subprocess Id
            if (args.SubProcessId == null && _editedSubProcess != null)
                return;

            // Validate the subprocess Id
            if (args.SubProcessId != null)
            {
                // There is a id specified, compare with the edited subprocess
                if (_editedSubProcess == null || _editedSubProcess.Id.CompareTo(args.SubProcessId) != 0)
                    return;
            }


            // Get the element shape
            if (args.GraphicalElement is Lane)
            {
                // Get the current lane
                Lane lane = (Lane)args.GraphicalElement;
                // A lane without a parent participant has no shape to update and is ignored.
                if (lane.ParentParticipant != null)
                {
                    // Get the participant shape
                    ParticipantShape participantShape =
                        this[lane.ParentParticipant.Id] as ParticipantShape;

                    // Process participant shape
                    if (participantShape != null)
                        participantShape.UpdateLanes();

                }
                
            }
            else if (args.GraphicalElement is Milestone)
            {
                // Get the milestone
                Milestone milestone = (Milestone)args.GraphicalElement;
                if (milestone.ParentParticipant != null)
                {
                    // Get the participant shape
                    ParticipantShape participantShape =
                        this[milestone.ParentParticipant.Id] as ParticipantShape;

                    // Process participant shape
                    if (participantShape != null)
                        participantShape.UpdateMilestones();

                }
            }
            else
            {
                BaseShape foundBaseShape = this[args.GraphicalElement.Id];
                if (foundBaseShape != null)
                {
                    // Update shape's location
                    if (foundBaseShape.Location != args.GraphicalProperties.Location)
                    {
                        // The move is applied without raising events so the change coming from the
                        // model is not fed back to the model again.
                        this.SetShapeLocationWithoutEvents(foundBaseShape,
                            new PointF(args.GraphicalProperties.X, args.GraphicalProperties.Y));
                    }

                    // Update text label and size
                    TextShape textShape = GetTextShape(foundBaseShape);
                    if (textShape != null &&
                        textShape.Location != args.GraphicalProperties.TextLocation)
                    {
                        // An empty text location means the label has no stored position, so it is
                        // placed at its default location next to its shape.
                        if (!args.GraphicalProperties.TextLocation.IsEmpty)
                        {
                            SetShapeLocationWithoutEvents(textShape,
                                args.GraphicalProperties.TextLocation);
                        }
                        else
                        {
                            SetShapeLocationWithoutEvents(textShape, GetDefaultLocation(textShape));
                        }
                    }

                }
            }

            // Check diagram size
            ChangeDiagramSize(false);
        }

        /// <summary>
        /// Removes the shapes of a removed element
        /// </summary>
        /// <param name="args">The route event data.</param>
        private void DoElementRemoved(PrireNor.PM.BusinessEntities.EventArgs.GraphicalElementEventArgs args)
        {
            // Check if the element is in the edited diagram an update it
            // Validate the diagram id
            if (_editedDiagram == null || _editedDiagram.Id.CompareTo(args.DiagramId) != 0)
                return;

            // Validate the subprocess Id
            if (args.SubProcessId == null && _editedSubProcess != null)
                return;

            // Validate the subprocess Id
            if (args.SubProcessId != null)
            {
                // There is a id specified, compare with the edited subprocess
                if (_editedSubProcess == null || _editedSubProcess.Id.CompareTo(args.SubProcessId) != 0)
                    return;
            }

            // Stop the current edition
            this.StopEdit();


            // Get the element shape
            if (args.GraphicalElement is IConnectingObject)
            {
                ConnectingShape connectingShape = GetConnector(args.GraphicalElement.Id);
                if (connectingShape != null)
                {
                    // The docked element at the connector's end is captured before the connector
                    // is removed, since after removal the end may no longer point at it; its
                    // markers are then refreshed to drop the connector's marker.
                    BaseShape basePair = connectingShape.End.DockedElement as BaseShape;

                    // Remove the connector
                    RemoveElement(connectingShape);

                    // Update the base pair's markers
                    if (basePair != null)
                        basePair.SetUpMarkers();

                    // Remove the label
                    TextShape textShape = GetTextShape(connectingShape);
                    // The connector's text shape is looked up after the connector is removed, so
                    // this lookup must not depend on the connector still being on the diagram.
                    if (textShape != null)
                        RemoveElement(textShape);

                }
            }
            else if (args.GraphicalElement.ElementType == ElementType.Lane)
            {
                // Lanes and milestones are not shapes of their own here; they are drawn inside
                // their participant, so removal goes through the participant shape.
                Lane lane = (Lane)args.GraphicalElement;
                if (lane.ParentParticipant != null)
                {
                    // Get the participant shape
                    ParticipantShape participantShape =
                        this[lane.ParentParticipant.Id] as ParticipantShape;

                    // Process participant shape
                    if (participantShape != null)
                        participantShape.RemoveLane(lane);

                }

            }
            else if (args.GraphicalElement.ElementType == ElementType.Milestone)
            {
                Milestone milestone = (Milestone)args.GraphicalElement;
                if (milestone.ParentParticipant != null)
                {
                    // Get the participant shape
                    ParticipantShape participantShape =
                        this[milestone.ParentParticipant.Id] as ParticipantShape;

                    // Process participant shape
                    if (participantShape != null)
                        participantShape.RemoveMilestone(milestone);

                }
            }
            else
            {
                BaseShape foundBaseShape = this[args.GraphicalElement.Id];
                if (foundBaseShape != null)
                {
                    // The shape is removed only when its own element id matches the removed
                    // element, so a shape found under the same key but bound to another element
                    // stays.
                    if (foundBaseShape.BpmnElement.Id.CompareTo(args.GraphicalElement.Id) == 0)
                    {
                        // Remove shape
                        RemoveElement(foundBaseShape);

                        // Remove text shape (if exists)
                        TextShape removeTextShape = GetTextShape(foundBaseShape);
                        // The text shape is looked up after the owner shape is removed; the same
                        // ordering as for connectors applies.
                        if (removeTextShape != null)
                            RemoveElement(removeTextShape);
                    }
                }
            }

            // Remove grammarShapeId
            Speller.RemoveAll(args.GraphicalElement);

        }

        /// <summary>
        /// Updates the colors of an element's shape
        /// </summary>
        /// <param name="args">The route event data.</param>
        private void DoElementColorChanged(PrireNor.PM.BusinessEntities.EventArgs.GraphicalElementEventArgs args)
        {
            //Find the connecting shape
            if (args == null || args.GraphicalElement == null)
                return;

            // A fully transparent or unset border colour (ARGB value 0) falls back to black so the
            // outline never disappears; any other colour, including black itself, is used as
            // given.
            Color borderColor = args.GraphicalProperties.BorderColor.ToArgb() == 0 ? Color.Black : args.GraphicalProperties.BorderColor;
            // Check the element type
            if (args.GraphicalElement is IConnectingObject)
            {
                ConnectingShape connectingShape = GetConnector(args.GraphicalElement.Id);
                if (connectingShape != null)
                {
                    // Border Color
                    connectingShape.BorderColor = borderColor;

                    if (connectingShape.Start != null && connectingShape.Start.Marker != null)
                    {
                        connectingShape.Start.Marker.BorderColor = borderColor;
                        connectingShape.Start.Marker.BackColor = borderColor;
                    }
                    if (connectingShape.End != null && connectingShape.End.Marker != null)
                    {
                        connectingShape.End.Marker.BorderColor = borderColor;
                        connectingShape.End.Marker.BackColor = borderColor;
                    }

                    ConnectingEventShape connectingEventShape = connectingShape as ConnectingEventShape;
                    // The event detail marker is recoloured only when the connector carries a
                    // boundary event.
                    if (connectingEventShape != null && connectingEventShape.BpmnEvent != null)
                        connectingEventShape.EventDetailMarker.BorderColor = borderColor;
                }
            }
            else
            {
                // Swimlanes rebuild their colours from their own settings and the gradient
                // preference rather than taking the colours carried by the event.
                if (BPMN20ModelUtil.IsSwimLaneElement(args.GraphicalElement))
                {
                    // Find the pool or lane eshape    
                    SwimlaneShape swimlane = GetSwimlane(args.GraphicalElement.Id);
                    if (swimlane != null)
                    {
                        swimlane.RestoreColors(ModelerRuntime.Preferences.AppPrefs.ShowGradientForElements);
                    }
                }
                else
                {
                    // Find the shape          
                    BaseShape foundBaseShape = this[args.GraphicalElement.Id];
                    if (foundBaseShape != null)
                    {
                        foundBaseShape.SetColors(borderColor, args.GraphicalProperties.BackgroundColor, ModelerRuntime.Preferences.AppPrefs.ShowGradientForElements);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the size of an element's shape
        /// </summary>
        /// <param name="args">The route event data.</param>
        private void DoElementSizeChanged(PrireNor.PM.BusinessEntities.EventArgs.GraphicalElementEventArgs args)
        {
            // Check if the element is in the edited diagram an update it
            // Validate the diagram id
            if (_editedDiagram == null || _editedDiagram.Id.CompareTo(args.DiagramId) != 0)
                return;

            // Validate the subprocess Id
            if (args.SubProcessId == null && _editedSubProcess != null)
                return;

            // Validate the subprocess Id
            if (args.SubProcessId != null)
            {
                // There is a id specified, compare with the edited subprocess
                if (_editedSubProcess == null || _editedSubProcess.Id.CompareTo(args.SubProcessId) != 0)
                    return;
            }


            // Get the shape and update the size
            BaseShape foundBaseShape = this[args.GraphicalElement.Id];
            if (foundBaseShape != null)
            {
                // Suspend here is only reached when a shape was found, and Resume at the end of
                // this block always balances it; an early return between them would leave drawing
                // suspended.
                this.Suspend();

                // Check if there is a sub-process
                SubProcessShape foundSubProcessShape = foundBaseShape as SubProcessShape;
                if (foundSubProcessShape != null)
                {
                    // Check for expanded shape

                    if (foundSubProcessShape.Expanded && args.GraphicalProperties.Expanded)
                    {
                        if (foundSubProcessShape.Width != args.GraphicalProperties.ExpandedWidth ||
                            foundSubProcessShape.Height != args.GraphicalProperties.ExpandedHeight)
                        {
                            foundSubProcessShape.Size = args.GraphicalProperties.ExpandedSize;
                        }
                    }
                    else
                    {
                        // The expanded size must be set before the expanded flag, because
                        // switching the flag uses the stored expanded size.
                        foundSubProcessShape.ExpandedSize = args.GraphicalProperties.ExpandedSize;
                        foundSubProcessShape.Expanded = args.GraphicalProperties.Expanded;
                    }
                }
                else
                {
                    // Check if there is a participant
                    ParticipantShape participantShape = foundBaseShape as ParticipantShape;
                    if (participantShape != null)
                    {
                        // Lanes and milestones are refreshed from the model before the
                        // participant's own size is applied.
                        participantShape.UpdateLanes();
                        participantShape.UpdateMilestones();
                    }

                    // The size is assigned only when it differs, avoiding a needless resize of an
                    // unchanged shape.
                    if (foundBaseShape.Size != args.GraphicalProperties.Size)
                    {
                        foundBaseShape.Size = args.GraphicalProperties.Size;
                    }

                    // With a single-process diagram, the margin is recalculated after a
                    // participant is resized.
                    if (_editedDiagram.IsOnlyOneProcess && participantShape != null)
                    {
                        this.SetMargin();
                    }

                }

                // Update text label and size
                TextShape textShape = GetTextShape(foundBaseShape);
                if (textShape != null &&
                    textShape.Location != args.GraphicalProperties.TextLocation)
                {
                    if (!args.GraphicalProperties.TextLocation.IsEmpty)
                    {
                        SetShapeLocationWithoutEvents(textShape,
                            args.GraphicalProperties.TextLocation);
                    }
                    else
                    {
                        SetShapeLocationWithoutEvents(textShape, GetDefaultLocation(textShape));
                    }
                }

                // Check diagram size
                ChangeDiagramSize(false);

                this.Resume();
            }
        }

        /// <summary>
        /// Updates the shapes of translated elements
        /// </summary>
        /// <param name="args">The route event data.</param>
        private void DoElementsTranslated(PrireNor.PM.BusinessEntities.EventArgs.TranslateElementsEventArgs args)
        {
            // Check if the element is in the edited diagram an update it
            // Validate the diagram id
            if (_editedDiagram == null || _editedDiagram.Id.CompareTo(args.DiagramId) != 0)
                return;

            // Validate the subprocess Id
            if (args.SubProcessId == null && _editedSubProcess != null)
                return;

            // Validate the subprocess Id
            if (args.SubProcessId != null)
            {
                // There is a id specified, compare with the edited subprocess
                if (_editedSubProcess == null || _editedSubProcess.Id.CompareTo(args.SubProcessId) != 0)
                    return;
            }


            // Drawing is suspended for the whole batch so each moved shape does not trigger its
            // own repaint; Resume below must always pair with this call.
            this.Suspend();

            // Elements are sorted before shapes are moved so they are processed in the order the
            // comparer defines; connectors routed early could otherwise be routed against shapes
            // that have not reached their new positions yet.
            args.Elements.Sort(new GraphicalElementComparer<GraphicalElementBase>());

            foreach (GraphicalElementBase element in args.Elements)
            {
                if (element is IConnectingObject)
                {
                    IConnectingObject connecting = (IConnectingObject)element;
                    // A connector with no stored points is skipped, because its first and last
                    // points are needed to place the loose ends.
                    if (connecting.Points.Count > 0)
                    {
                        ConnectingShape connectingShape = GetConnector(connecting.Id);
                        if (connectingShape != null)
                        {
                            //Set the start and end points with out refresing nor events
                            if (!connectingShape.Start.Docked)
                                connectingShape.Start.Location = connecting.Points[0];

                            if (!connectingShape.End.Docked)
                                connectingShape.End.Location = connecting.Points[connecting.Points.Count - 1];

                            // The route points are passed as a new list, so later changes to this
                            // list never touch the element's own point collection.
                            ArrayList array = new ArrayList(((IConnectingObject)element).Points);
                            connectingShape.SetRoutePoints(array);
                            // Routing runs after the end points and route points are set so the
                            // line is laid out from the new geometry.
                            connectingShape.Route();

                            //Check the text shape
                            TextShape textShape = GetTextShape(connectingShape);
                            if (textShape != null)
                            {
                                PointF point = connecting.GraphicalProperties.TextLocation;
                                // An empty text location means the label was never placed by hand,
                                // so it goes back to the shape's default position.
                                if (!point.IsEmpty)
                                {
                                    if (textShape.Location != connecting.GraphicalProperties.TextLocation)
                                    {
                                        SetShapeLocationWithoutEvents(textShape,
                                            connecting.GraphicalProperties.TextLocation);
                                    }
                                }
                                else
                                {
                                    SetShapeLocationWithoutEvents(textShape, GetDefaultLocation(textShape));
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Plain shapes are moved through the location property directly, unlike the
                    // single-element move which goes through the method that suppresses events.
                    BaseShape foundBaseShape = this[element.Id];
                    if (foundBaseShape != null)
                    {
                        // Set the shape's location without events and invalidation
                        foundBaseShape.Location = element.GraphicalProperties.Location;

                        // Check for the text shape
                        TextShape textShape = GetTextShape(foundBaseShape);
                        if (textShape != null && textShape.Location != element.GraphicalProperties.TextLocation)
                        {
                            if (!element.GraphicalProperties.TextLocation.IsEmpty)
                            {
                                SetShapeLocationWithoutEvents(textShape,
                                    element.GraphicalProperties.TextLocation);
                            }
                            else
                            {
                                SetShapeLocationWithoutEvents(textShape, GetDefaultLocation(textShape));
                            }
                        }
                    }
                }
            }

            // Resume comes before the diagram size check so the resize works on the final
            // positions of all translated shapes.
            this.Resume();

            ChangeDiagramSize(false);
        }

        /// <summary>
        /// Updates the shape of an element whose type changed
        /// </summary>
        /// <param name="args">The route event data.</param>
        private void DoElementTypeChanged(PrireNor.PM.BusinessEntities.EventArgs.GraphicalElementEventArgs args)
        {
            // Check if the element is in the edited diagram an update it
            // Validate the diagram id
            if (_editedDiagram == null || _editedDiagram.Id.CompareTo(args.DiagramId) != 0)
                return;

            // Validate the subprocess Id
            if (args.SubProcessId == null && _editedSubProcess != null)
                return;

            // Validate the subprocess Id
            if (args.SubProcessId != null)
            {
                // There is a id specified, compare with the edited subprocess
                if (_editedSubProcess == null || _editedSubProcess.Id.CompareTo(args.SubProcessId) != 0)
                    return;
            }


            // Find the base element
            if (args.GraphicalElement is BoundaryEvent)
            {
                // A boundary event is drawn as a connector, so its type change is applied to the
                // connector event shape and its source is rebound to the new element object.
                ConnectingEventShape connectingEventShape = GetConnectorEvent(args.GraphicalElement.Id);
                if (connectingEventShape != null)
                {
                    ((IConnectingObject)connectingEventShape.BpmnConnectingObject).Source = args.GraphicalElement;
                    connectingEventShape.BpmnEvent = (BoundaryEvent)args.GraphicalElement;
                }
            }
            else
            {
                BaseShape foundBaseShape = this[args.GraphicalElement.Id];
                if (foundBaseShape != null)
                {
                    if (foundBaseShape is TaskShape)
                    {
                        TaskShape foundTaskShape = (TaskShape)foundBaseShape;
                        foundTaskShape.BpmnElement = args.GraphicalElement;
                    }
                    else if (foundBaseShape is SubProcessShape)
                    {
                        SubProcessShape foundSubProcessShape = (SubProcessShape)foundBaseShape;
                        foundSubProcessShape.BpmnElement = args.GraphicalElement;
                    }
                    else if (foundBaseShape is GatewayShape)
                    {
                        GatewayShape foundGatewayShape = (GatewayShape)foundBaseShape;
                        foundGatewayShape.BpmnElement = args.GraphicalElement;
                    }
                    else if (foundBaseShape is EventShape)
                    {
                        EventShape foundEventShape = (EventShape)foundBaseShape;
                        // An event shape always holds an event element, so the cast assumes the
                        // new element is still an event.
                        Event newBpmnEvent = (Event)args.GraphicalElement;
                        CatchEvent catchEvent = newBpmnEvent as CatchEvent;

                        foundEventShape.BpmnElement = args.GraphicalElement;
                        foundEventShape.EventDetailMarker.EventDefinitionType = newBpmnEvent.EventDefinitions.EventDefinitionType;
                        foundEventShape.EventDetailMarker.IsThrow = newBpmnEvent.IsThrow;

                        // Only catch events carry the parallel-multiple flag; throw events keep
                        // the marker's current value.
                        if (catchEvent != null)
                        {
                            foundEventShape.EventDetailMarker.IsParallelMultiple = catchEvent.IsParallelMultiple;
                        }
                    }

                    // Update the doc settings
                    DiagramDocumentationSettings processDocumenSettings = DocumentationUtil.GetDocumentationSettings(_model, _editedDiagram.Id.ToString(), _model.DocumentationSettings);
                    // Documentation settings still hold the element by id; an entry whose type no
                    // longer matches is replaced by a copy of the changed element so the settings
                    // follow the new type without sharing the live object.
                    if (processDocumenSettings != null && processDocumenSettings.Settings != null)
                    {
                        foreach (ProcessDocSettings processDocumenSetting in processDocumenSettings.Settings)
                        {
                            for (int i = 0; i < processDocumenSetting.Elements.Count; i++)
                            {
                                GraphicalElementBase element = processDocumenSetting.Elements[i] as GraphicalElementBase;
                                if (element != null)
                                {
                                    if (element.Id.Equals(args.GraphicalElement.Id) && element.ElementType != args.GraphicalElement.ElementType)
                                    {
                                        processDocumenSetting.Elements[i] = (IGraphicalElement)args.GraphicalElement.Clone();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // A full refresh redraws the shape with its new element type and markers.
            this.Refresh();
        }

        /// <summary>
        /// Updates the attached event.
        /// </summary>
        /// <param name="args">The <see cref="PM.BusinessEntities.EventArgs.AttachedEventEventArgs"/> instance containing the event data.</param>
        private void DoEventAttached(AttachedEventEventArgs args)
        {
            // Check if the element is in the edited diagram an update it
            // Validate the diagram id
            if (_editedDiagram == null || _editedDiagram.Id.CompareTo(args.DiagramId) != 0)
                return;

            // Validate the subprocess Id
            if (args.SubProcessId == null && _editedSubProcess != null)
                return;

            // Validate the subprocess Id
            if (args.SubProcessId != null)
            {
                // There is a id specified, compare with the edited subprocess
                if (_editedSubProcess == null || _editedSubProcess.Id.CompareTo(args.SubProcessId) != 0)
                    return;
            }

            //Re-add the element
            AddBpmnElement(args.GraphicalElement);
        }

        /// <summary>
        /// Only annotations and images have a border that can be shown or hidden; other elements
        /// are ignored.
        /// </summary>
        private void DoImageBorderVisible(PrireNor.PM.BusinessEntities.EventArgs.GraphicalElementEventArgs args)
        {
            //Find the image shape
            if (args == null || args.GraphicalElement == null)
                return;

            // Check the element type
            if (args.GraphicalElement.ElementType != ElementType.TextAnnotation && args.GraphicalElement.ElementType != ElementType.ImageArtifact)
                return;

            // Find the shape
            BaseShape foundBaseShape = this[args.GraphicalElement.Id];
            // An element with no shape on the current diagram is ignored; unlike the other
            // handlers there is no diagram or sub-process check here.
            if (foundBaseShape == null)
                return;

            // Set border visibility
            foundBaseShape.DrawBorder = args.GraphicalProperties.BorderVisible;
        }

        /// <summary>
        /// Updates the shapes on the diagram for copy/paste actions
        /// </summary>
        /// <param name="args">Statement of elements to paste</param>
        private void DoPasteElements(ElementCollectionEventArgs args)
        {
            // Check if the element is in the edited diagram an update it
            // Validate the diagram id
            if (_editedDiagram == null || _editedDiagram.Id.CompareTo(args.DiagramId) != 0)
                return;

            // Validate the subprocess Id
            if (args.SubProcessId == null && _editedSubProcess != null)
                return;

            // Validate the subprocess Id
            if (args.SubProcessId != null)
            {
                // There is a id specified, compare with the edited subprocess
                if (_editedSubProcess == null || _editedSubProcess.Id.CompareTo(args.SubProcessId) != 0)
                    return;
            }

            // Select the new elements and store the starting point
            SelectElements(args.Elements);
        }
        #endregion
    }
}
