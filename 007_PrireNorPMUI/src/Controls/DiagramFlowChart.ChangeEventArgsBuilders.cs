/*
 * Builds the command event args that the flowchart raises after a user moves, resizes or renames
 * shapes, labels, connectors and lanes. Each builder compares the on-screen shape with the
 * graphical properties stored on its BPMN element, and returns null when nothing differs, so
 * callers can drop edits that change nothing. Renames and connector changes are carried on clones
 * of the BPMN elements, while location and size changes of a shape carry a fresh
 * GraphicalProperties object. OnElementsInvalid bundles the per-shape location args and the
 * per-connector args into one collection command for OnExecutingCommand. A label attached to a
 * shape or connector is shifted by its owner's movement unless the label itself is selected.
 */
#region Imports
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using PrireNor.PM.BusinessLogic.Command;
using System.Diagnostics;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.UI.Properties;
using PrireNor.PM.BusinessLogic.Util;
using PrireNor.PM.UI.Shapes20;
using PrireNor.PM.BusinessEntities.Common;
using Crainiate.ERM4;
#endregion

namespace PrireNor.PM.UI.Controls
{
    /// <summary>
    /// Represents the bpmn diagram flowchart.
    /// </summary>
    public partial class DiagramFlowChart : ModelFlowChart
    {
        #region methods

        #region DiagramFlowChart

        /// <summary>
        /// Records what a mouse move (or an align) changed, as one command: the location of each
        /// shape or label, and the connectors of the moved shapes. Nothing is sent when nothing moved.
        /// </summary>
        protected override void OnElementsInvalid(List<Element> selectedElements)
        {
            // The collection is scoped to the edited diagram, and also to the edited sub-process
            // when one is open, so every sub-command applies at that level.
            var collectionEventArgs = new CollectionCommandEventArgs(CommandType.CollectionCommand.ToString(), _editedDiagram.Id);
            if (_editedSubProcess != null)
                collectionEventArgs.SubProcessId = _editedSubProcess.Id;

            // Connectors are gathered from every moved shape, so a connector joining two selected
            // shapes is added twice; Distinct below yields one args object per connector.
            var connectors = new List<ConnectingShape>();
            foreach (Element element in selectedElements)
            {
                // An element may be both a BaseEditableShape and a BaseShape, so both casts are
                // tested independently rather than as alternatives.
                var editableShape = element as BaseEditableShape;
                var baseShape = element as BaseShape;
                if (editableShape != null)
                    collectionEventArgs.SubCommandEventArgs.Add(GetShapeLocationChangedEventArgs(editableShape));
                // Moving a shape drags the ends of its incoming and outgoing connectors, so those
                // connectors must be re-checked even when they are not selected.
                if (baseShape != null)
                    connectors.AddRange(baseShape.InConnectors.Concat(baseShape.OutConnectors));
                else if (element is ConnectingShape)
                    connectors.Add((ConnectingShape)element);
            }

            // GetConnectorInvalidEventArgs returns null for connectors whose ends and points match
            // the stored model.
            foreach (ConnectingShape connector in connectors.Distinct())
                collectionEventArgs.SubCommandEventArgs.Add(GetConnectorInvalidEventArgs(connector));

            // Builders return null for unchanged elements; removing them leaves only real changes,
            // and the count check keeps an empty command from being sent.
            collectionEventArgs.SubCommandEventArgs.RemoveAll(args => args == null);
            if (collectionEventArgs.SubCommandEventArgs.Count > 0)
                this.OnExecutingCommand(collectionEventArgs);
        }

        /// <summary>
        /// Gets the connector invalid.
        /// </summary>
        /// <param name="connector">
        /// The connector.
        /// </param>
        /// <returns>
        /// Return a ConnectingObjectEventArgs object.
        /// </returns>
        private ConnectingObjectEventArgs GetConnectorInvalidEventArgs(ConnectingShape connector)
        {
            // A null result is stripped by OnElementsInvalid, like an unchanged connector.
            if (connector == null)
                return null;

            var connectorArgs = new ConnectingObjectEventArgs(CommandType.ChangeConnector.ToString());
            connectorArgs.DiagramId = _editedDiagram.Id;
            // The stored connecting object is cloned so the edits below don't touch the model
            // before the command runs.
            connectorArgs.ConnectingObject = (IConnectingObject)((BaseElement)connector.BpmnConnectingObject).Clone();

            if (_editedSubProcess != null)
                connectorArgs.SubProcessId = _editedSubProcess.Id;

            // For a ConnectingEventShape the source becomes a clone of its boundary event, whose
            // AttachedToRefActivity is rewritten below to follow where the start is docked.
            var connectingEventShape = connector as ConnectingEventShape;

            BoundaryEvent bEvent = null;

            if (connectingEventShape != null)
            {
                bEvent = (BoundaryEvent)((BaseElement)connectingEventShape.BpmnEvent).Clone();
                connectorArgs.ConnectingObject.Source = bEvent;
            }

            // Set as soon as any endpoint, attachment or point differs from the model; the args
            // are returned only when it is true.
            var bIsChanged = false;

            // A docked start records the id (and port key) of whatever it is docked to and
            // compares it by reference with the stored source.
            if (connector.Start.Docked)
            {
                var baseShape = connector.Start.DockedElement as BaseShape;

                if (baseShape != null)
                {
                    if (connectingEventShape != null)
                    {
                        connectorArgs.StartElementId = connectingEventShape.BpmnEvent.Id;

                        // The start now rests on a different shape than the activity the event is
                        // attached to: the cloned event is re-attached to that shape if it is an
                        // Activity, otherwise detached.
                        if (baseShape.BpmnElement != (BaseElement)connectingEventShape.BpmnEvent.AttachedToRefActivity)
                        {
                            if (baseShape.BpmnElement is Activity)
                                bEvent.AttachedToRefActivity = (Activity)(object)baseShape.BpmnElement;
                            else
                                bEvent.AttachedToRefActivity = null;

                            bIsChanged = true;
                        }
                    }
                    else
                    {
                        connectorArgs.StartElementId = baseShape.BpmnElement.Id;

                        // Reference comparison, so only a different element object counts as a new
                        // source.
                        if (baseShape.BpmnElement != ((IConnectingObject)connector.BpmnConnectingObject).Source)
                            bIsChanged = true;
                    }

                    if (connector.Start.Port != null)
                        connectorArgs.StartPort = ((Element)connector.Start.Port).Key;
                }
                else
                {
                    // The start may also be docked onto another connector; its connecting object
                    // then acts as the source.
                    var connectingShape = connector.Start.DockedElement as ConnectingShape;

                    if (connectingShape != null)
                    {
                        connectorArgs.StartElementId = connectingShape.BpmnConnectingObject.Id;

                        if (connectingShape.BpmnConnectingObject != ((IConnectingObject)connector.BpmnConnectingObject).Source)
                            bIsChanged = true;

                        if (connector.Start.Port != null)
                            connectorArgs.StartPort = ((Element)connector.Start.Port).Key;
                    }
                }
            }
            else
            {
                // An undocked start counts as a change only when a source was stored; for an event
                // connector only when the event was attached to an activity.
                if (((IConnectingObject)connector.BpmnConnectingObject).Source != null)
                {
                    if (connectingEventShape != null)
                    {
                        if (connectingEventShape.BpmnEvent.AttachedToRefActivity != null)
                            bIsChanged = true;
                    }
                    else
                    {
                        bIsChanged = true;
                    }
                }

                // An undocked event connector still starts at its event, but the cloned event is
                // detached from any activity.
                if (connectingEventShape != null && connectingEventShape.BpmnEvent != null)
                {
                    connectorArgs.StartElementId = connectingEventShape.BpmnEvent.Id;
                    bEvent.AttachedToRefActivity = null;
                }
            }

            if (connector.End.Docked)
            {
                var baseShape = connector.End.DockedElement as BaseShape;

                if (baseShape != null)
                {
                    connectorArgs.EndElementId = baseShape.BpmnElement.Id;

                    if (connector.End.Port != null)
                        connectorArgs.EndPort = ((Element)connector.End.Port).Key;

                    // When the end moved to a different shape, SetUpMarkers is called on the
                    // former target shape, looked up by id through the indexer, and on the new
                    // one.
                    if (baseShape.BpmnElement != ((IConnectingObject)connector.BpmnConnectingObject).Target)
                    {
                        bIsChanged = true;

                        if (((IConnectingObject)connector.BpmnConnectingObject).Target is FlowNode)
                        {
                            var targeteShape = this[((FlowNode)((IConnectingObject)connector.BpmnConnectingObject).Target).Id];

                            if (targeteShape != null)
                                targeteShape.SetUpMarkers();
                        }

                        baseShape.SetUpMarkers();
                    }
                }
                else if (connector.End.DockedElement is ConnectingShape)
                {
                    // An end docked onto another connector uses that connector's object as the
                    // target.
                    var endConnectingShape = (ConnectingShape)connector.End.DockedElement;

                    connectorArgs.EndElementId = endConnectingShape.BpmnConnectingObject.Id;

                    if (endConnectingShape.BpmnConnectingObject != ((IConnectingObject)connector.BpmnConnectingObject).Target)
                        bIsChanged = true;

                    if (connector.End.Port != null)
                        connectorArgs.EndPort = ((Element)connector.End.Port).Key;
                }
            }
            else
            {
                // An undocked end with a stored target counts as a change, and the former target
                // shape's markers are set up again.
                if (((IConnectingObject)connector.BpmnConnectingObject).Target != null)
                {
                    bIsChanged = true;

                    if (((IConnectingObject)connector.BpmnConnectingObject).Target is FlowNode)
                    {
                        var targeteShape = this[((BaseElement)((IConnectingObject)connector.BpmnConnectingObject).Target).Id];

                        if (targeteShape != null)
                            targeteShape.SetUpMarkers();
                    }
                }
            }

            // The args' point list is rebuilt from the on-screen connector's current points.
            connectorArgs.ConnectorPoints.Clear();

            foreach (PointF point in connector.Points)
            {
                connectorArgs.ConnectorPoints.Add(point);
            }

            // A different point count is a change without comparing coordinates, e.g. 3 stored
            // points against 4 after rerouting; with equal counts the first differing coordinate
            // ends the loop.
            if (connectorArgs.ConnectorPoints.Count != ((IConnectingObject)connector.BpmnConnectingObject).Points.Count)
            {
                bIsChanged = true;
            }
            else
            {
                for (var i = 0; i < connectorArgs.ConnectorPoints.Count; i++)
                {
                    var p1 = ((IConnectingObject)connector.BpmnConnectingObject).Points[i];
                    var p2 = connectorArgs.ConnectorPoints[i];

                    if (p1.X != p2.X || p1.Y != p2.Y)
                    {
                        bIsChanged = true;

                        break;
                    }
                }
            }

            if (bIsChanged)
            {
                // An unselected label follows the line: it moves by the shift of the line's middle
                // point, old middle from the stored points, new middle from the current ones.
                var textShape = GetTextShape(connector);

                if (textShape != null && !textShape.Selected)
                {
                    var connShape = (IConnectingObject)connector.BpmnConnectingObject;

                    if (connShape.Points.Count > 1)
                    {
                        var locPoint = DrawingUtil.GetLineMiddlePoint(connectorArgs.ConnectorPoints);

                        var ptc = DrawingUtil.GetLineMiddlePoint(connShape.Points);
                        // Example: old middle (100,50), new middle (120,40), label at (90,30)
                        // gives (110,20).
                        var pX = textShape.X + (locPoint.X - ptc.X);
                        var pY = textShape.Y + (locPoint.Y - ptc.Y);

                        // A coordinate pushed below zero falls back to the new middle's
                        // coordinate, e.g. label X 5 with a shift of -20 gives -15, so X becomes
                        // locPoint.X.
                        if (pX < 0)
                            pX = locPoint.X;

                        if (pY < 0)
                            pY = locPoint.Y;

                        connectorArgs.ConnectingObject.GraphicalProperties.TextLocation = new PointF(pX, pY);
                    }
                    else
                    {
                        // With at most one stored point there is no old middle, so the label
                        // location is cleared.
                        connectorArgs.ConnectingObject.GraphicalProperties.TextLocation = PointF.Empty;
                    }
                }

                return connectorArgs;
            }

            // Null tells the caller this connector needs no command.
            return null;
        }

        /// <summary>
        /// Gets the restore color event args.
        /// </summary>
        /// <param name="element">
        /// The element.
        /// </param>
        /// <returns>
        /// Return a GraphicalElementEventArgs object.
        /// </returns>
        private GraphicalElementEventArgs GetRestoreColorEventArgs(Element element)
        {
            // Delegates to GetChangeColorEventArgs with black for both colors.
            return this.GetChangeColorEventArgs(element, Color.Black, Color.Black, true);
        }

        /// <summary>
        /// Gets the shape location changed event args.
        /// </summary>
        /// <param name="editableShape">
        /// The editable shape.
        /// </param>
        /// <returns>
        /// Return a GraphicalElementEventArgs object.
        /// </returns>
        private GraphicalElementEventArgs GetShapeLocationChangedEventArgs(BaseEditableShape editableShape)
        {
            // Handles two cases: a BaseShape moved itself, or a TextShape label dragged on its
            // own; any other editable shape yields null.
            var baseShape = editableShape as BaseShape;

            if (baseShape != null)
            {
                // An unchanged location yields null, and then the shape's label is not checked
                // here either.
                if (baseShape.BpmnElement.GraphicalProperties.Location == baseShape.Location)
                    return null;

                // Generate command
                var args = this.CreateGraphicalElementEventArgs(CommandType.ChangeElementLocation);
                // The stored element itself is referenced; the new position travels in the
                // separate GraphicalProperties built below.
                args.GraphicalElement = baseShape.BpmnElement;

                // Only X, Y and the label location are filled in on this new object.
                var graphicalProperties = new PrireNor.PM.BusinessEntities.Common.GraphicalProperties();
                graphicalProperties.X = baseShape.X;
                graphicalProperties.Y = baseShape.Y;
                args.GraphicalProperties = graphicalProperties;

                var textShape = this.GetTextShape(baseShape);
                if (textShape != null)
                {
                    // An empty stored TextLocation stays empty rather than being pinned to the
                    // label's current spot.
                    var point = baseShape.BpmnElement.GraphicalProperties.TextLocation;
                    if (point.IsEmpty)
                        graphicalProperties.TextLocation = PointF.Empty;
                    else
                        graphicalProperties.TextLocation = textShape.Location;

                    // A label that is unselected or hidden was not dragged with the shape, so it
                    // is shifted by the shape's movement; a selected visible label already moved
                    // and keeps its current location.
                    if (!textShape.Selected || !textShape.Visible)
                    {
                        point = baseShape.BpmnElement.GraphicalProperties.TextLocation;
                        if (point.IsEmpty)
                        {
                            graphicalProperties.TextLocation = PointF.Empty;
                        }
                        else
                        {
                            // Example: stored shape at (100,100), now (130,90), label at (95,150)
                            // gives (125,140).
                            float deltaX = baseShape.X - baseShape.BpmnElement.GraphicalProperties.X;
                            float deltaY = baseShape.Y - baseShape.BpmnElement.GraphicalProperties.Y;
                            graphicalProperties.TextLocation = new PointF((textShape.X + deltaX), (textShape.Y + deltaY));
                        }
                    }
                }

                return args;
            }

            // A label dragged on its own records its location on a clone of its owner's element.
            var tShape = editableShape as TextShape;

            if (tShape != null && tShape.RelatedElement != null)
            {
                baseShape = tShape.RelatedElement as BaseShape;
                var args = this.CreateGraphicalElementEventArgs(CommandType.ChangeElementLocation);

                if (baseShape != null)
                {
                    // When the owner is selected it is moved too, and its own location args
                    // already carry the label position.
                    if (baseShape.Selected)
                        return null;
                    
                    args.GraphicalElement = (GraphicalElementBase)baseShape.BpmnElement.Clone();
                }
                else
                {
                    var connectingShape = tShape.RelatedElement as ConnectingShape;

                    // A label tied to neither a shape nor a connector gives no command.
                    if (connectingShape == null)
                        return null;
                    
                    args.GraphicalElement = (GraphicalElementBase)connectingShape.BpmnConnectingObject.Clone();
                }

                // No change when the stored location is empty and the label sits at its default
                // location, or when the stored location equals the current one.
                if ((args.GraphicalElement.GraphicalProperties.TextLocation.IsEmpty && tShape.Location == GetDefaultLocation(tShape)) ||
                    args.GraphicalElement.GraphicalProperties.TextLocation == tShape.Location)
                {
                    return null;
                }

                // The clone's whole GraphicalProperties, with the new TextLocation, becomes the
                // args' properties.
                args.GraphicalElement.GraphicalProperties.TextLocation = tShape.Location;
                args.GraphicalProperties = args.GraphicalElement.GraphicalProperties;

                return args;
            }

            return null;
        }

        /// <summary>
        /// Gets the shape size changed event args.
        /// </summary>
        /// <param name="editableShape">
        /// The editable shape.
        /// </param>
        /// <returns>
        /// Return a GraphicalElementEventArgs object.
        /// </returns>
        private GraphicalElementEventArgs GetShapeSizeChangedEventArgs(BaseEditableShape editableShape)
        {
            // Handles a resized BaseShape, or a resized label whose new size is stored as TextSize
            // on its owner's element.
            var baseShape = editableShape as BaseShape;

            if (baseShape != null)
            {
                var args = this.CreateGraphicalElementEventArgs(CommandType.ChangeElementSize);
                args.GraphicalElement = baseShape.BpmnElement;

                var graphicalProperties = new PrireNor.PM.BusinessEntities.Common.GraphicalProperties();
                // A sub-process keeps its contracted size and its expanded size separately, plus
                // whether it is expanded.
                var subProcessShape = baseShape as SubProcessShape;

                if (subProcessShape != null)
                {
                    // Null when both stored and current are expanded with the same expanded size,
                    // or both are contracted; a change of expanded state always produces args.
                    if ((baseShape.BpmnElement.GraphicalProperties.Expanded && subProcessShape.Expanded &&
                        baseShape.BpmnElement.GraphicalProperties.ExpandedSize == subProcessShape.Size) ||
                        (!baseShape.BpmnElement.GraphicalProperties.Expanded && !subProcessShape.Expanded))
                    {
                        return null;
                    }

                    // Width and Height always hold the contracted size; the expanded size comes
                    // from the current size when expanded, otherwise from the shape's remembered
                    // ExpandedSize.
                    graphicalProperties.Width = subProcessShape.ContractedSize.Width;
                    graphicalProperties.Height = subProcessShape.ContractedSize.Height;
                    graphicalProperties.Expanded = subProcessShape.Expanded;

                    if (graphicalProperties.Expanded)
                    {
                        graphicalProperties.ExpandedWidth = subProcessShape.Width;
                        graphicalProperties.ExpandedHeight = subProcessShape.Height;
                    }
                    else
                    {

                        graphicalProperties.ExpandedWidth = subProcessShape.ExpandedSize.Width;
                        graphicalProperties.ExpandedHeight = subProcessShape.ExpandedSize.Height;
                    }
                }
                else
                {
                    // For other shapes only a different Size produces args.
                    if (baseShape.BpmnElement.GraphicalProperties.Size == baseShape.Size)
                        return null;

                    graphicalProperties.Width = baseShape.Width;
                    graphicalProperties.Height = baseShape.Height;
                }
                

                var textShape = this.GetTextShape(baseShape);
                if (textShape != null)
                {
                    // change TextLocation
                    if (!baseShape.BpmnElement.GraphicalProperties.TextLocation.IsEmpty)
                    {
                        graphicalProperties.TextLocation = textShape.Location;

                        // An unselected label keeps its offset from the shape's bottom centre, so
                        // it is moved by the shift of that point.
                        if (!textShape.Selected)
                        {

                            // The old size is the stored ExpandedSize when the sub-process is
                            // contracted now, or is expanded now and was stored expanded;
                            // otherwise the stored Size.
                            SizeF oldSize = baseShape.BpmnElement.GraphicalProperties.Size;
                            if (subProcessShape != null)
                            {
                                if (subProcessShape.Expanded)
                                {
                                    if ((baseShape.BpmnElement.GraphicalProperties.Expanded))
                                        oldSize = baseShape.BpmnElement.GraphicalProperties.ExpandedSize;
                                }
                                else
                                {
                                    oldSize = baseShape.BpmnElement.GraphicalProperties.ExpandedSize;
                                }
                            }
                            
                            // Example: stored X 100, width 80 (centre 140), Y 100, height 60
                            // (bottom 160); now width 120 and height 80 give centre 160 and bottom
                            // 180, so the label moves by (20,20).
                            float deltaX = baseShape.X + (baseShape.Width / 2) -
                                (baseShape.BpmnElement.GraphicalProperties.X + (oldSize.Width / 2));
                            float deltaY = ((baseShape.Y + baseShape.Height) - (baseShape.BpmnElement.GraphicalProperties.Y + oldSize.Height));

                            graphicalProperties.TextLocation = new PointF((textShape.X + deltaX), (textShape.Y + deltaY));
                        }
                    }
                }

                args.GraphicalProperties = graphicalProperties;

                return args;
            }

            // A resized label records its size on a clone of its owner's element, shape or
            // connector.
            var tShape = editableShape as TextShape;

            if (tShape != null && tShape.RelatedElement != null)
            {
                var args = this.CreateGraphicalElementEventArgs(CommandType.ChangeElementLocation);
                baseShape = tShape.RelatedElement as BaseShape;
                
                if (baseShape != null)
                {
                    args.GraphicalElement = (GraphicalElementBase)baseShape.BpmnElement.Clone();
                }
                else  
                {
                    var connectingShape = tShape.RelatedElement as ConnectingShape;
                    if (connectingShape != null)
                    {
                        args.GraphicalElement = (GraphicalElementBase)connectingShape.BpmnConnectingObject.Clone();
                    }
                }

                if (args.GraphicalElement != null)
                {
                    // Without a stored TextSize, the label's automatic size is computed on a copy,
                    // starting from the owner's size or TextShape.DefaultSize, then GetDefaultSize
                    // and GetSizeToFitText; a size is recorded only when the user's size differs
                    // from it.
                    if (args.GraphicalElement.GraphicalProperties.TextSize.IsEmpty)
                    {
                        // The clone is resized so the live label keeps its size.
                        var textShapeCp = (TextShape)tShape.Clone();

                        if (baseShape != null)
                        {
                            textShapeCp.Size = baseShape.Size;
                        }
                        else
                        {
                            textShapeCp.Size = TextShape.DefaultSize;
                        }

                        textShapeCp.Size = GetDefaultSize(textShapeCp);
                        textShapeCp.Size = GetSizeToFitText(textShapeCp);

                        if (tShape.Size != textShapeCp.Size)
                        {
                            args.GraphicalElement.GraphicalProperties.TextSize = tShape.Size;
                            return args;
                        }
                    }
                    else if (tShape.Size != args.GraphicalElement.GraphicalProperties.TextSize)
                    {
                        args.GraphicalElement.GraphicalProperties.TextSize = tShape.Size;
                        return args;
                    }
                }
            }

            // Null when nothing changed or the label has no owner.
            return null;
        }

        /// <summary>
        /// Called when [element text changed].
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// Instance containing the event data.
        /// </param>
        private void OnElementTextChanged(object sender, EventArgs e)
        {
            // A rename changes the element's properties (a clone with the new name).
            var args = this.CreateGraphicalElementEventArgs(CommandType.ChangeElementProperties);
            
            // The event may come from a label, whose owner shape is looked up, or from the shape
            // itself.
            BaseShape shape = null;
            var textShape = sender as TextShape;

            if (textShape != null)
            {
                shape = textShape.RelatedElement as BaseShape;
            }
            else
            {
                shape = sender as BaseShape;
            }

            // A sender that is neither a label nor a shape is ignored.
            if (shape == null && textShape == null)
                return;

            if (shape != null)
            {
                var baseElement = shape.BpmnElement;

                if (baseElement == null)
                    return;

                // When a label fired the event, its text is the new name.
                var newText = textShape != null ? textShape.Text : shape.Text;

                switch (baseElement.ElementType)
                {
                    case ElementType.TextAnnotation:
                        var textAnnotation = (TextAnnotation)((BaseElement)baseElement).Clone();

                        // Unchanged text yields no command.
                        if (String.Compare(newText, textAnnotation.Text.Content) == 0)
                            return;

                        textAnnotation.Text.Content = newText;

                        args.GraphicalElement = textAnnotation;
                        
                        break;

                    case ElementType.DataObject:
                        var dataObject = (DataObject)((BaseElement)baseElement).Clone();

                        var newTextObject = newText.Trim();
                        var strDataState = String.Empty;

                        // Text of the form "Name [State]" is split; e.g. "Order [approved]" has
                        // '[' at index 6, giving state Substring(7, 16-6-2 = 8) "approved" and
                        // name "Order".
                        int index = newTextObject.LastIndexOf("[");

                        // index > 0 means a text starting with '[' keeps the whole text as the
                        // name and an empty state.
                        if (newTextObject.EndsWith("]") && index > 0)
                        {
                            strDataState = newTextObject.Substring(index + 1, 
                                newTextObject.Length - index - 2)
                                    .Trim();

                            newTextObject = newTextObject.Substring(0, index).Trim();
                        }                        

                        // A command is made only when the name or the state differs from the
                        // stored ones.
                        if (newTextObject.CompareTo(dataObject.DisplayName) == 0 &&
                            strDataState.CompareTo(dataObject.DataState.DisplayName) == 0)
                        {
                            return;
                        }

                        dataObject.DisplayName = newTextObject;
                        dataObject.DataState.DisplayName = strDataState;

                        args.GraphicalElement = dataObject;

                        break;

                    case ElementType.DataStoreReference:
                        var dataStoreReference = (DataStoreReference)((BaseElement)baseElement).Clone();

                        var textDataStore = newText.Trim();
                        var textDataState = String.Empty;

                        // The store's text is split into name and state the same way as a data
                        // object's.
                        index = textDataStore.LastIndexOf("[");

                        if (textDataStore.EndsWith("]") && index > 0)
                        {
                            textDataState = textDataStore.Substring(index + 1,
                                textDataStore.Length - index - 2)
                                    .Trim();

                            textDataStore = textDataStore.Substring(0, index).Trim();
                        }

                        // The store's name and state are only written when the reference has a
                        // data store with a data state; otherwise the clone is sent as it was.
                        if (dataStoreReference.DataStore != null && dataStoreReference.DataStore.DataState != null)
                        {
                            if (textDataStore.CompareTo(dataStoreReference.DataStore.DisplayName) == 0 &&
                                textDataState.CompareTo(dataStoreReference.DataStore.DataState.DisplayName) == 0)
                            {
                                return;
                            }

                            dataStoreReference.DataStore.DisplayName = textDataStore;
                            dataStoreReference.DataStore.DataState.DisplayName = textDataState;
                        }

                        args.GraphicalElement = dataStoreReference;

                        break;

                    case ElementType.FormattedTextArtifact:
                        var textArtifact = (FormattedTextArtifact)((BaseElement)baseElement).Clone();

                        // Unchanged text yields no command.
                        if (String.Compare(newText, textArtifact.Text) == 0)
                            return;

                        textArtifact.Text = newText;

                        args.GraphicalElement = textArtifact;

                        break;

                    default:

                        var graphicalElement = (GraphicalElementBase)((BaseElement)baseElement).Clone();

                        if (String.Compare(newText, graphicalElement.DisplayName) == 0)
                            return;

                        // A participant rename that matches, ignoring case, the name of another
                        // participant in the diagram is refused and the shape's text reverts to
                        // the stored name.
                        if (baseElement.ElementType == ElementType.Participant)
                        {
                            var participant = (Participant)(object)baseElement;

                            foreach(var iParticipant in _editedDiagram.Participants)
                            {
                                // Reference comparison skips the participant being renamed.
                                if (iParticipant == participant)
                                    continue;

                                if (String.Compare(newText, iParticipant.DisplayName, true) == 0)
                                {
                                    shape.Text = participant.DisplayName;
                                    return;
                                }
                            }

                            // When the diagram holds only one process, a name matching another
                            // diagram in _model, ignoring case, is refused the same way.
                            if (_editedDiagram.IsOnlyOneProcess)
                            {
                                foreach (var openedDiagram in _model.Diagrams)
                                {
                                    if (openedDiagram == _editedDiagram)
                                        continue;

                                    if (String.Compare(newText, openedDiagram.DisplayName, true) == 0)
                                    {
                                        shape.Text = participant.DisplayName;
                                        return;
                                    }
                                }
                            }
                        }

                        graphicalElement.DisplayName = newText;
                        args.GraphicalElement = graphicalElement;

                        break;
                }
            }
            else
            {
                // Otherwise the label belongs to a connector, whose clone gets the new name.
                var connectingShape = textShape.RelatedElement as ConnectingShape;

                if (connectingShape == null)
                    return;

                if (connectingShape.BpmnConnectingObject == null)
                    return;

                if (textShape == null)
                    return;

                var connectingObject = (GraphicalElementBase)((BaseElement)connectingShape.BpmnConnectingObject).Clone();

                // Unchanged text yields no command.
                if (String.Compare(connectingObject.DisplayName, textShape.Text) == 0)
                    return;

                connectingObject.DisplayName = textShape.Text;
                args.GraphicalElement = connectingObject;
            }

            if (args.GraphicalElement != null)
                OnExecutingCommand(args);
        }

        /// <summary>
        /// Called when [lane text changed].
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The <see cref="PrireNor.PM.UI.Shapes20.LaneShapeEventArgs"/> instance containing the event data.
        /// </param>
        private void OnLaneTextChanged(object sender, LaneShapeEventArgs e)
        {
            // Lane renames arrive from a ParticipantShape, with the renamed lane carried in the
            // event args.
            var participantShape = sender as ParticipantShape;

            if (participantShape == null)
                return;

            var laneShape = e.LaneShape;

            if (laneShape == null || laneShape.BpmnElement == null)
                return;

            // The lane is cloned so the stored model is only changed when the command runs.
            var lane = (Lane)((BaseElement)laneShape.BpmnElement).Clone();

            // Unchanged text yields no command.
            if (String.Compare(laneShape.Text, lane.DisplayName) == 0)
                return;

            lane.DisplayName = laneShape.Text;

            // A rename changes the lane's properties, as an element's does.
            var args = this.CreateGraphicalElementEventArgs(CommandType.ChangeElementProperties);
            
            args.GraphicalElement = lane;

            this.OnExecutingCommand(args);
        }

        #endregion

        #endregion
    }
}
