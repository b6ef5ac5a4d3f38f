/*
 * Places BPMN shapes and connectors onto the flow chart and supports later editing of them.
 * AddShape and AddConnector register each item in the Shapes or Lines dictionary under its element
 * id. Each also adds a companion TextShape label under a separate key from GetTextKey.
 * AddConnectorElement does not add anything directly: it builds a connector, checks docking rules
 * with DiagramContext, and raises an AddElement command through OnExecutingCommand. Other helpers
 * attach files as extended attribute values on _model for _editedDiagram, check moves against the
 * diagram bounds, grow DiagramSize to fit the content, and look up connectors, connector events,
 * groups, lanes and formatting.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;

using DevComponents.DotNetBar;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessLogic;
using PrireNor.PM.BusinessLogic.Runtime;
using PrireNor.PM.UI.Controls.CustomProperties;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.UI.Controls.Editing;
using PrireNor.PM.UI.Shapes20;
using Crainiate.ERM4;

using Infragistics.Win.UltraWinToolbars;
using PrireNor.PM.BusinessLogic.Command;
using PrireNor.PM.UI.Controls;
using PrireNor.PM.Resources;
using PrireNor.PM.UI.Logic;

using Convert = System.Convert;
using Port = PrireNor.PM.UI.Shapes20.Port;

#endregion

namespace PrireNor.PM.UI.Controls
{
    public partial class DiagramFlowChart : ModelFlowChart, IView, IMenuListener
    {
        /// <summary>
        /// Adds a shape base type to the diagram
        /// </summary>
        void AddShape(BaseShape shape)
        {
            // Shapes without a BPMN element are ignored completely, so they get no registration,
            // no label and no marker setup.
            if (shape.BpmnElement != null)
            {


                // An element id already in Shapes is not added, recoloured or relabelled again,
                // but SetUpMarkers below still runs for it.
                if (!this.Shapes.Contains(shape.BpmnElement.Id.ToString()))
                {
                    // In one-colour view every shape gets the single view colour on a white fill.
                    // Otherwise it gets back its own colours. The gradient preference applies in
                    // both cases.
                    if (this.IsOneColorView)
                    {
                        shape.SetColors(this.OneColorColor, Color.White, ModelerRuntime.Preferences.AppPrefs.ShowGradientForElements);
                    }
                    else
                    {
                        shape.RestoreColors(ModelerRuntime.Preferences.AppPrefs.ShowGradientForElements);
                    }

                    shape.IsReadOnly = this.IsReadOnly;
                    ElementDescriptor descriptor = shape.BpmnElementType;
                    // Roles, documents, collaborations and associations keep their current shadow
                    // setting. Every other element type follows the application shadow preference.
                    if (
                        descriptor.Type != ElementType.Role &&
                        descriptor.Type != ElementType.Document &&
                        descriptor.Type != ElementType.Collaboration &&
                        shape.BpmnElementType.Type != ElementType.Association
                        )
                    {
                        shape.DrawShadow = ModelerRuntime.Preferences.AppPrefs.ShowShadowForElements;
                    }
                    // Events are registered before the shape goes into Shapes, so the shape is
                    // wired up by the time it becomes part of the diagram.
                    this.RegisterEvents(shape);
                    this.Shapes.Add(shape.BpmnElement.Id.ToString(), shape);

                    ElementType type = shape.BpmnElement.ElementType;
                    // A separate TextShape label is created only when the shape does not draw its
                    // own label. Documents and text annotations never get one.
                    if (!shape.ShowLabel && type != ElementType.Document && type != ElementType.TextAnnotation)
                    {
                        TextShape textShape = new TextShape(shape.BpmnElement.GraphicalProperties, getBpmnElementName(shape.BpmnElement));
                        textShape.RelatedElement = shape;
                        // An empty stored text size means no size was saved. GetDefaultSize gives
                        // a starting size, and GetSizeToFitText then replaces it with a size
                        // fitted to the text.
                        if (shape.BpmnElement.GraphicalProperties.TextSize.IsEmpty)
                        {
                            textShape.Size = GetDefaultSize(textShape);
                            textShape.Size = GetSizeToFitText(textShape);
                        }
                        // Only an empty stored text location is replaced by the default position,
                        // so a label position the user saved is kept.
                        if (shape.BpmnElement.GraphicalProperties.TextLocation.IsEmpty)
                        {
                            textShape.Location = GetDefaultLocation(textShape);

                        }

                        // A label with no text is still added to Shapes, but it is hidden.
                        if (string.IsNullOrEmpty(textShape.Text))
                        {
                            textShape.Visible = false;
                        }

                        this.RegisterEvents(textShape);
                        // The label uses the key from GetTextKey, not the element id, so it does
                        // not clash with the shape's own entry in Shapes.
                        this.Shapes.Add(GetTextKey(shape), textShape);
                    }
                }
                shape.SetUpMarkers();
            }
        }


        /// <summary>
        /// Adds a connector base type to the diagram
        /// </summary>
        /// <param name="connector"></param>
        void AddConnector(ConnectingShape connector)
        {
            // Connectors without a BPMN connecting object are ignored. Connectors whose id is
            // already in Lines are skipped, so adding the same connector twice has no effect.
            if (connector.BpmnConnectingObject != null)
            {
                if (!this.Lines.Contains(connector.BpmnConnectingObject.Id.ToString()))
                {
                    // One-colour view recolours only connecting event shapes: both the line border
                    // and its event detail marker.
                    if (connector is ConnectingEventShape && this.IsOneColorView)
                    {
                        connector.BorderColor = this.OneColorColor;
                        ((ConnectingEventShape)connector).EventDetailMarker.BorderColor = this.OneColorColor;
                    }

                    connector.IsReadOnly = this.IsReadOnly;
                    // Only message flows take the shadow preference. Other connector types keep
                    // their current shadow setting.
                    if (connector.BpmnConnectingObjectType == ConnectingObjectType.MessageFlow)
                    {
                        connector.DrawShadow = ModelerRuntime.Preferences.AppPrefs.ShowShadowForElements;
                    }

                    this.Lines.Add(connector.BpmnConnectingObject.Id.ToString(), connector);

                    // After the line is registered, the shape at its end refreshes its markers.
                    // Connectors ending on a port or a free point cause no refresh.
                    if (connector.End.DockedElement is BaseShape)
                    {
                        ((BaseShape)connector.End.DockedElement).SetUpMarkers();
                    }

                    // Unlike AddShape, every connector gets a label TextShape, built from the
                    // connecting object's display name.
                    TextShape textShape = new TextShape(connector.BpmnConnectingObject.GraphicalProperties, connector.BpmnConnectingObject.DisplayName);
                    textShape.RelatedElement = connector;

                    if (connector.BpmnConnectingObject.GraphicalProperties.TextLocation.IsEmpty)
                    {
                        textShape.Location = GetDefaultLocation(textShape);

                    }

                    // Only the fitted size is used here, with no default-size step before it, and
                    // the location is set before the size.
                    if (connector.BpmnConnectingObject.GraphicalProperties.TextSize.IsEmpty)
                    {
                        textShape.Size = GetSizeToFitText(textShape);
                    }

                    if (string.IsNullOrEmpty(textShape.Text))
                    {
                        textShape.Visible = false;
                    }

                    this.RegisterEvents(textShape);
                    this.Shapes.Add(GetTextKey(connector), textShape);
                }
            }
        }

        /// <summary>
        /// Adds a connector to the diagram
        /// </summary>
        void AddConnectorElement(BaseShape startShape, BaseShape endShape, ConnectingObjectType connectorType)
        {
            // A shortcut that connects two shapes directly, with no ports and no free end points.
            AddConnectorElement(connectorType, startShape, endShape, null, null, new PointF(), new PointF());
        }

        /// <summary>
        /// Adds a connector to the diagram
        /// </summary>
        void AddConnectorElement(ConnectingObjectType connectorType,
            BaseShape startShape, BaseShape endShape, Port startPort, Port endPort, PointF startLocation, PointF endLocation)
        {
            // The connector is built only to work out its ends, points and docking. If docking is
            // refused it is discarded, and otherwise only its data is passed on in the command
            // event.
            ConnectingShape connector = ShapeFactory.Create(connectorType);

            GraphicalElementBase startElement = null;
            GraphicalElementBase endElement = null;

            // For each end, a port takes precedence over the shape. A port is used only when the
            // matching shape is also given. With no shape, the free location is used and that end
            // has no BPMN element.
            if (startShape != null)
            {
                if (startPort != null)
                {
                    connector.Start.Port = startPort;
                    // The element checked for docking is the BPMN element of the port's parent
                    // shape. A port whose parent is not a BaseShape leaves startElement null.
                    if (startPort != null && startPort.Parent is BaseShape)
                        startElement = ((BaseShape)startPort.Parent).BpmnElement;
                }
                else
                {
                    connector.Start.Shape = startShape;
                    startElement = startShape.BpmnElement;
                }
            }
            else
            {
                connector.Start.Location = startLocation;
            }

            if (endShape != null)
            {
                if (endPort != null)
                {
                    connector.End.Port = endPort;
                    if (endPort != null && endPort.Parent is BaseShape)
                        endElement = ((BaseShape)endPort.Parent).BpmnElement;
                }
                else
                {
                    connector.End.Shape = endShape;
                    endElement = endShape.BpmnElement;
                }
            }
            else
            {
                connector.End.Location = endLocation;
            }

            // Docking rules are checked only when at least one end is attached to an element. A
            // connector between two free points is never checked. A refused connection returns
            // silently, without raising any command.
            if (startElement != null || endElement != null)
            {
                bool canConnect = this.DiagramContext.CanDock(connectorType, startElement, endElement);
                if (!canConnect)
                {
                    return;
                }
            }

            // The connector is attached to this diagram before its FirstPoint and PointsList are
            // read below.
            connector.InternalSetContainer(this);
            // A connector with a BPMN object starts from that object's default graphical
            // properties. Otherwise an empty set is created. The anchor is the first point of the
            // line, and the font comes from the element configuration font.
            GraphicalProperties newGraphicalPropertiesConnector =
      (connector.BpmnConnectingObject != null) ? connector.BpmnConnectingObject.DefaultGraphicalProperties : new GraphicalProperties();

            newGraphicalPropertiesConnector.X = connector.FirstPoint.X;
            newGraphicalPropertiesConnector.Y = connector.FirstPoint.Y;
            newGraphicalPropertiesConnector.Formatting.FontName = ModelerRuntime.ElementConfiguration.ElementFont.Name;
            newGraphicalPropertiesConnector.Formatting.SizeFont = ModelerRuntime.ElementConfiguration.ElementFont.Size;

            ElementDescriptor elementDescriptor = new ElementDescriptor();

            // Connector types other than these three (the comment association is an association) leave the descriptor at its default type.
            switch (connectorType)
            {
                case ConnectingObjectType.MessageFlow:
                    {
                        elementDescriptor.Type = ElementType.MessageFlow;
                        break;
                    }
                case ConnectingObjectType.Association:
                    {
                        elementDescriptor.Type = ElementType.Association;
                        break;
                    }
                case ConnectingObjectType.SequenceFlow:
                    {
                        elementDescriptor.Type = ElementType.SequenceFlow;
                        break;
                    }
            }

            // The command carries the edited diagram's id. It also carries the edited subprocess
            // id when a subprocess is open, so the new element goes into that container.
            ConnectingObjectEventArgs eventArgs = new ConnectingObjectEventArgs(CommandType.AddElement.ToString(), _editedDiagram.Id);

            if (_editedSubProcess != null)
            {
                eventArgs.SubProcessId = _editedSubProcess.Id;
            }

            eventArgs.ElementType = elementDescriptor;
            eventArgs.GraphicalProperties = newGraphicalPropertiesConnector;
            // The full point list of the line is copied into the command so the new connector can
            // be created with the same route.
            eventArgs.ConnectorPoints.AddRange(connector.PointsList);

            // Element ids come from the shapes that were passed in, even when a port is used. Port
            // keys are sent separately, only for ends that have a port.
            if (startShape != null)
            {
                eventArgs.StartElementId = startShape.BpmnElement.Id;
            }
            if (startPort != null)
            {
                eventArgs.StartPort = startPort.Key;
            }
            if (endShape != null)
            {
                eventArgs.EndElementId = endShape.BpmnElement.Id;
            }
            if (endPort != null)
            {
                eventArgs.EndPort = endPort.Key;
            }

            // The diagram is changed by whoever handles this command, not by this method.
            this.OnExecutingCommand(eventArgs);
        }

        /// <summary>
        /// Attaches the file to element.
        /// </summary>
        /// <param name="attributeId">The attribute id.</param>
        /// <param name="selectedElement">The selected element.</param>
        private void AttachFileToElement(Guid attributeId, GraphicalElementBase selectedElement)
        {

            // With no selected element the method returns before showing any dialog. A cancelled
            // file dialog changes nothing either.
            if (selectedElement == null)
                return;

            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    using (AttachmentProperty ap = new AttachmentProperty())
                    {
                        ap.ElementId = selectedElement.Id.ToString();
                        ap.Model = this._model;
                        ap.Diagram = this._editedDiagram;

                        // GetAttachedFile can return null, and then nothing is stored on the
                        // model.
                        AttachmentAttributeValue attributeValue = ap.GetAttachedFile(dialog.FileName);
                        if (attributeValue != null)
                        {
                            attributeValue.ExtendedAttributeId = attributeId;
                            ElementAttributeValues elementAttributeValues;
                            // The diagram entry is created the first time any element of that
                            // diagram gets an attribute value.
                            if (!_model.ExtendedAttributes.Values.ContainsKey(_editedDiagram.Id))
                            {
                                _model.ExtendedAttributes.Values.Add(_editedDiagram.Id, new DiagramAttributeValues());
                            }

                            // An element without values gets a new ElementAttributeValues that
                            // already holds the attachment. An element that has values gets the
                            // attachment appended to its list.
                            if (!_model.ExtendedAttributes.Values[_editedDiagram.Id].Contains(selectedElement.Id))
                            {
                                elementAttributeValues = new ElementAttributeValues(selectedElement.Id);
                                elementAttributeValues.Values.Add(attributeValue);
                                _model.ExtendedAttributes.Values[_editedDiagram.Id].Add(elementAttributeValues);
                            }
                            else
                            {
                                _model.ExtendedAttributes.Values[_editedDiagram.Id][selectedElement.Id].Values.Add(attributeValue);
                            }


                            // The element's values are then looked up by the extended attribute
                            // id. If a value is found, it is removed by that id and attributeValue
                            // is added again as the element's value for the attribute.
                            if (_model.ExtendedAttributes.Values[_editedDiagram.Id][selectedElement.Id].Values.Contains(attributeValue.ExtendedAttributeId))
                            {

                                _model.ExtendedAttributes.Values[_editedDiagram.Id][selectedElement.Id].Values.Remove(attributeValue.ExtendedAttributeId);
                            }
                            _model.ExtendedAttributes.Values[_editedDiagram.Id][selectedElement.Id].Values.Add(attributeValue);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Asks for warning before Changing Element type
        /// </summary>
        /// <param name="shapeTypeString"></param>
        private DialogResult CanChangeElementType(string shapeTypeString)
        {

            // The result defaults to Yes, so when the warning preference is off the change goes
            // ahead without a dialog.
            DialogResult result = DialogResult.Yes;
            if (ModelerRuntime.Preferences.AppPrefs.WarnBeforeChangeElementType)
            {

                using (FrmWarnChangeElementType fWarnChangeElementType = new FrmWarnChangeElementType(shapeTypeString))
                {
                    result = fWarnChangeElementType.ShowDialog(this);
                    // Ticking the "don't show again" box in the warning form turns the preference
                    // off for later type changes.
                    ModelerRuntime.Preferences.AppPrefs.WarnBeforeChangeElementType = !fWarnChangeElementType.DontShowAgain;
                }

            }

            return result;


        }

        /// <summary>
        /// Determines whether this instance can be moved the specified elements.
        /// </summary>
        /// <param name="elements">The elements.</param>
        /// <param name="value">The value.</param>
        /// <param name="left">if set to <c>true</c> [left].</param>
        /// <returns>
        /// 	<c>true</c> if this instance can be moved the specified elements; 
        /// otherwise, <c>false</c>.
        /// </returns>
        private bool CanMove(List<Element> elements, int value, int maxPoint, bool x, bool left, bool top)
        {
            // Only Shape elements are checked, and an empty list returns true. x selects the
            // horizontal axis. left or top choose the near edge; otherwise the far edge (position
            // plus size) is tested against maxPoint.
            PointF tempPoint;

            foreach (Element element in elements)
                if (element is Shape)
                {
                    tempPoint = new PointF();
                    if (x)
                    {
                        // Example: a shape at X = 10 with width 100, moved by 20. Moving left
                        // gives 10 - 20 = -10, which is below 0, so the result is false. Moving
                        // right gives 10 + 100 + 20 = 130, which is allowed while maxPoint is at
                        // least 130.
                        tempPoint = left ?
                            new PointF(((Shape)element).Location.X - value, ((Shape)element).Location.Y) :
                            new PointF(((Shape)element).Location.X + ((Shape)element).Width + value, ((Shape)element).Location.Y);
                    }
                    else
                        tempPoint = top ?
                            new PointF(((Shape)element).Location.X, ((Shape)element).Location.Y - value) :
                            new PointF(((Shape)element).Location.X, ((Shape)element).Location.Y + ((Shape)element).Height + value);

                    // The first shape that would leave the range stops the loop and returns false.
                    bool res = (x ? (left ? tempPoint.X >= 0 : tempPoint.X <= maxPoint) : (top ? tempPoint.Y >= 0 : tempPoint.Y <= maxPoint));
                    if (!res)
                        return false;
                }

            return true;
        }

        /// <summary>
        /// Determines whether this instance can be moved the specified elements.
        /// </summary>
        /// <param name="elements">The elements.</param>
        /// <param name="value">The value.</param>
        /// <param name="direction">The direction.</param>
        /// <returns>
        /// 	<c>true</c> if this instance can be moved the specified elements; 
        /// otherwise, <c>false</c>.
        /// </returns>
        private bool CanMove(List<Element> elements, int value, Direction direction)
        {
            // Works like the other CanMove, but the far edges are limited by the current
            // DiagramSize instead of a maxPoint argument. Non-shape elements are skipped.
            PointF tempPoint;

            foreach (Element element in elements)
                if (element is Shape)
                {
                    tempPoint = new PointF();
                    switch (direction)
                    {
                        case Direction.Left:
                            tempPoint = new PointF(((Shape)element).Location.X - value, ((Shape)element).Location.Y);
                            if (tempPoint.X < 0)
                                return false;
                            break;
                        case Direction.Right:
                            tempPoint = new PointF(((Shape)element).Location.X + ((Shape)element).Width + value, ((Shape)element).Location.Y);
                            if (tempPoint.X > this.DiagramSize.Width)
                                return false;
                            break;
                        case Direction.Up:
                            tempPoint = new PointF(((Shape)element).Location.X, ((Shape)element).Location.Y - value);
                            if (tempPoint.Y < 0)
                                return false;
                            break;
                        case Direction.Down:
                            tempPoint = new PointF(((Shape)element).Location.X, ((Shape)element).Location.Y + ((Shape)element).Height + value);
                            if (tempPoint.Y > this.DiagramSize.Height)
                                return false;
                            break;
                    }
                }

            return true;
        }

        /// <summary>
        /// Changes the diagram size to fit its elements
        /// </summary>
        private void ChangeDiagramSize(bool openDiagram)
        {
            RenderList list = new RenderList();
            list.AddRange(Elements);
            // The target rectangle runs from the origin to the bottom-right corner of the bounds
            // of all elements, so empty space above and to the left of the content counts as part
            // of it.
            RectangleF rectangle = list.GetBounds();
            RectangleF newRectangle = new RectangleF(new PointF(0, 0), new SizeF(new PointF(rectangle.X + rectangle.Width, rectangle.Y + rectangle.Height)));

            // When a diagram is opened, the width check runs first and the height check second, so
            // the height check's result wins. If either extent is over MaxDiagramSize, the size
            // becomes a MaxDiagramSize square.
            if (openDiagram)
            {
                if (Convert.ToInt32(newRectangle.Width) > MaxDiagramSize)
                {
                    this.DiagramSize = new Size(MaxDiagramSize, MaxDiagramSize);
                }

                else
                    if (Convert.ToInt32(newRectangle.Width) > WidthDiagram)
                    {

                        this.DiagramSize = new Size(Convert.ToInt32(newRectangle.Width + 50), Convert.ToInt32(newRectangle.Height + 50));
                    }
                if (Convert.ToInt32(newRectangle.Height) > MaxDiagramSize)
                {
                    this.DiagramSize = new Size(MaxDiagramSize, MaxDiagramSize);
                }
                else
                    if (Convert.ToInt32(newRectangle.Height) > WidthDiagram)
                    {
                        this.DiagramSize = new Size(Convert.ToInt32(newRectangle.Width + 50), Convert.ToInt32(newRectangle.Height + 50));

                    }


            }
            else
            {
                // While editing, the diagram only grows. An axis grows when its free space drops
                // below 50, and then it becomes the content size plus 300, capped at
                // MaxDiagramSize.
                int x, y;

                // Sets the width
                if (this.DiagramSize.Width <= MaxDiagramSize &&
                    this.DiagramSize.Width - 50 < newRectangle.Width)
                {
                    // Example: width 1000 and content width 980. 1000 - 50 = 950 is less than 980,
                    // so x becomes 980 + 300 = 1280, or MaxDiagramSize if that is smaller.
                    x = Convert.ToInt32(newRectangle.Width) + 300;
                    x = x > MaxDiagramSize ? MaxDiagramSize : x;
                    this.DiagramSize = new Size(x, this.DiagramSize.Height);
                }

                // Sets the height
                if (this.DiagramSize.Height <= MaxDiagramSize &&
                    this.DiagramSize.Height - 50 < newRectangle.Height)
                {
                    y = Convert.ToInt32(newRectangle.Height) + 300;
                    y = y > MaxDiagramSize ? MaxDiagramSize : y;
                    this.DiagramSize = new Size(this.DiagramSize.Width, y);
                }
            }

        }

        /// <summary>
        /// Determines whether [elementFrom] [has the specified element to].
        /// </summary>
        /// <param name="elementFrom">ElementFrom.</param>
        /// <param name="elementTo">ElementTo.</param>
        /// <returns>
        /// 	<c>true</c> if [has the specified element from] [element to]; otherwise, <c>false</c>.
        /// </returns>
        private bool ExistConnector(BaseShape elementFrom, BaseShape elementTo, ConnectingObjectType connectorType)
        {
            bool exist = false;
            // Only outgoing connectors of elementFrom with the requested type are checked. A match
            // is a connector whose end is elementTo itself or a port that belongs to elementTo.
            foreach (ConnectingShape shape in elementFrom.OutConnectors)
            {
                if (shape.BpmnConnectingObjectType == connectorType)
                {
                    if (shape.End.Shape == elementTo)
                    {
                        exist = true;
                        break;
                    }
                    else
                        if (shape.End.Port != null && shape.End.Port.Parent == elementTo)
                        {
                            exist = true;
                            break;
                        }
                }
            }

            return exist;
        }
        /// <summary>
        /// Gets the connector.
        /// </summary>
        /// <param name="bpmnElementId">The bpmn element id.</param>
        /// <returns>ConnectingShape.</returns>
        ConnectingShape GetConnector(Guid bpmnElementId)
        {
            // A linear search over all lines that skips connectors without a BPMN object. It
            // returns null when no connector has the id.
            foreach (ConnectingShape shape in this.Lines.Values)
            {
                if (shape.BpmnConnectingObject != null)
                {
                    if (shape.BpmnConnectingObject.Id.CompareTo(bpmnElementId) == 0)
                    {
                        return shape;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the connector event.
        /// </summary>
        /// <param name="eventId">The event id.</param>
        /// <returns>ConnectingEventShape.</returns>
        ConnectingEventShape GetConnectorEvent(Guid eventId)
        {
            ConnectingEventShape connectorEvent;
            // Searches only connecting event shapes, matching on the id of their BPMN event rather
            // than the connector's own id. It returns null when none matches.
            foreach (ConnectingShape shape in this.Lines.Values)
            {
                if (shape is ConnectingEventShape)
                {
                    connectorEvent = (ConnectingEventShape)shape;
                    if (connectorEvent.BpmnEvent != null)
                    {
                        if (connectorEvent.BpmnEvent.Id.CompareTo(eventId) == 0)
                        {
                            return connectorEvent;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the editing label.
        /// </summary>
        /// <returns>EditableLabelEdit.</returns>
        private EditableLabelEdit GetEditingLabel()
        {
            // Only the first child control is checked. The method returns null when the first
            // child is not an EditableLabelEdit, even if such an editor exists elsewhere.
            if (this.Controls.Count > 0)
            {
                EditableLabelEdit labelEditor = this.Controls[0] as EditableLabelEdit;
                if (labelEditor != null)
                {
                    return labelEditor;
                }
            }

            return null;
        }

        /// <summary>
        /// Determines which type of update should be applied to a element
        /// </summary>
        /// <param name="elementFormat">ElementFormat.</param>
        /// <param name="format">Format.</param>
        /// <param name="attribute">Attribute.</param>
        /// <returns></returns>
        private Formatting GetFormatting(Formatting elementFormat, Formatting format, FormattingAttribute attribute)
        {
            // Works on a clone, so elementFormat is never changed. Only the property named by
            // attribute is copied from format. All replaces the clone with a new Formatting built
            // from format. Attributes with no case return the clone unchanged. If the clone is not
            // a Formatting, null is returned.
            Formatting f = elementFormat.Clone() as Formatting;
            if (f != null)
            {
                switch (attribute)
                {
                    case FormattingAttribute.Alignment:
                        f.Alignment = format.Alignment;
                        break;

                    case FormattingAttribute.Bold:
                        f.Bold = format.Bold;
                        break;

                    case FormattingAttribute.FontColor:
                        f.ColorFont = format.ColorFont;
                        break;

                    case FormattingAttribute.FontName:
                        f.FontName = format.FontName;
                        break;

                    case FormattingAttribute.FontSize:
                        f.SizeFont = format.SizeFont;
                        break;

                    case FormattingAttribute.Italic:
                        f.Italic = format.Italic;
                        break;

                    case FormattingAttribute.Strikeout:
                        f.Strikeout = format.Strikeout;
                        break;

                    case FormattingAttribute.Underline:
                        f.Underline = format.Underline;
                        break;

                    case FormattingAttribute.All:
                        f = new Formatting(format);
                        break;
                }
            }

            return f;
        }

        /// <summary>
        /// Gets  the element that contain the location specified.
        /// </summary>
        /// <param name="location">The location.</param>
        /// <returns>GraphicalElementBase.</returns>
        private GroupShape GetGroupFromLocation(PointF location)
        {
            GroupShape groupShape;
            // Returns the first group whose rectangle contains the point, in the order the Shapes
            // dictionary is enumerated. If groups overlap at that point, which one is returned
            // depends on that order. Returns null when no group contains the point.
            foreach (BaseEditableShape shape in this.Shapes.Values)
            {
                groupShape = shape as GroupShape;
                if (groupShape != null)
                {
                    if (groupShape.Rectangle.Contains(location))
                    {
                        return groupShape;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the lane.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="participant">The participant.</param>
        /// <returns>LaneShape.</returns>
        private LaneShape GetLane(Guid id, ParticipantShape participant)
        {
            // Searches only the participant's own Lanes collection by BPMN element id. It returns
            // null when no lane matches.
            foreach (LaneShape lane in participant.Lanes)
            {
                if (lane.BpmnElement.Id == id)
                {
                    return lane;
                }
            }
            return null;
        }

    }
}
