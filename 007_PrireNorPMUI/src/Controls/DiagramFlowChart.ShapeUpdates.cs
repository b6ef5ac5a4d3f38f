/*
 * Keeps DiagramFlowChart's shapes in step with the BPMN model. SetUpConnector docks each end of a
 * connector shape to the port or shape of its model source and target, or places it at the stored
 * route points, and DoConnectorChanged calls it only when the docking state or the points differ.
 * DoElementAdded turns a model element into a pool, lane, milestone, connector or plain shape,
 * selects it, and updates the pie menu, spelling marks and diagram size. The other methods handle
 * actions on shapes (opening a file or URL, or showing a tooltip), snapping dragged lanes and
 * milestones inside their pool, applying text formatting, and showing or hiding shadows. Model
 * changes always go through commands rather than being made here.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.UI.Shapes20;
using Crainiate.ERM4;
using BPMN20 = PrireNor.PM.BusinessEntities.BPMN20;
using Bpmn2 = PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.UI.Controls
{
    /// <summary>
    /// Diagram component.
    /// </summary>
    public partial class DiagramFlowChart : ModelFlowChart, IView, IMenuListener
    {
        #region Methods

        /// <summary>
        /// Sets the up connector.
        /// </summary>
        /// <param name="connectingObject">The connecting BaseElement.</param>
        /// <param name="connectingShape">The connecting shape.</param>
        private void SetUpConnector(BPMN20.IConnectingObject connectingObject, ConnectingShape connectingShape)
        {
            // Each end is resolved in the same order: a port on the connected element, then the
            // element itself, then the first or last stored route point.
            if (connectingObject.Source != null)
            {
                // A connector can start on another connector, which has only ports; shape docking
                // is not possible for it.
                if (connectingObject.Source is BPMN20.IConnectingObject)
                {
                    ConnectingShape localConnector = GetConnector(((BPMN20.BaseElement)connectingObject.Source).Id);
                    if (localConnector != null)
                    {
                        // Only a named port that the other connector actually has is used;
                        // otherwise that end is left as it was.
                        if (connectingObject.SourcePort != null && localConnector.Ports.Contains(connectingObject.SourcePort))
                        {
                            connectingShape.Start.Port = localConnector.Ports[connectingObject.SourcePort];
                        }
                    }
                    else if (connectingObject.Points.Count > 1)
                    {
                        connectingShape.Start.Location = (connectingObject.Points[0]);
                    }
                }
                else
                {
                    BaseShape localShape = null;

                    // A boundary event's connector is drawn from the activity the event is
                    // attached to, not from the model Source; with no event or no attached
                    // activity the start falls back to the stored points.
                    if (connectingShape is ConnectingEventShape)
                    {
                        var connectingEventShape = (ConnectingEventShape)connectingShape;

                        if (connectingEventShape.BpmnEvent != null && connectingEventShape.BpmnEvent.AttachedToRefActivity != null)
                        {
                            localShape = this[connectingEventShape.BpmnEvent.AttachedToRefActivity.Id];
                        }
                    }
                    else
                    {
                        localShape = this[((BPMN20.BaseElement)connectingObject.Source).Id];
                    }

                    if (localShape != null)
                    {
                        // A known port is preferred, so the line leaves from the exact spot saved
                        // in the model; otherwise it docks to the shape, which picks its own exit
                        // point.
                        if (connectingObject.SourcePort != null && localShape.Ports.Contains(connectingObject.SourcePort))
                        {
                            connectingShape.Start.Port = localShape.Ports[connectingObject.SourcePort];
                        }
                        else
                        {
                            connectingShape.Start.Shape = localShape;
                        }
                    }
                    else if (connectingObject.Points.Count > 1)
                    {
                        connectingShape.Start.Location = (connectingObject.Points[0]);
                    }
                }
            }
            else if (connectingObject.Points.Count > 1)
            {
                connectingShape.Start.Location = (connectingObject.Points[0]);
            }

            if (connectingObject.Target != null)
            {
                if (connectingObject.Target is BPMN20.IConnectingObject)
                {
                    ConnectingShape localConnector = GetConnector(((BPMN20.BaseElement)connectingObject.Target).Id);
                    if (localConnector != null)
                    {
                        if (connectingObject.TargetPort != null && localConnector.Ports.Contains(connectingObject.TargetPort))
                        {
                            connectingShape.End.Port = localConnector.Ports[connectingObject.TargetPort];
                        }
                    }
                    else if (connectingObject.Points.Count > 1)
                    {
                        // The end uses the last stored point; for points (10,10),(50,10),(50,80)
                        // with no target shape the end goes to (50,80).
                        connectingShape.End.Location = (connectingObject.Points[connectingObject.Points.Count - 1]);
                    }
                }
                else
                {
                    BaseShape targetShape = this[((BPMN20.BaseElement)connectingObject.Target).Id];
                    if (targetShape != null)
                    {
                        if (connectingObject.TargetPort != null && targetShape.Ports.Contains(connectingObject.TargetPort))
                        {
                            connectingShape.End.Port = targetShape.Ports[connectingObject.TargetPort];
                        }
                        else
                        {
                            connectingShape.End.Shape = targetShape;
                        }
                    }
                    else if (connectingObject.Points.Count > 1)
                    {
                        connectingShape.End.Location = (connectingObject.Points[connectingObject.Points.Count - 1]);
                    }
                }
            }
            else if (connectingObject.Points.Count > 1)
            {
                connectingShape.End.Location = (connectingObject.Points[connectingObject.Points.Count - 1]);
            }

            // The full stored route is applied after both ends are set, so the bends between them
            // are kept; SetRoutePoints takes an ArrayList, which is why the list is copied.
            if (connectingObject.Points.Count > 1)
            {
                var arrayPoints = new System.Collections.ArrayList(connectingObject.Points);
                connectingShape.SetRoutePoints(arrayPoints);
            }
        }

        /// <summary>
        /// Show a external file activity.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="action">The Action to run.</param>
        private void ShowActionValue(Element element, BusinessEntities.Actions.PresentationAction action)
        {
            // Any tooltip from an earlier action is closed first, so at most one is on screen.
            this.HideTooltip();

            this.Cursor = Cursors.Arrow;

            var shape = element as BaseShape;

            // Actions need the element of a BaseShape; connectors and other elements are ignored.
            if (shape == null)
            {
                return;
            }

            //Consulta el valor para el atributo extendido
            BusinessEntities.Documentation.ExtendedAttributeValue attributeValue = null;
            if (action.ExtendedAttributeId != null)
            {
                // Looks up the stored values of this element's extended attributes by element id;
                // an element with none gives null, and the action then falls back as if the
                // attribute were empty.
                BusinessEntities.Documentation.ElementAttributeValues elementValues = this._model.ExtendedAttributes.GetElementValues(((BPMN20.BaseElement)shape.BpmnElement).Id);

                if (elementValues != null)
                {
                    attributeValue = elementValues.Values[action.ExtendedAttributeId.Value];
                }
            }

            //Procesa la acción...
            if (action.Type != BusinessEntities.ActionType.Text)
            {
                //Revisa si la acción es de tipo archivo o url...
                if (action.ExtendedAttributeId != null)
                {
                    // With an attribute id, an empty or missing value opens nothing, even when the
                    // action has its own Content.
                    if (attributeValue != null && !string.IsNullOrEmpty(attributeValue.Content))
                    {
                        var extendedAttributeDefinition = this._model.ExtendedAttributes.Definitions[action.ExtendedAttributeId.Value];

                        if (extendedAttributeDefinition != null && extendedAttributeDefinition.AttributeType == ExtendedAttributeType.File)
                        {
                            //Si encuentra la ruta completa, ejecuta el archivo...
                            var pathDirectory = string.Empty;
                            var path = string.Empty;

                            // A File attribute holds a path relative to the model file: model
                            // C:\m\p.bpm with content docs\a.pdf gives C:\m\docs\a.pdf. An unsaved
                            // model has no folder, so only the raw content is tried.
                            if (!string.IsNullOrEmpty(this._model.Path))
                            {
                                pathDirectory = System.IO.Path.GetDirectoryName(this._model.Path);
                            }

                            if (!string.IsNullOrEmpty(pathDirectory))
                            {
                                path = System.IO.Path.Combine(pathDirectory, attributeValue.Content);
                            }

                            // The combined path is opened only if that file exists; otherwise the
                            // content is opened as written, so absolute paths and URLs still work.
                            if (!string.IsNullOrEmpty(path) && File.Exists(path))
                            {
                                BusinessLogic.Util.OS.OpenUrl(path);

                                //Termina la ejecución...
                                return;
                            }

                            BusinessLogic.Util.OS.OpenUrl(attributeValue.Content);
                        }
                        else
                        {
                            BusinessLogic.Util.OS.OpenUrl(attributeValue.Content);
                        }
                    }
                }
                else
                {
                    BusinessLogic.Util.OS.OpenUrl(action.Content);
                }
            }
            else
            {
                // Starts near the lower right of the parent form; element is the non-null shape
                // here, so the point is always replaced below.
                var positionPoint = new Point(this.ParentForm.Width - 100, this.ParentForm.Height - 100);

                if (element != null)
                {
                    var renctangle = element.Rectangle;

                    int positionX = Convert.ToInt32(renctangle.X);
                    int positionY = Convert.ToInt32(renctangle.Y);

                    positionPoint = PointToScreen(new Point(positionX, positionY));

                    //Se verifica si tiene scroll vertical
                    if (this.VerticalScroll.Value > 0)
                    {
                        positionPoint.Y = positionPoint.Y - this.VerticalScroll.Value;
                    }

                    //Se verifica si tiene scroll horizontal
                    if (this.HorizontalScroll.Value > 0)
                    {
                        positionPoint.X = positionPoint.X - this.HorizontalScroll.Value;
                    }

                    //Se ajustan las coordenadas en caso de que se cambie el zoom...
                    if (this.Zoom > 100)
                    {
                        positionX = Convert.ToInt32(renctangle.X + (renctangle.X + renctangle.Width / 2) * (this.Zoom - 100) / 100);
                        positionY = Convert.ToInt32(renctangle.Y + (renctangle.Y + renctangle.Height) * (this.Zoom - 100) / 100);
                    }

                    // At exactly 100 neither branch runs and the rectangle's own X and Y are used.
                    if (this.Zoom < 100)
                    {
                        positionX = Convert.ToInt32(renctangle.X - (renctangle.X + renctangle.Width / 2) * (100 - this.Zoom) / 100);
                        positionY = Convert.ToInt32(renctangle.Y - (renctangle.Y + renctangle.Height) * (100 - this.Zoom) / 100);
                    }

                    positionPoint = PointToScreen(new Point(positionX, positionY));

                    // The tooltip area is built from the screen point and the unzoomed size of the
                    // element.
                    var rect = new Rectangle(positionPoint.X, positionPoint.Y, Convert.ToInt32(renctangle.Width), Convert.ToInt32(renctangle.Height));

                    if (attributeValue != null)
                    {
                        this.ShowToolTip(attributeValue.Content, rect);
                    }
                    else
                    {
                        // A Variable action shows the element's documentation; the action's
                        // DisplayName is overwritten with it, so the new text stays on the action
                        // object after this call.
                        if (action.TypeValue == BusinessEntities.Actions.ActionTypeValue.Variable)
                        {
                            action.DisplayName = ((BPMN20.BaseElement)shape.BpmnElement).Documentation;
                        }

                        this.ShowToolTip(action.DisplayName, rect);
                    }
                }

                // The cursor is reset to Default only on the tooltip path.
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Shows the spelling mistakes icon.
        /// </summary>
        /// <param name="baseShape">The base shape.</param>
        private void ShowSpellingMistakesIcon(BaseShape baseShape)
        {
            // The icon shows only while spell marking is on and the speller has listed this
            // element; in every other case the Top icon slot is cleared.
            if (this._showSpellingMistakes && Speller.SpellingElements.ContainsElement(baseShape.BpmnElement))
            {
                baseShape.Icons.Add(new ShapeIcon(baseShape, ShapeIconOrientation.Top, Resources.UI.Images.SpellCheckError24, "SpellChecker"));
            }
            else
            {
                // Removing by orientation clears whatever icon sits at Top, not only a spelling
                // icon.
                baseShape.Icons.Remove(ShapeIconOrientation.Top);
            }
        }

        /// <summary>
        /// Unregisters the events.
        /// </summary>
        /// <param name="shape">The shape.</param>
        private void UnRegisterEvents(BaseEditableShape shape)
        {
            // Must pair with the handlers attached when the shape was set up, so that a removed
            // shape no longer raises text changes into this control.
            shape.TextChanged -= this.OnElementTextChanged;

            var laneShape = shape as ParticipantShape;

            // Pools also raise text changes for their lanes and milestones, and those handlers
            // must be detached too.
            if (laneShape != null)
            {
                laneShape.LaneTextChanged -= this.OnLaneTextChanged;
                laneShape.MilestoneTextChanged -= this.OnMilestoneTextChanged;
            }
        }

        /// <summary>
        /// Updates the element's location.
        /// </summary>
        /// <param name="movingShape">The location to update.</param>
        /// <param name="diagramPoint">The point to set the element on diagram.</param>
        private bool UpdateMovingElementLocation(BaseEditableShape movingShape, PointF diagramPoint)
        {
            // Returns true for lanes and milestones whether or not they were moved, so the caller
            // treats them as handled here; other shapes return false and move normally.
            var laneShape = movingShape as LaneShape;

            if (laneShape != null)
            {
                ParticipantShape parent = laneShape.PoolContainer;

                if (parent != null)
                {
                    PointF realPoint = diagramPoint;

                    //change X coordinate
                    realPoint.X = parent.X + 50f;

                    //check if new point is inside parent's limits
                    if (realPoint.Y < parent.Y)
                    {
                        realPoint.Y = parent.Y;
                    }

                    //check if new point is inside parent's limits
                    if (realPoint.Y > parent.Y + parent.Height)
                    {
                        realPoint.Y = parent.Y + parent.Height - 2;
                    }

                    //gets the lane where the location is
                    var laneContainer = parent.GetLaneFromPoint(new PointF(realPoint.X - parent.X, realPoint.Y - parent.Y));

                    //set new bounds
                    laneShape.X = realPoint.X;

                    if (laneContainer != null)
                    {
                        // When the lane found lies below the moving lane's Y, the bottom edges are
                        // aligned; otherwise the moving lane takes the found lane's top.
                        if (laneContainer.Y > laneShape.Y)
                        {
                            laneShape.Y = parent.Y + laneContainer.Y + laneContainer.Height - laneShape.Height;
                        }
                        else
                        {
                            laneShape.Y = parent.Y + laneContainer.Y;
                        }
                    }
                }

                return true;
            }

            var milestoneShape = movingShape as MilestoneShape;

            if (milestoneShape != null)
            {
                MilestoneShape milestoneContainer;
                ParticipantShape parent = milestoneShape.PoolContainer;

                if (parent != null)
                {
                    PointF realPoint = diagramPoint;

                    //change Y coordinate
                    realPoint.Y = parent.Y;

                    //check if new point is inside parent's limits
                    if (realPoint.X < parent.X + 50f)
                    {
                        realPoint.X = parent.X + 50f;
                    }

                    //check if new point is inside parent's limits
                    if (realPoint.X > parent.X + parent.Width)
                    {
                        realPoint.X = parent.X + parent.Width - 2;
                    }

                    //gets the milestone where the location is
                    milestoneContainer = parent.GetMilestoneFromPoint(new PointF(realPoint.X - parent.X, realPoint.Y - parent.Y));

                    //set new bounds
                    milestoneShape.Y = realPoint.Y;

                    if (milestoneContainer != null)
                    {
                        // When the milestone found lies to the right of the moving milestone's X,
                        // the right edges are aligned; otherwise the left edges.
                        if (milestoneContainer.X > milestoneShape.X)
                        {
                            milestoneShape.X = parent.X + milestoneContainer.X + milestoneContainer.Width - milestoneShape.Width;
                        }
                        else
                        {
                            milestoneShape.X = parent.X + milestoneContainer.X;
                        }
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Updates the properties text.
        /// </summary>
        /// <param name="text">The text label.</param>
        /// <param name="format">The format to update.</param>
        private void UpdatePropertiesTextLabel(TextLabel text, BusinessEntities.Common.Formatting format)
        {
            if (text != null)
            {
                if (format != null)
                {
                    // Any failure, for example FontFamily throwing ArgumentException for a font
                    // name not installed, leaves the label as it was at that point; errors are
                    // ignored.
                    try
                    {
                        //Update alignment, color and size for text...
                        text.Alignment = format.Alignment;

                        text.Color = format.ColorFont;
                        text.FontSize = format.SizeFont;

                        //Update family and each fontstyle...
                        FontStyle fontStyle = FontStyle.Bold;

                        using (var family = new FontFamily(format.FontName))
                        {
                            bool italic = format.Italic;
                            bool bold = format.Bold;
                            bool strikeout = format.Strikeout;
                            bool underline = format.Underline;

                            //According to MSDN if FontStyle is not specified, set to Regular...
                            if (!family.IsStyleAvailable(FontStyle.Regular))
                            {
                                //Check if every style is supported...
                                bold = family.IsStyleAvailable(FontStyle.Bold);
                                italic = family.IsStyleAvailable(FontStyle.Italic);
                                strikeout = family.IsStyleAvailable(FontStyle.Strikeout);
                                underline = family.IsStyleAvailable(FontStyle.Underline);
                            }

                            if (!bold)
                            {
                                fontStyle &= ~FontStyle.Bold;
                            }

                            if (italic)
                            {
                                fontStyle |= FontStyle.Italic;
                            }
                            else
                            {
                                fontStyle &= ~FontStyle.Italic;
                            }

                            if (strikeout)
                            {
                                fontStyle |= FontStyle.Strikeout;
                            }
                            else
                            {
                                fontStyle &= ~FontStyle.Strikeout;
                            }

                            if (underline)
                            {
                                fontStyle |= FontStyle.Underline;
                            }
                            else
                            {
                                fontStyle &= ~FontStyle.Underline;
                            }
                        }

                        using (var labelFamily = new FontFamily(text.FontName))
                        {
                            if (labelFamily.IsStyleAvailable(fontStyle))
                            {
                                text.FontStyle = fontStyle;
                            }

                            text.FontName = format.FontName;
                            text.FontStyle = fontStyle;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Displays a dialog to edit the rtf.
        /// </summary>
        /// <param name="formattedTextArtifactShape">Rich text.</param>
        private void EditFormattedTextArtifact(FormattedTextArtifactShape formattedTextArtifactShape)
        {
            // Both the editor and the dialog are disposed when the method returns, whichever
            // button closed it.
            using (var formattedEditor = new FormattedTextArtifactEditor())
            {
                using (var controlDialog = new ControlDialog())
                {
                    controlDialog.FormBorderStyle = FormBorderStyle.Sizable;
                    // The minimum width gives 20 units around the editor's own minimum width; the
                    // height has a fixed minimum of 347.
                    controlDialog.MinimumSize = new Size(formattedEditor.MinimumSize.Width + 20, 347);
                    controlDialog.Text = Resources.UI.Controls.CaptionStrings.FormattedTextArtifact_FormattedTextEditor;
                    // With no accept button, Enter inside the rich text editor is not taken by a
                    // dialog button.
                    controlDialog.AcceptButton = null;
                    controlDialog.Control = formattedEditor;
                    formattedEditor.Rtf = formattedTextArtifactShape.Text;
                    if (controlDialog.ShowDialog() == DialogResult.OK)
                    {
                        // A clone is edited, so a cancelled dialog leaves the model unchanged and
                        // the real change goes through the ChangeElementProperties command.
                        var formattedTextBpmnElement = (BPMN20.FormattedTextArtifact)((BPMN20.BaseElement)formattedTextArtifactShape.BpmnElement).Clone();
                        formattedTextBpmnElement.Text = formattedEditor.Rtf;

                        BusinessEntities.EventArgs.GraphicalElementEventArgs args = CreateGraphicalElementEventArgs(BusinessLogic.Command.CommandType.ChangeElementProperties);
                        args.GraphicalElement = formattedTextBpmnElement;

                        OnExecutingCommand(args);
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the sub process elements.
        /// </summary>
        /// <param name="subProcessElements">The sub process elements.</param>
        private void RefreshSubProcessElements(List<BPMN20.ISubProcessElement> subProcessElements)
        {
            foreach (BPMN20.ISubProcessElement subProcessElement in subProcessElements)
            {
                // Only sub-processes drawn here and expanded show an image; collapsed ones and
                // elements without a SubProcessShape are skipped.
                if (!(this[subProcessElement.Id] is SubProcessShape) || !((SubProcessShape)this[subProcessElement.Id]).Expanded)
                {
                    continue;
                }

                var subProcessShape = (SubProcessShape)this[subProcessElement.Id];

                // An image is fetched only when none is cached, except in the Designer application
                // type, where it is always fetched again so edits inside the sub-process show.
                if (subProcessShape.SubProcessImage == null || ModelerRuntime.ApplicationType == BusinessEntities.ApplicationType.Designer)
                {
                    //Get Process image for the subprocess...
                    subProcessShape.SubProcessImage = this._projectManager.GetProcessImage(
                        this._editedDiagram.Id,
                        (BPMN20.Activity)subProcessElement);
                }
            }
        }

        /// <summary>
        /// Gets the help namespace for the element.
        /// </summary>
        /// <param name="sPath">
        /// The s path.
        /// </param>
        /// <returns>
        /// The help namespace.
        /// </returns>
        private string GetHelpNamespace(string sPath)
        {
            var shape = this.ActiveElement as BaseShape;
            if (shape != null)
            {
                // Appends the selected shape's element type, for example sPath "Help" with a
                // sub-process selected gives "Help.SubProcess".
                sPath = sPath + "." + shape.BpmnElementType.Type.ToString();
            }
            else
            {
                var shapeConnector = this.ActiveElement as ConnectingShape;
                if (shapeConnector != null)
                {
                    // For a connector the connecting object type is appended, such as
                    // "Help.SequenceFlow"; with nothing selected sPath comes back unchanged.
                    sPath = sPath + "." + shapeConnector.BpmnConnectingObjectType.ToString();
                }
            }

            return sPath;
        }

        /// <summary>
        /// Updates the shadows for connectors according with the user's selection.
        /// </summary>
        private void UpdateConnectorsShadows()
        {
            foreach (Connector conn in this.Lines.Values)
            {
                var shConn = conn as ConnectingShape;

                // Only sequence flows follow the shadow preference; other connector types keep
                // their current setting.
                if (shConn != null && shConn.BpmnConnectingObjectType == Bpmn2.ConnectingObjectType.SequenceFlow)
                {
                    shConn.DrawShadow = ModelerRuntime.Preferences.AppPrefs.ShowShadowForElements;
                }
            }
        }

        /// <summary>
        /// Updates the shadows for shapes according with the user's selection.
        /// </summary>
        private void UpdateShapesShadows()
        {
            foreach (BaseEditableShape sh in this.Shapes.Values)
            {
                var shBase = sh as BaseShape;

                if (shBase != null)
                {
                    // Pools, lanes and milestones are containers and are left out, so only flow
                    // elements follow the shadow preference.
                    if (shBase.BpmnElementType.Type != Bpmn2.ElementType.Participant &&
                        shBase.BpmnElementType.Type != Bpmn2.ElementType.Lane &&
                        shBase.BpmnElementType.Type != Bpmn2.ElementType.Milestone &&
                        shBase.BpmnElementType.Type != Bpmn2.ElementType.Lane)
                    {
                        shBase.DrawShadow = ModelerRuntime.Preferences.AppPrefs.ShowShadowForElements;
                    }
                }
            }
        }

        /// <summary>
        /// Does the connector changed.
        /// </summary>
        /// <param name="args">The arguments.</param>
        private void DoConnectorChanged(BusinessEntities.EventArgs.ConnectingObjectEventArgs args)
        {
            // A connector not drawn on this diagram is ignored.
            ConnectingShape cs = this.GetConnector(args.ConnectingObject.Id);

            if (cs == null)
            {
                return;
            }

            var connector = (BPMN20.IConnectingObject)cs.BpmnConnectingObject;

            //Checks if the route has changed...
            var connectingShapeEvent = cs as ConnectingEventShape;

            bool updateRoute = true;
            // A boundary event's connector counts as having a source when the event is attached to
            // an activity, which matches how SetUpConnector docks it.
            BPMN20.GraphicalElementBase sourceActivity = connectingShapeEvent != null ? connectingShapeEvent.BpmnEvent.AttachedToRefActivity : connector.Source;

            // A re-route is needed when the docking state disagrees with the model: docked but no
            // source in the model, or free but the model has one.
            if (cs.Start.Docked)
            {
                updateRoute = sourceActivity == null;
            }
            else
            {
                updateRoute = sourceActivity != null;
            }

            if (!updateRoute)
            {
                // The end is checked the same way only if the start matched.
                BPMN20.GraphicalElementBase targetActivity = connector.Target;

                if (cs.End.Docked)
                {
                    updateRoute = targetActivity == null;
                }
                else
                {
                    updateRoute = targetActivity != null;
                }

                if (!updateRoute)
                {
                    List<PointF> pointsList = cs.PointsList;

                    // With both ends matching, the shown route is compared with the stored points;
                    // a different count or any different point forces a re-route.
                    if (connector.Points.Count != pointsList.Count)
                    {
                        updateRoute = true;
                    }
                    else
                    {
                        for (int i = 0; i < pointsList.Count; i++)
                        {
                            if (pointsList[i] != connector.Points[i])
                            {
                                updateRoute = true;
                                break;
                            }
                        }
                    }

                    pointsList.Clear();
                }
            }

            // Re-routing rebuilds the ends and the route from the model; when nothing differs the
            // shown connector is kept, so the layout is not recomputed on every event.
            if (updateRoute)
            {
                this.SetUpConnector(connector, cs);
                cs.Route();
            }

            //Update text location...
            TextShape textShape = this.GetTextShape(cs);

            if (textShape != null)
            {
                // A stored text location is kept; an empty one falls back to the default position
                // for the label.
                if (!connector.GraphicalProperties.TextLocation.IsEmpty)
                {
                    textShape.Location = connector.GraphicalProperties.TextLocation;
                }
                else
                {
                    textShape.Location = GetDefaultLocation(textShape);
                }
            }
        }

        /// <summary>
        /// Does the element added.
        /// </summary>
        /// <param name="args">The arguments.</param>
        private void DoElementAdded(BusinessEntities.EventArgs.GraphicalElementEventArgs args)
        {
            // Events for other diagrams are ignored; CompareTo returns 0 only for equal ids.
            if (this._editedDiagram == null || args.DiagramId.CompareTo(this._editedDiagram.Id) != 0)
            {
                return;
            }

            //If we are inside a Subprocess define what definition was modified...
            if (args.SubProcessId == null && this._editedSubProcess != null)
            {
                return;
            }

            if (args.SubProcessId != null)
            {
                // An addition inside a sub-process is shown only if that same sub-process is being
                // edited.
                if (this._editedSubProcess == null || this._editedSubProcess.Id.CompareTo(args.SubProcessId) != 0)
                {
                    return;
                }
            }

            BaseShape shape = null;

            // Connectors are added through AddBpmnElement; shape stays null, so no spelling icon
            // is set for them.
            if (args.GraphicalElement is BPMN20.IConnectingObject)
            {
                this.AddBpmnElement(args.GraphicalElement);
                ConnectingShape connector = this.GetConnector(((BPMN20.BaseElement)args.GraphicalElement).Id);

                if (connector != null)
                {
                    // All outgoing lines of the source and all incoming lines of the target are
                    // re-routed, so lines sharing those shapes are laid out again with the new
                    // one.
                    if (connector.Start.Shape is BaseShape)
                    {
                        var srcShape = (BaseShape)connector.Start.Shape;

                        foreach (ConnectingShape conn in srcShape.OutConnectors)
                        {
                            conn.Route();
                        }
                    }

                    if (connector.End.Shape is BaseShape)
                    {
                        var targetShape = (BaseShape)connector.End.Shape;

                        foreach (ConnectingShape conn in targetShape.InConnectors)
                        {
                            conn.Route();
                        }
                    }
                }
            }
            else if (args.GraphicalElement.ElementType == Bpmn2.ElementType.Participant)
            {
                var bpmnParticipant = (BPMN20.Participant)args.GraphicalElement;
                var participantShape = ShapeFactory.Create(bpmnParticipant) as ParticipantShape;

                //create shape
                if (participantShape != null)
                {
                    this.AddShape(participantShape);
                    shape = participantShape;

                    // The new pool becomes the only selection; the pie menu is cleared because
                    // pools do not use it.
                    this.SelectElements(false);
                    this.SelectElement(participantShape, false);
                    this.PieMenu.Shape = null;
                }

                this.ChangeDiagramSize(false);
            }
            else if (args.GraphicalElement.ElementType == Bpmn2.ElementType.Lane)
            {
                var bpmnLane = (BPMN20.Lane)args.GraphicalElement;
                // The lane is drawn inside its pool's shape; if that pool is not on this diagram
                // nothing is shown.
                var participantShape = this[bpmnLane.ParentParticipant.Id] as ParticipantShape;

                if (participantShape == null)
                {
                    return;
                }

                // Suspend and Resume group the lane insertion and resize into one redraw, made by
                // the Invalidate that follows.
                this.Suspend();
                participantShape.AddLane(bpmnLane);
                this.SelectElements(false);

                this.SelectElement(participantShape.GetLaneShape(bpmnLane.Id), false);
                this.PieMenu.Shape = null;

                this.ChangeDiagramSize(false);
                this.Resume();
                this.Invalidate();
            }
            else if (args.GraphicalElement.ElementType == Bpmn2.ElementType.Milestone)
            {
                // An element marked as a milestone that is not a Milestone object is ignored.
                var bpmnMilestone = args.GraphicalElement as BPMN20.Milestone;

                if (bpmnMilestone == null)
                {
                    return;
                }

                //Add shape...
                var participantShape = this[bpmnMilestone.ParentParticipant.Id] as ParticipantShape;

                if (participantShape == null)
                {
                    return;
                }

                this.Suspend();
                participantShape.AddMilestone(bpmnMilestone);
                this.SelectElements(false);

                this.SelectElement(participantShape.GetMilestoneShape(bpmnMilestone.Id), false);
                this.PieMenu.Shape = null;

                this.Resume();
                this.Invalidate();
            }
            else if (!(args.GraphicalElement is BPMN20.BoundaryEvent))
            {
                shape = ShapeFactory.Create(args.GraphicalElement);

                if (shape != null)
                {
                    this.AddShape(shape);
                    this.SelectElements(false);
                    this.SelectElement(shape, false);

                    // The pie menu is suspended while its shape and flags change, then resumed, so
                    // it is drawn once, next to the new shape.
                    if (shape.SupportsPieMenu)
                    {
                        this.PieMenu.Suspend();
                        this.PieMenu.Shape = shape;
                        this.PieMenu.Visible = true;
                        this.PieMenu.ShowIcons = true;
                        this.PieMenu.Resume();
                    }
                    else
                    {
                        this.PieMenu.Shape = null;
                    }
                }
            }

            if (this._showSpellingMistakes)
            {
                // The new element is checked for spelling even when it got no shape, so the
                // speller's list stays complete; only elements with a shape get the icon.
                this.Speller.SpellElement(this.DiagramModel, args.GraphicalElement);

                if (shape != null)
                {
                    this.ShowSpellingMistakesIcon(shape);
                }
            }

            // Runs for every handled addition, so the canvas grows to fit the new element.
            this.ChangeDiagramSize(false);
        }
        #endregion
    }
}
