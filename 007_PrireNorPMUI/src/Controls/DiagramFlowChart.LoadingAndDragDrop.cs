/*
 * Rebuilds the flow chart canvas from the edited BPMN collaboration or subprocess, opens context
 * menus on right-click, and turns drag-and-drop of palette shapes and connectors into add-element
 * commands. The two-argument LoadDiagram stores the diagram and subprocess in fields and in
 * _diagramContext, then the parameterless LoadDiagram clears the canvas and adds model elements,
 * with connecting objects added after the elements of every participant. OnDragEnter cancels a
 * drag whose element type the diagram context refuses. OnDragDrop checks the drop against a
 * 6000-unit canvas limit and the pools, places the dragged shape, and raises OnExecutingCommand
 * with a GraphicalElementEventArgs. It then connects the created shape to the pie-menu source
 * shape and opens text editing. The DraggingFromPieMenu flag, DragElement and the edited-diagram
 * fields are shared by these handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using Crainiate.ERM4;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.Resources.UI;
using PrireNor.PM.Resources.UI.Controls;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Exceptions;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.Persistence;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.UI.Logic;
using PrireNor.PM.UI.Shapes20;
using Infragistics.Win;
using Infragistics.Win.Resources;
using Infragistics.Win.UltraWinToolbars;
using PrireNor.PM.BusinessLogic.Runtime;
using Messages = PrireNor.PM.Resources.UI.Messages;
using Image = System.Drawing.Image;
using Port = PrireNor.PM.UI.Shapes20.Port;

namespace PrireNor.PM.UI.Controls
{
    public partial class DiagramFlowChart : ModelFlowChart, IView, IMenuListener
    {
        /// <summary>
        /// Draw edited diagram
        /// </summary>
        protected virtual void LoadDiagram()
        {
            // Drawing stays suspended while the canvas is cleared and refilled, and is resumed and
            // refreshed only after the diagram has been resized at the end.
            this.Suspend();
            this.Clear();

            // With no diagram loaded, the canvas is left empty, but it is still resized, resumed
            // and refreshed below.
            if (_editedDiagram != null)
            {
                // In subprocess view only the subprocess's own flow elements and artifacts are
                // drawn. No pools, message flows or connector re-routing are handled in this
                // branch.
                if (_editedSubProcess != null)
                {
                    // Sorting with GraphicalElementComparer fixes the order in which shapes are
                    // added to the canvas. The sort acts on the subprocess's FlowElements list as
                    // returned.
                    _editedSubProcess.FlowElements.Sort(new GraphicalElementComparer<FlowElement>());
                    foreach (GraphicalElementBase element in _editedSubProcess.FlowElements)
                        this.AddBpmnElement(element);

                    _editedSubProcess.Artifacts.Sort(new GraphicalElementComparer<Artifact>());
                    foreach (Artifact element in _editedSubProcess.Artifacts)
                        this.AddBpmnElement(element);
                }
                else
                {
                    // In collaboration view the order is: artifacts, then each pool and the
                    // non-connecting elements of its process, then the connecting objects of all
                    // processes, then message flows. This way every connector is added after the
                    // shapes of every participant.
                    foreach (Artifact element in _editedDiagram.Artifacts)
                        this.AddBpmnElement(element);

                    foreach (Participant element in _editedDiagram.Participants)
                    {
                        // The main participant gets no pool shape of its own, but its process
                        // elements are still drawn by the inner loop.
                        if (!element.IsMainParticipant)
                            this.AddBpmnElement(element);

                        foreach (GraphicalElementBase graphicalElement in element.Process.GraphicalElements)
                        {
                            if (!(graphicalElement is IConnectingObject))
                                this.AddBpmnElement(graphicalElement);
                        }
                    }

                    // This second pass over the participants adds only connecting objects, so that
                    // a connector is never added before the shapes of a later participant.
                    foreach (Participant element in _editedDiagram.Participants)
                    {
                        foreach (GraphicalElementBase graphicalElement in element.Process.GraphicalElements)
                        {
                            if (graphicalElement is IConnectingObject)
                                this.AddBpmnElement(graphicalElement);
                        }
                    }

                    foreach (MessageFlow element in _editedDiagram.MessageFlows)
                    {
                        this.AddBpmnElement(element);
                    }

                    //Update the connectors to match the BPMN Model
                    foreach (ConnectingShape item in this.Lines.Values)
                    {
                        // The model's Points are copied into a new ArrayList and set as the route
                        // before Route runs, so the drawn path follows the stored geometry and not
                        // a freshly computed one.
                        item.SetRoutePoints(new System.Collections.ArrayList(((IConnectingObject)item.BpmnConnectingObject).Points));
                        item.Route();
                    }
                }
            }

            this.ChangeDiagramSize(true);
            this.Resume();
            this.Refresh();
        }

        /// <summary>
        /// Loads the diagram.
        /// </summary>
        /// <param name="editedDiagram">The edited diagram.</param>
        protected internal void LoadDiagram(PrireNor.PM.BusinessEntities.BPMN20.Collaboration editedDiagram)
        {
            // Passing null for the subprocess selects the full collaboration view.
            this.LoadDiagram(editedDiagram, null);
        }

        /// <summary>
        /// Loads the diagram.
        /// </summary>
        /// <param name="editedDiagram">The edited diagram.</param>
        /// <param name="editedSubProcess">The edited sub process.</param>
        protected internal void LoadDiagram(PrireNor.PM.BusinessEntities.BPMN20.Collaboration editedDiagram, SubProcess editedSubProcess)
        {
            // The fields and _diagramContext are set together before drawing. OnDragEnter checks
            // element types through _diagramContext.IsValid, so the context must describe the same
            // diagram and subprocess that are drawn.
            _editedDiagram = editedDiagram;
            _editedSubProcess = editedSubProcess;
            _diagramContext.Diagram = _editedDiagram;
            _diagramContext.SubProcess = _editedSubProcess;
            this.LoadDiagram();
        }

        /// <summary>
        /// Raises the diagram mouse up.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        protected override void OnDiagramMouseUp(MouseEventArgs e)
        {
            // The base handler always runs first. The menu is shown only for the right button,
            // when editing is allowed and a diagram is loaded.
            base.OnDiagramMouseUp(e);

            if (e.Button == MouseButtons.Right && CanEdit && _editedDiagram != null)
                _menuManager.ShowContextMenu(this);
        }

        /// <summary>
        /// A right click on a connector or a shape opens its own context menu, as one on the diagram opens the
        /// diagram's (the element released is the active element by then).
        /// </summary>
        protected override void OnElementMouseUp(Element element, MouseEventArgs e)
        {
            // Connectors are tested before BaseShape. A released element that is neither type
            // opens no menu.
            base.OnElementMouseUp(element, e);
            if (e.Button == MouseButtons.Right && CanEdit && _editedDiagram != null)
            {
                if (element is ConnectingShape)
                    _menuManager.ShowContextMenu(this, (ConnectingShape)element);
                else if (element is BaseShape)
                    _menuManager.ShowContextMenu(this, (BaseShape)element);
            }
        }

        /// <summary>
        /// Handles a drop on the canvas. A dragged palette shape becomes an AddElement command, or
        /// a link to an existing shape when the drag came from the pie menu. A dragged connector is
        /// attached to the shapes or ports found under its first and last points.
        /// </summary>
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            // File drops go entirely to the base handler. Nothing below runs for them, and
            // DraggingFromPieMenu is left as it was.
            if (drgevent.Data.GetDataPresent(DataFormats.FileDrop))
            {
                base.OnDragDrop(drgevent);
                return;
            }

            // Either cast can yield null. If both do, nothing is added, but DraggingFromPieMenu is
            // still cleared at the end when a diagram is loaded and editable.
            BaseShape shape = this.DragElement as BaseShape;
            ConnectingShape connector = this.DragElement as ConnectingShape;

            // The drag feedback is ended before any check, so it also ends when the drop is later
            // refused by an early return.
            this.OnDragLeave(EventArgs.Empty);
            // With no diagram loaded, or in read-only mode, the drop does nothing and
            // DraggingFromPieMenu is not reset.
            if (_editedDiagram != null && !IsReadOnly)
            {
                GraphicalProperties graphicalProperties = new GraphicalProperties();
                //eventArgs corresponding to command to be executed
                GraphicalElementEventArgs eventArgs = new GraphicalElementEventArgs(
                    PrireNor.PM.BusinessLogic.Command.CommandType.AddElement.ToString());

                // The screen coordinates of the drop become client coordinates for hit-testing,
                // and then diagram coordinates for placing the shape.
                Point mousePosition = this.PointToClient(new Point(drgevent.X, drgevent.Y));
                //Point in diagram corresponding to drag location
                PointF positionClone = this.PointToDiagram(mousePosition.X, mousePosition.Y);

                // positionClone keeps the raw cursor point, which is used for the pool lookup and
                // for lane and milestone placement. position is a separate copy, because PointF is
                // a struct, and it is shifted to the shape's top-left corner. A cursor past 6000
                // on either axis cancels the drop.
                PointF position = positionClone;
                //Validating position allowed
                if (position.X > 6000f || position.Y > 6000f)
                    return;

                if (shape != null)
                {
                    // This centers the shape on the cursor. For example, a 100x60 shape dropped at
                    // (500, 300) gets its location at (450, 270). The shape must then fit inside
                    // 6000, so X may be at most 5900 and Y at most 5940 for that size.
                    position.X -= shape.Width / 2;
                    position.Y -= shape.Height / 2;

                    if (position.X > 6000f - shape.Width
                        || position.Y > 6000f - shape.Height)
                        return;

                    // The dragged shape itself receives this location, so the LocateShape,
                    // Rectangle and alignment calls below work from it.
                    shape.Location = position;

                    //Determine element in element dropped coordinates
                    Element elementUnderMouse = this.ElementFromPoint(mousePosition.X, mousePosition.Y);
                    // Hit-testing uses client coordinates, not the diagram coordinates in
                    // position.
                    BaseShape elementShape = elementUnderMouse as BaseShape;
                    bool isEventSubProcess = false;

                    // Only a subprocess under the cursor is tested for being an event subprocess.
                    // Dropping on one falls through to normal element creation.
                    if (elementShape != null && elementShape.BpmnElementType.Type == ElementType.SubProcess)
                        isEventSubProcess = this.IsEventSubProcess(elementShape);

                    //Draw the coonector
                    if (DraggingFromPieMenu && elementShape != null &&
                        !isEventSubProcess &&
                        elementShape.BpmnElementType.Type != ElementType.Artifact
                        && elementShape.BpmnElementType.Type != ElementType.Lane
                        && elementShape.BpmnElementType.Type != ElementType.Participant)
                    {
                        // When a pie-menu drag ends on an existing flow shape, no new element is
                        // created. The first selected BaseShape is linked to the shape under the
                        // cursor, and the handler returns. Drops onto artifacts, lanes, pools or
                        // event subprocesses take the creation path instead.
                        BaseShape selectedShape = null;

                        foreach (Shape shp in base.GetSelectedShapes())
                        {
                            //Postpone the verification if any active connector
                            if (shp is BaseShape)
                            {
                                selectedShape = (BaseShape)shp;//Note: this could be a shape (indicates connector need to be made it) or a connectorShape (this draw action is happinging while connector properties popup its beign reloaded incidence: 3671)
                                break;
                            }
                        }

                        // SequenceFlow is the default. GetConnectingObjectType may pick another
                        // type or clear validConnection to refuse the link, and ExistConnector
                        // keeps the same link from being added twice.
                        ConnectingObjectType connectingObjectType = ConnectingObjectType.SequenceFlow;
                        //Verify if any selected shape indicate connector could be made on dragdrop
                        if (selectedShape != null)
                        {
                            bool validConnection = true;

                            // verify the exceptions of the connection fon a drag & drop
                            if (elementShape != null)
                                connectingObjectType = GetConnectingObjectType(
                                    selectedShape, elementShape, ref validConnection);

                            if (validConnection && !this.ExistConnector(selectedShape, elementShape, connectingObjectType))
                                this.AddConnectorElement(selectedShape, elementShape, connectingObjectType);
                        }

                        // The flag is reset here because the return skips the reset at the end of
                        // the method.
                        DraggingFromPieMenu = false;
                        return;
                    }

                    // The pool is looked up from the raw cursor point, not from the centered
                    // top-left corner.
                    PrireNor.PM.UI.Shapes20.ParticipantShape participantShape = GetPoolFromLocation(positionClone);

                    //Omit the new shape coordinates if dragged shape is a swimlane shape and pool container was not found
                    if (participantShape == null)
                    {
                        //Omit the new shape coordinates if dragged shape is:
                        if (shape is LaneShape)
                        {
                            // Without a pool under the cursor, a lane or milestone is always
                            // refused with a warning, in both subprocess and collaboration views.
                            MessageBoxPrireNor.Show(Messages.DropLaneInPoolWarning, Messages.ApplicationTitle,
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }
                        if (shape is MilestoneShape)
                        {
                            MessageBoxPrireNor.Show(Messages.DropMilestoneInPoolWarning, Messages.ApplicationTitle,
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }

                        //If we are in SubProcess is sufficiant check if pool was found previously
                        if (_editedSubProcess == null)
                        {
                            //Omit the new shape coordinates if process is not a subprocess and will have some participant
                            if (_editedDiagram.IsOnlyOneProcess)
                            {
                                // In collaboration view with IsOnlyOneProcess set, every element
                                // must land in a pool. In subprocess view, or otherwise, the shape
                                // is placed with no container, and NewContainerId is left unset
                                // below.
                                MessageBoxPrireNor.Show(Messages.DropElementInPoolWarning, Messages.ApplicationTitle,
                                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                return;
                            }
                        }
                    }
                    else
                    {
                        // When a pool is found in a single-process diagram, LocateShape places the
                        // shape against the pool. The whole shape rectangle must then lie inside
                        // the pool; partial overlap is refused.
                        if (_editedDiagram.IsOnlyOneProcess &&
                            !(shape is LaneShape || shape is MilestoneShape))
                        {
                            //Verify new element is inside pool
                            this.LocateShape(shape, participantShape);
                            if (!participantShape.Rectangle.Contains(shape.Rectangle))
                            {
                                MessageBoxPrireNor.Show(Messages.DropElementInPoolWarning, Messages.ApplicationTitle,
                                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                return;
                            }
                        }
                    }

                    //Omit the new shape coordinates if new position of invalid container height or with for a lane or a milestone
                    RenderList renderList = new RenderList();
                    // diagBoundaries2 runs from the origin to the far corner of all current
                    // elements. For example, elements spanning (100, 200) to (900, 1400) give a
                    // 900 by 1400 extent.
                    renderList.AddRange(this.Elements);
                    //Get actual elements diagram boundaries
                    RectangleF diagBoundaries = renderList.GetBounds();
                    RectangleF diagBoundaries2 = new RectangleF(new PointF(0, 0), new SizeF(new PointF(
                        diagBoundaries.X + diagBoundaries.Width, diagBoundaries.Y + diagBoundaries.Height)));
                    if (shape is LaneShape)
                    {
                        // participantShape is non-null here, since a lane with no pool returned
                        // earlier. The lane is refused when the occupied height plus the lane's
                        // height would pass 6000.
                        if (diagBoundaries2.Height > 6000f - shape.Height)
                            return;

                        // LocateLane works from the raw cursor point. The location is then made
                        // pool-relative, with X fixed at 50 and Y measured from the pool's top.
                        this.LocateLane((LaneShape)(BaseShape)shape, positionClone);
                        shape.X = 50;
                        shape.Y = shape.Y - participantShape.Y;
                    }

                    else if (shape is MilestoneShape)
                    {
                        // The width limit applies only when the pool's model is a Participant that
                        // already has milestones, so a pool's first milestone is not checked
                        // against the width.
                        if (participantShape.BpmnElement is Participant && ((Participant)participantShape.BpmnElement).Milestones.Count > 0
                            && diagBoundaries2.Width > 6000f - shape.Width)
                            return;

                        // After LocateMilestone, the location becomes pool-relative: X is measured
                        // from the pool's left edge and Y is set to 0.
                        this.LocateMilestone((MilestoneShape)(BaseShape)shape, positionClone);

                        shape.X = shape.X - participantShape.X;
                        shape.Y = 0;
                    }

                    else
                    {
                        //Ensure x and y are at leas zero
                        if (shape.X < 0)
                            shape.X = 0;

                        if (shape.Y < 0)
                            shape.Y = 0;
                    }

                    // sourceShape stays null unless the drag came from the pie menu. It is reused
                    // after the command to link the new shape to its source.
                    BaseShape sourceShape = null;
                    if (DraggingFromPieMenu)
                    {
                        //Found any pie menu initial position (encapsulated into selected shapes)
                        foreach (Shape shp in base.GetSelectedShapes())
                        {
                            if (shp is BaseShape)
                            {
                                sourceShape = (BaseShape)shp;
                                // Only the first selected BaseShape serves as both the alignment
                                // anchor and the link source.
                                this.DoSmartAlign(shape, sourceShape);
                                break;
                            }
                        }
                    }
                    // realizar auto alineación pool al soltarla cerca de otra
                    else if (shape is ParticipantShape)
                        this.DoSmartAlignParticipant(shape);

                    // A new flow element other than a start or end event, dropped on a connector
                    // or one of its ports, can be inserted into that connector.
                    if (shape.BpmnElement is FlowElement)
                    {
                        //Do smart align ( one shape in x or y and set the docking)
                        if (!(shape.BpmnElement is StartEvent) && !(shape.BpmnElement is EndEvent))
                        {
                            //There is currently an element selected. U have to verify the selected item is a connector
                            //A connector will be selected if we in a subprocess (because pie menu draw its children)
                            ConnectingShape connectingShape = null;
                            if (elementUnderMouse is ConnectingShape)
                                connectingShape = (ConnectingShape)elementUnderMouse;
                            else if (elementUnderMouse is Port)
                                connectingShape = ((Port)elementUnderMouse).Parent as ConnectingShape;

                            // Only a connector with both ends docked can be split, since both
                            // docked shapes are needed for alignment.
                            if (connectingShape != null && connectingShape.Start.Docked && connectingShape.End.Docked)
                            {
                                bool canDock = false;

                                //Verify the final with an height shape is enough for the shape dropped
                                RectangleF diagramBounds = connectingShape.Rectangle;
                                RectangleF shapeBounds = shape.Rectangle;

                                // The shape must fit inside the connector's bounding rectangle
                                // with 10 units to spare on each side, along at least one axis.
                                // For example, a connector spanning X 100..400 and a shape at X
                                // 200..280 pass, because 80 + 20 < 300, 200 > 110 and 280 < 390.
                                if (shapeBounds.Width + 20 < diagramBounds.Width && shapeBounds.X > diagramBounds.X + 10 &&
                                    shapeBounds.Right < diagramBounds.Right - 10)
                                    canDock = true;
                                if (shapeBounds.Height + 20 < diagramBounds.Height && shapeBounds.Y > diagramBounds.Y + 10 &&
                                    shapeBounds.Bottom < diagramBounds.Bottom - 10)
                                    canDock = true;

                                if (canDock)
                                {
                                    // The shape is aligned to both docked ends. SplitConnectorId
                                    // hands the connector to the command handler, which does the
                                    // splitting; this method does not.
                                    this.DoSmartAlign(shape, connectingShape.Start.DockedElement as BaseShape);
                                    this.DoSmartAlign(shape, connectingShape.End.DockedElement as BaseShape);
                                    eventArgs.SplitConnectorId = connectingShape.BpmnConnectingObject.Id;
                                }
                            }

                        }
                    }
                    else if (shape.BpmnElement is ImageArtifact)
                    {
                        // An image artifact needs a chosen file. Cancelling the dialog cancels the
                        // whole drop.
                        using (OpenFileDialog dialog = new OpenFileDialog())
                        {
                            dialog.Filter = CaptionStrings.AttachmentsCustomProperty;
                            if (dialog.ShowDialog() == DialogResult.OK)
                            {
                                using (FileStream stream = new FileStream(
                                    dialog.FileName, FileMode.Open, FileAccess.Read))
                                {
                                    using (Bitmap bitmap = (Bitmap)Image.FromStream(stream))
                                    {
                                        // An image is refused only when both its width and its
                                        // height are below ImageArtifact.MinimumSize. A too-small
                                        // image shows an error dialog and cancels the drop.
                                        if (bitmap.Size.Width < ImageArtifact.MinimumSize.Width
                                            && bitmap.Size.Height < ImageArtifact.MinimumSize.Height)
                                        {
                                            using (var message = new FrmMessageBox(this,
                                                String.Format(PrireNor.PM.Resources.UI.Controls.Messages.CustomArtifactType_InvalidImageSize,
                                                    ImageArtifact.MinimumSize.Height),
                                                CaptionStrings.CustomArtifactTypeInvalidImageSize,
                                                MessageBoxButtons.OK, MessageBoxIcon.Error,
                                                MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly))
                                            {
                                                message.ShowDialog();
                                            }
                                            bitmap.Dispose();
                                            return;
                                        }
                                    }
                                }
                                // Only the file path reaches the command. The stream and bitmap
                                // used for the size check are closed by this point.
                                eventArgs.ImageArtifactPath = dialog.FileName;
                            }
                            else
                                return;
                        }
                    }
                    else if (shape.BpmnElement is CustomArtifact)
                    {
                        // The custom artifact type is looked up by the descriptor's
                        // CustomArtifactTypeId, whose Value throws if the id is not set.
                        eventArgs.CustomArtifactType =
                            ModelerRuntime.CustomArtifactTypes.CustomArtifactTypes[shape.BpmnElementType.CustomArtifactTypeId.Value];
                    }

                    //Load graphical properties
                    graphicalProperties = shape.GraphicalProperties;
                    // The font comes from the runtime element configuration. Swimlane shapes use
                    // MilestoneFontSize, and all other shapes use the element font's size.
                    graphicalProperties.Formatting.FontName =
                        ModelerRuntime.ElementConfiguration.ElementFont.Name;
                    graphicalProperties.Formatting.SizeFont =
                        shape is SwimlaneShape
                            ? ModelerRuntime.ElementConfiguration.MilestoneFontSize
                            : ModelerRuntime.ElementConfiguration.ElementFont.Size;
                    graphicalProperties.BorderVisible = true;

                    //Load EventArgs
                    eventArgs.DiagramId = _editedDiagram.Id;
                    eventArgs.ElementType = shape.BpmnElementType;
                    eventArgs.GraphicalProperties = graphicalProperties;
                    // SubProcessId and NewContainerId are set only when a subprocess is being
                    // edited or a pool was found. Otherwise they stay at their defaults in
                    // eventArgs.
                    if (_editedSubProcess != null)
                        eventArgs.SubProcessId = _editedSubProcess.Id;
                    if (participantShape != null)
                        eventArgs.NewContainerId = participantShape.BpmnElement.Id;

                    //Raise the event
                    this.Suspend();
                    // The element is created by the command handler raised here. If
                    // eventArgs.GraphicalElement is still null afterwards, none of the linking or
                    // text editing below runs.
                    this.OnExecutingCommand(eventArgs);
                    this.Resume();
                    this.Refresh();
                    // A left-button mouse-up is raised with Control.MousePosition, which is in
                    // screen coordinates, after the command has run and the canvas has been
                    // refreshed.
                    this.OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, Control.MousePosition.X, Control.MousePosition.Y, 0));

                    //Do create connections with elements in corners if apply (only applicable for regular connectors)
                    if (eventArgs.GraphicalElement != null)
                    {
                        // The created shape is found by its model id through this control's
                        // indexer. If it is not a BaseShape, nothing more happens.
                        BaseShape newShape = this[eventArgs.GraphicalElement.Id] as BaseShape;
                        if (newShape != null)
                        {
                            if (sourceShape != null)
                            {
                                // A new flow element is linked to the pie-menu source with a type
                                // worked out as for a drop on a shape. Association and
                                // message-flow elements get an Association link instead.
                                if (eventArgs.GraphicalElement is FlowElement)
                                {
                                    bool validConnection = true;
                                    ConnectingObjectType connType = this.GetConnectingObjectType(sourceShape, newShape, ref validConnection);
                                    if (validConnection && !this.ExistConnector(sourceShape, newShape, connType))
                                        this.AddConnectorElement(sourceShape, newShape, connType);
                                }

                                else if (eventArgs.GraphicalElement.ElementType == ElementType.Association ||
                                    eventArgs.GraphicalElement.ElementType == ElementType.MessageFlow)
                                {
                                    if (!this.ExistConnector(newShape, sourceShape, ConnectingObjectType.Association))
                                        this.AddConnectorElement(sourceShape, newShape, ConnectingObjectType.Association);
                                }
                            }

                            //Stop Edit
                            this.StopEdit();

                            //Edit the element text
                            if (newShape.Text != null && !(newShape.Text.Length < 0 &&
                                newShape.BpmnElementType.Type != ElementType.MessageFlow &&
                                newShape.BpmnElementType.Type != ElementType.Association
                                && newShape.BpmnElementType.Type != ElementType.Group
                                && newShape.BpmnElementType.Type != ElementType.MessageVisibleKind
                                && newShape.BpmnElementType.Type != ElementType.TextAnnotation
                                && newShape.BpmnElementType.Type != ElementType.CustomArtifact))
                            {
                                // In-place text editing opens on the new shape through the
                                // double-click handler whenever its Text is not null, after any
                                // edit in progress has been stopped.
                                this.OnElementDoubleClick(newShape);
                            }
                        }
                    }
                }
                else if (connector != null)
                {
                    // A dropped connector in a single-process diagram must have its drop point
                    // over a pool. Here position is the unshifted cursor point, since no shape
                    // offset applies.
                    if (_editedDiagram.IsOnlyOneProcess)
                    {
                        //Verify pool is under connector middle point
                        PrireNor.PM.UI.Shapes20.ParticipantShape part = GetPoolFromLocation(position);
                        if (part == null)
                        {
                            MessageBoxPrireNor.Show(Messages.DropElementInPoolWarning, Messages.ApplicationTitle,
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }
                    }

                    // Find the element under the mouse and the port associated with it.
                    Port startPort = null;
                    Port endPort = null;

                    // The connector's first and last points are used both for the
                    // diagram-coordinate endpoints and for hit-testing the elements beneath them.
                    PointF startPoint = PointToDiagram(
                        Convert.ToInt32(connector.FirstPoint.X), Convert.ToInt32(connector.FirstPoint.Y));
                    PointF endPoint = PointToDiagram(
                        Convert.ToInt32(connector.LastPoint.X), Convert.ToInt32(connector.LastPoint.Y));
                    Element sourceNode = ElementFromPoint(
                        Convert.ToInt32(connector.FirstPoint.X), Convert.ToInt32(connector.FirstPoint.Y));
                    Element targetNode = ElementFromPoint(
                        Convert.ToInt32(connector.LastPoint.X), Convert.ToInt32(connector.LastPoint.Y));

                    // A port hit is resolved to its parent shape, and the port is remembered. Any
                    // other non-BaseShape hit becomes null, leaving that end unattached.
                    if (sourceNode != null)
                    {
                        if (sourceNode is Port)
                        {
                            startPort = (Port)sourceNode;
                            sourceNode = startPort.Parent as BaseShape;
                        }
                        else
                            sourceNode = sourceNode as BaseShape;
                    }
                    if (targetNode != null)
                    {
                        if (targetNode is Port)
                        {
                            endPort = (Port)targetNode;
                            targetNode = endPort.Parent as BaseShape;
                        }
                        else
                            targetNode = targetNode as BaseShape;
                    }

                    // Either shape and either port may be null here, when that end lies on empty
                    // canvas or on an element that is not a shape.
                    AddConnectorElement(connector.BpmnConnectingObjectType, (BaseShape)sourceNode, (BaseShape)targetNode, startPort, endPort, startPoint, endPoint);
                }

                // This is reached after both the shape branch and the connector branch, unless one
                // of them returned early.
                DraggingFromPieMenu = false;
            }
        }

        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            // The base handler runs first, and the checks below can cancel the drag it started
            // through OnDragLeave.
            base.OnDragEnter(drgevent);

            // With no diagram loaded, or in read-only mode, every drag is cancelled at once.
            if (_editedDiagram == null || IsReadOnly)
            {
                this.OnDragLeave(EventArgs.Empty);
                return;
            }

            BaseShape shape = this.DragElement as BaseShape;
            ConnectingShape connector = this.DragElement as ConnectingShape;

            if (shape != null)
            {
                ElementDescriptor elemntType = shape.BpmnElementType;
                // The diagram context decides which element types may be added here. A
                // single-process diagram also refuses new pools.
                if (!_diagramContext.IsValid(elemntType)
                    || (_editedDiagram.IsOnlyOneProcess && shape is ParticipantShape))
                {
                    this.OnDragLeave(EventArgs.Empty);
                    return;
                }
            }
            else if (connector != null)
            {
                // A connector is checked through a descriptor built from its model's element type.
                // A single-process diagram also refuses message flows.
                ElementDescriptor elemntType = new ElementDescriptor(
                    connector.BpmnConnectingObject.ElementType);
                if (!_diagramContext.IsValid(elemntType)
                    || (_editedDiagram.IsOnlyOneProcess &&
                        connector.BpmnConnectingObjectType == ConnectingObjectType.MessageFlow))
                {
                    this.OnDragLeave(EventArgs.Empty);
                }
            }
        }
    }
}
