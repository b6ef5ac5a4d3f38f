/*
 * Provides the flowchart's helper routines for finding pools, lanes, milestones and link events by
 * id or by point, placing dropped lanes, milestones and shapes relative to the pool under the drop
 * point, opening or creating file attachments, bulk selection, margins and choosing the connector
 * type between two shapes. GetPoolFromLocation feeds both LocateLane and LocateMilestone, which
 * first center the new shape on the point and then snap it into the pool's lane or milestone
 * layout. ManageAttachments reads and extends the extended attributes held in _model and stores
 * new definitions and orders through _persistenceManager. RegisterEvents attaches
 * OnElementTextChanged, and SetShapeTextWithoutEvents detaches it around a programmatic text
 * change.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;

using Crainiate.ERM4;

using DevComponents.DotNetBar;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.UI.Shapes20;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessLogic.Util;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessEntities.Util;

using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win;
using PrireNor.PM.BusinessEntities.BPMN20;

using PrireNor.PM.UI.Controls;
using PrireNor.PM.Resources.UI;

namespace PrireNor.PM.UI.Controls
{
    /// <summary>
    /// A flowchart configured to display a model
    /// </summary>
    public partial class DiagramFlowChart : ModelFlowChart, IView, IMenuListener
    {
        #region Private methods

        /// <summary>
        /// Linear search of the participant's milestones by BPMN element id; returns the first
        /// match, or null when none matches; participant must not be null.
        /// </summary>
        private MilestoneShape GetMilestone(Guid id, ParticipantShape participant)
        {
            foreach (MilestoneShape milestone in participant.Milestones)
            {
                if (milestone.BpmnElement.Id == id)
                {
                    return milestone;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first pool, in Shapes enumeration order, whose label area contains the
        /// diagram point, or null when no label is hit.
        /// </summary>
        private ParticipantShape GetPoolFromLabel(PointF location)
        {
            foreach (BaseEditableShape shape in this.Shapes.Values)
            {
                ParticipantShape pool = shape as ParticipantShape;
                if (pool != null)
                {
                    // The label location is relative to its shape, so the shape's location is
                    // added to get diagram coordinates; e.g. a label at (0,10) on a shape at
                    // (100,200) tests the rectangle starting at (100,210).
                    RectangleF labelRectangle = new RectangleF(shape.GetLabelLocation(), shape.GetLabelSize());
                    labelRectangle.X += shape.Location.X;
                    labelRectangle.Y += shape.Location.Y;

                    if (labelRectangle.Contains(location))
                    {
                        return pool;
                    }

                }
            }

            return null;
        }

        /// <summary>
        /// Hit-tests the whole pool rectangle rather than its label; when pools overlap, the one
        /// enumerated first in Shapes wins, and null means the point is outside every pool.
        /// </summary>
        private ParticipantShape GetPoolFromLocation(PointF location)
        {
            foreach (BaseEditableShape shape in this.Shapes.Values)
            {
                ParticipantShape pool = shape as ParticipantShape;
                if (pool != null)
                {
                    if (shape.Rectangle.Contains(location))
                    {
                        return pool;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the throw link event whose name matches the given link event
        /// </summary>
        /// <param name="eventShape"></param>
        /// <returns></returns>
        private BaseShape GetShapeLink(EventShape eventShape)
        {
            // BpmnElement is cast directly to BoundaryEvent, so the given shape's element must be
            // of that type or the cast throws; only the first event definition is examined.
            BaseShape shape = null;

            BoundaryEvent eventModel = (BoundaryEvent)eventShape.BpmnElement;
            LinkEventDefinition linkEventDefinition = eventModel.EventDefinitions[0] as LinkEventDefinition;
            if (linkEventDefinition == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(linkEventDefinition.DisplayName))
            {
                return null;
            }

            List<BaseShape> throws = new List<BaseShape>();
            List<BaseShape> catches = new List<BaseShape>();

            // The search scope is the whole process of the owning participant at top level, or
            // only the elements of the sub-process being edited; with no participant found the
            // result stays null.
            List<GraphicalElementBase> parentList = null;
            if (this.EditedSubProcess == null)
            {
                Participant parentParticipant = BPMN20ModelUtil.GetParentParticipant(this.EditedDiagram, eventModel.Id);
                if (parentParticipant != null)
                {
                    parentList = parentParticipant.Process.GraphicalElements;
                }
            }
            else
            {
                parentList = this.EditedSubProcess.GraphicalElements;
            }

            if (parentList != null)
            {
                foreach (GraphicalElementBase element in parentList)
                {
                    // Only start, intermediate and end events are considered as link partners;
                    // every other element is skipped.
                    bool evento = false;

                    if (element is Event)
                    {
                        Event eventoN = (Event)element;

                        if (eventoN.EventType == EventType.Intermediate)
                        {
                            evento = true;
                        }

                        if (eventoN.EventType == EventType.Start)
                        {
                            evento = true;
                        }

                        if (eventoN.EventType == EventType.End)
                        {
                            evento = true;
                        }
                    }

                    // Excludes the event being resolved so it cannot match its own name.
                    if (element != eventModel)
                    {
                        if (evento == true)
                        {
                            // Each candidate event is cast to BoundaryEvent, so every start,
                            // intermediate or end event in the scope must be of that type.
                            BoundaryEvent evnt = (BoundaryEvent)element;
                            if (evnt.EventDefinitions.EventDefinitionType == EventDefinitionType.Link)
                            {
                                LinkEventDefinition eventDefinition = (LinkEventDefinition)evnt.EventDefinitions[0];
                                if (!string.IsNullOrEmpty(eventDefinition.DisplayName))
                                {
                                    // Names must match exactly under string.Compare, which is
                                    // case-sensitive and uses the current culture.
                                    if (string.Compare(linkEventDefinition.DisplayName, eventDefinition.DisplayName) == 0)
                                    {
                                        // The shape is looked up by element id and dereferenced
                                        // without a null check, so every matching element must
                                        // have a shape on the canvas.
                                        EventShape eventLink = this[evnt.Id] as EventShape;
                                        if (eventLink.EventDetailMarker.IsThrow == true) { throws.Add(eventLink); } else { catches.Add(eventLink); }
                                    }
                                }
                            }
                        }
                    }
                }

                // A link is returned only when exactly one throwing event carries the name; zero
                // or several matching throws give null.
                if (throws.Count == 1)
                {
                    shape = throws[0];
                }
            }

            return shape;
        }

        /// <summary>
        /// Searches for a swimlane given an id
        /// </summary>
        /// <param name="id">GUID of a element</param>
        /// <returns>The SwimlaneShape containing the GUID passed according to the searching criteria</returns>
        private SwimlaneShape GetSwimlane(Guid id)
        {
            // For each pool in Elements the pool id is checked first, then its lanes, then its
            // milestones, so a pool is returned before any of its children and the first pool in
            // enumeration order wins; null when nothing matches.
            foreach (Element element in this.Elements)
            {
                if (element is ParticipantShape)
                {
                    ParticipantShape container = (ParticipantShape)element;
                    if (container != null)
                    {
                        if (container.BpmnElement.Id.CompareTo(id) == 0)
                        {
                            return container;
                        }

                        foreach (LaneShape shape in container.Lanes)
                        {
                            if (shape.BpmnElement.Id.CompareTo(id) == 0)
                            {
                                return shape;
                            }
                        }

                        foreach (MilestoneShape milestone in container.Milestones)
                        {
                            if (milestone.BpmnElement.Id.CompareTo(id) == 0)
                            {
                                return milestone;
                            }
                        }
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// This method devolves if the shape is one Event Subprocess
        /// </summary>
        /// <param name="shape"></param>
        /// <returns></returns>
        private bool IsEventSubProcess(BaseShape shape)
        {
            // A null shape, a shape that is not a sub-process, or one whose element is not a
            // SubProcess all give false; otherwise the TriggeredByEvent flag decides.
            if (shape != null)
            {
                if (shape.BpmnElementType.Type == ElementType.SubProcess)
                {
                    SubProcess subprocess = shape.BpmnElement as SubProcess;
                    if (subprocess != null)
                    {
                        return subprocess.TriggeredByEvent;
                    }
                }
            }

            return false;
        }

        private void LocateLane(LaneShape lane, PointF diagramPoint)
        {
            // Centers the lane on the drop point first; this position is kept as is when the point
            // lies outside every pool.
            lane.Location = new PointF(diagramPoint.X - (lane.Width / 2),
                                        diagramPoint.Y - (lane.Height / 2));

            ParticipantShape pool = this.GetPoolFromLocation(new PointF(diagramPoint.X, diagramPoint.Y));
            if (pool != null)
            {
                // Inside a pool the lane starts 50 units right of the pool's left edge, leaving
                // that strip for the pool header, and fills the remaining width.
                lane.X = pool.X + 50f;
                lane.Width = pool.Width - 50f;

                // GetLaneFromPoint expects pool-relative coordinates, hence the subtraction of the
                // pool's position.
                LaneShape dropShape = pool.GetLaneFromPoint(new PointF(diagramPoint.X - pool.X, diagramPoint.Y - pool.Y));

                if (dropShape != null)
                {
                    // Dropping on the upper half of an existing lane places the new lane at that
                    // lane's top, otherwise at its bottom; e.g. pool Y 100, lane Y 40 and height
                    // 80: the midpoint is 180, so a drop at Y 170 gives lane.Y 140 and a drop at Y
                    // 190 gives 220.
                    if (diagramPoint.Y < pool.Y + dropShape.Y + dropShape.Height / 2)
                    {
                        lane.Y = pool.Y + dropShape.Y;
                    }
                    else
                    {
                        lane.Y = pool.Y + dropShape.Y + dropShape.Height;
                    }
                }
                else
                {
                    // With no lane under the point the new lane spans the full pool height.
                    lane.Y = pool.Y;
                    lane.Height = pool.Height;
                }
            }
        }

        private void LocateMilestone(MilestoneShape milestone, PointF diagramPoint)
        {
            // Centers the milestone on the drop point; outside every pool nothing else changes.
            milestone.Location = new PointF(diagramPoint.X - (milestone.Width / 2),
                                            diagramPoint.Y - (milestone.Height / 2));

            ParticipantShape pool = this.GetPoolFromLocation(new PointF(diagramPoint.X, diagramPoint.Y));
            if (pool != null)
            {
                // Milestones are vertical bands, so inside a pool the milestone always spans the
                // pool's full height.
                milestone.Y = pool.Y;
                milestone.Height = pool.Height;

                MilestoneShape dropShape = pool.GetMilestoneFromPoint(new PointF(diagramPoint.X - pool.X, diagramPoint.Y - pool.Y));
                if (dropShape != null)
                {
                    // Dropping on the left half of an existing milestone places the new one at its
                    // left edge, otherwise at its right edge; e.g. pool X 0, milestone X 50 and
                    // width 100: the midpoint is 100, so a drop at X 80 gives X 50 and at X 120
                    // gives 150.
                    if (diagramPoint.X < pool.X + dropShape.X + dropShape.Width / 2)
                    {
                        milestone.X = pool.X + dropShape.X;
                    }
                    else
                    {
                        milestone.X = pool.X + dropShape.X + dropShape.Width;
                    }
                }
                else
                {
                    // With no milestone under the point the new one starts after the 50-unit
                    // header strip, and it stretches across the pool only when the participant has
                    // no milestones yet; otherwise it keeps its own width.
                    milestone.X = pool.X + 50f;
                    if (((Participant)pool.BpmnElement).Milestones.Count == 0)
                    {
                        milestone.Width = pool.Width - 50f;
                    }
                }
            }
        }

        private void LocateShape(BaseShape dragShape, ParticipantShape poolShape)
        {
            // Clamps the dragged shape inside the pool's drawing rectangle with a 2-unit inset;
            // all four tests read the bounds captured before any move, and nothing happens when
            // either shape is null.
            if (dragShape != null && poolShape != null)
            {
                RectangleF dragShapeBounds = dragShape.Rectangle;
                RectangleF poolShapeBounds = poolShape.DrawingRectangle;

                if (dragShapeBounds.X < (poolShapeBounds.X + 2))
                {
                    dragShape.X = poolShapeBounds.X + 2;
                }

                if (dragShapeBounds.Right > (poolShapeBounds.Right - 2))
                {
                    // Example: pool spanning X 0 to 200 and a 30-wide shape at X 190 has Right 220
                    // beyond 198, so it moves to X 168; for a shape wider than the pool this
                    // assignment runs after the left check and overrides it.
                    dragShape.X = poolShapeBounds.Right - 2 - dragShapeBounds.Width;
                }

                if (dragShapeBounds.Y < (poolShapeBounds.Y + 2))
                {
                    dragShape.Y = poolShapeBounds.Y + 2;
                }

                if (dragShapeBounds.Bottom > (poolShapeBounds.Bottom - 2))
                {
                    // The bottom check likewise runs after the top check, so the bottom edge wins
                    // for a shape taller than the pool.
                    dragShape.Y = poolShapeBounds.Bottom - 2 - dragShapeBounds.Height;
                }
            }
        }

        private void ManageAttachments()
        {
            // Runs only when something is active and a model is loaded; association and message
            // flow shapes are excluded, while connectors contribute their connecting object.
            if (this.ActiveElement != null && _model != null)
            {
                GraphicalElementBase element = null;

                ConnectingShape line = this.ActiveElement as ConnectingShape;
                if (line != null)
                {
                    element = line.BpmnConnectingObject;
                }
                else
                {
                    BaseShape shape = this.ActiveElement as BaseShape;
                    if (shape != null
                        && shape.BpmnElement.ElementType != ElementType.Association
                        && shape.BpmnElement.ElementType != ElementType.MessageFlow)
                    {
                        element = shape.BpmnElement;
                    }
                }

                if (element != null)
                {
                    // Collects the extended attributes applicable to this element and keeps those
                    // of type File; when several exist only the first is used.
                    ExtendedAttributeCollection<ElementType> attributes = ExtendedAttributeUtil.GetExtendedAttributes(_model.ExtendedAttributes, element);
                    ExtendedAttribute<ElementType>[] selected = attributes.FindByAttributeType(ExtendedAttributeType.File);
                    ExtendedAttribute<ElementType> attribute = null;

                    //verificar si ya existen attachments
                    if (selected.Length > 0)
                    {
                        attribute = selected[0];

                        // Value containers for the diagram and for the element are created on
                        // demand so that the indexer lookups below have entries to read.
                        if (!_model.ExtendedAttributes.Values.ContainsKey(_editedDiagram.Id))
                        {
                            _model.ExtendedAttributes.Values.Add(_editedDiagram.Id, new DiagramAttributeValues());
                        }

                        //if the current element doesn't exist on the DiagramModel
                        if (!_model.ExtendedAttributes.Values[_editedDiagram.Id].Contains(element.Id))
                        {
                            _model.ExtendedAttributes.Values[_editedDiagram.Id].Add(new ElementAttributeValues(element.Id));
                        }

                        //find attachment and open it
                        string attachmentContent = string.Empty;

                        // An element entry or an attribute value that is still missing leaves the
                        // content empty, which leads to the attach path instead of opening.
                        if (_model.ExtendedAttributes.Values[_editedDiagram.Id][element.Id] != null)
                        {
                            //try to find attribute and then get it's value
                            ExtendedAttributeValue extAttributeValue = _model.ExtendedAttributes.Values[_editedDiagram.Id][element.Id].Values[attribute.Id];

                            if (extAttributeValue != null)
                            {
                                attachmentContent = extAttributeValue.Content;
                            }
                        }

                        // Stored content is treated as a location and opened; empty content
                        // prompts the user to attach a file to the existing attribute.
                        if (!string.IsNullOrEmpty(attachmentContent))//existe el archivo adjunto
                        {
                            OS.OpenUrl(attachmentContent);
                        }
                        else
                        {
                            AttachFileToElement(attribute.Id, element);
                        }
                    }
                    else
                    {
                        //crear un attachment y presentar menu para cargar archivo
                        attribute = new ExtendedAttribute<ElementType>();
                        // When no File attribute applies yet, a new definition is created with a
                        // fresh id, limited to this element's type, added to the model and
                        // persisted before the file is attached.
                        attribute.Id = Guid.NewGuid();
                        attribute.Name = PrireNor.PM.Resources.UI.Messages.AttachFile;
                        attribute.AttributeType = ExtendedAttributeType.File;
                        attribute.ElementTypes.Add(_model.ExtendedAttributes.ElementTypes.GetItem(element.ElementType));

                        _model.ExtendedAttributes.Definitions.Add(attribute);
                        _persistenceManager.PersistExtendedAttribute(_model, attribute);

                        AttachFileToElement(attribute.Id, element);

                        ExtendedAttributeOrder<ElementType> order = null;

                        // Custom artifacts keep their attribute order under their custom artifact
                        // type id rather than the generic element type, so the new attribute is
                        // appended to the matching order, which is then persisted.
                        if (element.ElementType == ElementType.CustomArtifact)
                        {
                            order = _model.ExtendedAttributes.ElementTypes[((CustomArtifact)element).CustomArtifactTypeId].AttributesOrder;
                        }
                        else
                        {
                            order = _model.ExtendedAttributes.ElementTypes[element.ElementType].AttributesOrder;
                        }
                        order.ExtendedAttributes.Add(attribute);
                        _persistenceManager.PersistExtendedAttributeOrder(_model, order);
                    }
                }
            }
        }

        private void RegisterEvents(BaseEditableShape shape)
        {
            // Every editable shape reports its own text changes; pools also forward lane and
            // milestone text changes to separate handlers.
            shape.TextChanged +=
                new EventHandler(OnElementTextChanged);
            ParticipantShape pool = shape as ParticipantShape;
            if (pool != null)
            {
                pool.LaneTextChanged
                    += new EventHandler<LaneShapeEventArgs>(OnLaneTextChanged);
                pool.MilestoneTextChanged
                    += new EventHandler<MilestoneShapeEventArgs>(OnMilestoneTextChanged);
            }
        }

        private void RemoveContainedElements(BaseShape container, List<Element> elements)
        {
            // Removes from the list every element lying inside the container, keeping the
            // container itself: shapes are tested by their center, connectors other than message
            // flows by their first point.
            for (int iElement = 0; iElement < elements.Count; iElement++)
            {
                Element element = elements[iElement];
                if (element != container)
                {
                    BaseShape shape = element as BaseShape;
                    if (shape != null)
                    {
                        PointF shapeCenter = shape.Center;
                        if (container.Rectangle.Contains(shapeCenter))
                        {
                            elements.Remove(element);
                            // After a removal the next element shifts into the current index, so
                            // the counter steps back to avoid skipping it.
                            iElement--;
                        }
                    }
                    else
                    {
                        ConnectingShape connectingObject = element as ConnectingShape;
                        if ((connectingObject != null) &&
                            (connectingObject.BpmnConnectingObjectType != ConnectingObjectType.MessageFlow))
                        {
                            PointF firstPointLocation = connectingObject.FirstPoint;
                            if (container.Rectangle.Contains(firstPointLocation))
                            {
                                elements.Remove(element);
                                iElement--;
                            }
                        }
                    }
                }
            }
        }

        private void SelectElementImplementation(GraphicalElementBase element)
        {
            // Connecting objects are resolved through GetConnector and other elements through the
            // id indexer; when no visual is found nothing is selected.
            if (element is IConnectingObject)
            {
                ConnectingShape connectingObject
                    = this.GetConnector(element.Id);

                if (connectingObject != null)
                {
                    this.SelectElement(connectingObject, true);
                }
            }
            else
            {
                BaseShape shape = this[element.Id];
                if (shape != null)
                {
                    SelectElement(shape, true);
                }
            }
        }

        private void SelectElements(bool invert, bool butSwimlanes)
        {
            // The selection loop is enclosed between Suspend and Resume, and the two calls must
            // stay paired.
            this.Suspend();

            foreach (Shape shape in this.Shapes.Values)
            {
                if (invert)
                {
                    // In invert mode every shape's selection is toggled; otherwise every shape is
                    // selected.
                    shape.Selected = !shape.Selected;
                }
                else
                {
                    shape.Selected = true;
                }

                if (butSwimlanes)
                {
                    // Swimlane shapes are deselected afterwards whenever butSwimlanes is set, in
                    // either mode; lines below are not affected by that flag.
                    if (shape is SwimlaneShape)
                    {
                        shape.Selected = false;
                    }
                }
            }

            foreach (Line line in this.Lines.Values)
            {
                if (invert) { line.Selected = !line.Selected; }
                else { line.Selected = true; }
            }

            this.Resume();
        }

        private void SetMargin()
        {
            if (_editedDiagram != null)
            {
                // Margins are set only for diagrams holding a single process; the last
                // ParticipantShape in Shapes enumeration order is used.
                if (_editedDiagram.IsOnlyOneProcess)
                {
                    ParticipantShape pool = null;
                    foreach (Element element in this.Shapes.Values)
                    {
                        if (element is ParticipantShape)
                        {
                            pool = (ParticipantShape)element;
                        }
                    }


                    if (pool != null)
                    {
                        RectangleF rect = pool.DrawingRectangle;

                        // The margin is the gap from the pool to each diagram edge; e.g. a 1000 by
                        // 800 diagram with the pool at (20,30) sized 900 by 700 gives margins 20,
                        // 30, 80 and 70.
                        this.Margin = new Margin(rect.X, rect.Y,
                            this.DiagramSize.Width - rect.Right, this.DiagramSize.Height - rect.Bottom);
                    }
                }
            }
        }

        private ConnectingObjectType SetMessageFlowType(BaseShape targetShape, BaseShape sourceShape, ref bool canAddConnector)
        {
            // A start event cannot send and an end event cannot receive, so these pairs refuse the
            // connector by clearing canAddConnector; in every other case the caller's flag is left
            // unchanged.
            if (sourceShape.BpmnElement is StartEvent
                || targetShape.BpmnElement is EndEvent)
            {
                canAddConnector = false;
                return ConnectingObjectType.MessageFlow;
            }

            // Because && binds tighter than ||, an association results either when a flow element
            // points at something that is neither an artifact nor a data object or data store
            // reference, or when an artifact, data object or data store reference points at a flow
            // element; anything else becomes a message flow.
            if ((sourceShape.BpmnElement is FlowElement
                && !(targetShape.BpmnElement is PrireNor.PM.BusinessEntities.BPMN20.PrireNorArtifact)
                && targetShape.BpmnElementType.Type != PrireNor.PM.BusinessEntities.BPMN20.ElementType.DataObject
                && targetShape.BpmnElementType.Type != PrireNor.PM.BusinessEntities.BPMN20.ElementType.DataStoreReference)
                || (sourceShape.BpmnElement is PrireNor.PM.BusinessEntities.BPMN20.PrireNorArtifact
                || sourceShape.BpmnElementType.Type == PrireNor.PM.BusinessEntities.BPMN20.ElementType.DataObject
                || sourceShape.BpmnElementType.Type == PrireNor.PM.BusinessEntities.BPMN20.ElementType.DataStoreReference)
                && targetShape.BpmnElement is FlowElement)
            {
                return ConnectingObjectType.Association;
            }

            return ConnectingObjectType.MessageFlow;
        }

        private void SetShapeLocationWithoutEvents(BaseEditableShape shape, PointF shapeLocation)
        {
            shape.Location = shapeLocation;
        }

        private void SetShapeTextWithoutEvents(BaseEditableShape shape, string newText)
        {
            // OnElementTextChanged is detached while the text is assigned so this programmatic
            // change does not reach that handler, then reattached; Invalidate requests a repaint
            // with the new text.
            shape.TextChanged -= OnElementTextChanged;
            shape.Text = newText;
            shape.TextChanged += OnElementTextChanged;
            shape.Invalidate();
        }
        #endregion
    }
}
