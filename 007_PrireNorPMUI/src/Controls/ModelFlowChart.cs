/*
 * Adds editing behaviour on top of PictureFlowChart for BPMN diagrams: a pie menu and shape icons
 * over hovered shapes, smart alignment that snaps shapes to their connected neighbours, custom
 * resize and selection hooks, container selection, and docking of dragged connectors. Mouse
 * handling runs as a sequence. OnMouseDown records the press point, picks a resize target and
 * settles the start element. OnMouseMove draws previews (resize outline, alignment highlights,
 * connector docking) without changing the real shapes. OnMouseUp commits the resize, alignment or
 * docking and then clears the resize state. These steps share _activeElement, _resizableElement,
 * _mouseDownPoint and the base CurrentMouseElements. The virtual hooks (CanDock,
 * GetElementForCustomResize, GetElementForCustomSelection, UpdateResizableElement, ResizeElement,
 * RenderMovingElement, RenderShapeMovingConnector) do nothing or return false/null here, so those
 * features stay inert until a subclass overrides them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Crainiate.ERM4;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.UI.Logic;
using PrireNor.PM.UI.Pie;
using PrireNor.PM.UI.Shapes20;
using Port = PrireNor.PM.UI.Shapes20.Port;

namespace PrireNor.PM.UI.Controls
{
	/// <summary>
	/// Abstract, so a subclass must supply the docking rules and the custom resize and selection
	/// logic through the protected virtual hooks.
	/// </summary>
	public abstract class ModelFlowChart : PictureFlowChart
	{
		#region Constants
		/// <summary>
		/// Snap tolerance in diagram units; a gap must be strictly below it. For example, centres
		/// at Y 100 and Y 115 (gap 15) snap, while a gap of exactly 16 does not.
		/// </summary>
		private const int SmartAlignMaxDifference = 16;
		#endregion Constants

		#region Event Declarations
		/// <summary>
		/// Raised from OnPieMenuIconMouseDown after the pie menu's shape has been made the
		/// selection.
		/// </summary>
		public event EventHandler<ItemEventArgs<PieMenuIcon>> PieMenuIconClick;
		#endregion Event Declarations

		#region Fields
		/// <summary>
		/// Checked by every smart-align entry point; when false, no shape is moved and
		/// GetElementsToAlignWith returns an empty list.
		/// </summary>
		private bool _useSmartAlign = true;
		private IShapeFactory _shapeFactory;
		private PieMenu _pieMenu;
		private BpmnEditionPieMenuIconController _bpmnPieMenuIconFactory;
		private PresentationActionsPieMenuIconController _actionPieMenuIconFactory;
		private ViewMode _viewMode;
		private bool _showPresentationActions;
		private ShapeIconController _shapeIconController;
		/// <summary>
		/// Element the user is working on. It is set by mouse presses, by SelectElement and by
		/// OnElementMouseUp, and reset to null by diagram mouse-up, removal, Clear and
		/// ClearSelection. MoveConnector only acts when this is a ConnectingShape.
		/// </summary>
		private Element _activeElement;
		/// <summary>
		/// Snapshot taken by CaptureSelection; RestoreSelection copies it back and then nulls it,
		/// so each capture can be restored only once.
		/// </summary>
		private Element _capturedActiveElement;
		/// <summary>
		/// Shape being custom-resized. It is set on a left press in edit mode when
		/// GetElementForCustomResize finds one, and cleared at the end of every OnMouseUp. While it
		/// is set, OnMouseMove draws only the resize preview.
		/// </summary>
		private BaseShape _resizableElement;
		/// <summary>
		/// Diagram point of the last press that did not land on a pie icon. MoveConnector measures
		/// the drag distance from it.
		/// </summary>
		private PointF _mouseDownPoint;
		#endregion Fields

		#region Constructors
		/// <summary>
		/// The pie menu and the shape icon controller both repaint through Control_Invalidated, so
		/// their redraws are skipped while the chart is suspended. Both are owned here and disposed
		/// in Dispose.
		/// </summary>
		public ModelFlowChart (ModelerRuntime modelerRuntime) : base (modelerRuntime)
		{
			this._shapeFactory = this.ModelerRuntime.CreateShapeFactory ();
			this._pieMenu = new PieMenu ();
			this._pieMenu.Increment = 19;
			this._pieMenu.IconsSize = new SizeF (20, 20);
			this._pieMenu.IconMouseDown += this.OnPieMenuIconMouseDown;
			this._pieMenu.Invalidated += this.Control_Invalidated;

			this._shapeIconController = new ShapeIconController (this);
			this._shapeIconController.Invalidated += this.Control_Invalidated;
			this._shapeIconController.ShapeIconClick += this.ShapeIconController_IconClick;
		}
		#endregion Constructors

		#region Properties
		[System.ComponentModel.Browsable (false)]
		public Element ActiveElement {
			get { return this._activeElement; }
		}

		[System.ComponentModel.Browsable (false)]
		public PieMenu PieMenu {
			get { return this._pieMenu; }
		}

		[System.ComponentModel.Browsable (false)]
		[System.ComponentModel.DesignerSerializationVisibility (System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		public bool ShowPresentationActions {
			get { return this._showPresentationActions; }
		}
		
		[System.ComponentModel.Description ("Gets or sets a bool value indicating if Smart Align must be used"), 
		System.ComponentModel.Category ("Behavior"), 
		System.ComponentModel.DefaultValue (true)]
		public bool UseSmartAlign {
			get { return this._useSmartAlign; }
			set { this._useSmartAlign = value; }
		}

		public ViewMode ViewMode {
			get { return this._viewMode; }
			set { this._viewMode = value; }
		}

		/// <summary>
		/// True only in Edition mode on a chart that is not read-only. It gates the resize
		/// handling, the move previews and every commit step in OnMouseUp.
		/// </summary>
		protected bool CanEdit {
			get { return this._viewMode == ViewMode.Edition && !this.IsReadOnly; }
		}

		protected IShapeFactory ShapeFactory {
			get { return this._shapeFactory; }
		}

		protected ShapeIconController ShapeIconController {
			get { return this._shapeIconController; }
		}

		protected BaseShape ResizableElement {
			get { return this._resizableElement; }
		}
		#endregion Properties

		#region Methods

		/// <summary>
		/// Stores the active element next to the base selection snapshot so that RestoreSelection
		/// can bring back both.
		/// </summary>
		public override void CaptureSelection ()
		{
			base.CaptureSelection ();

			this._capturedActiveElement = this._activeElement;
		}

		/// <summary>
		/// Removes each element individually before the base clear, all between Suspend and Resume.
		/// Resetting the pie menu shape and the active element afterwards leaves no reference to a
		/// removed element.
		/// </summary>
		public override void Clear ()
		{
			this.Suspend ();
			this.SelectElements (false);
			List<Element> elements = this.Elements;
			
			foreach (Element element in elements) {
				RemoveElement (element);
			}
			
			base.Clear ();
			PieMenu.Shape = null;
			this._activeElement = null;
			this.Resume ();
		}
		
		/// <summary>
		/// Unlike Clear, this keeps the elements: it drops the active element, hides the pie menu
		/// and deselects everything.
		/// </summary>
		public void ClearSelection ()
		{
			this._activeElement = null;
			PieMenu.Visible = false;
			SelectElements (false);
		}

		/// <summary>
		/// Snaps the shape by the smallest gap to a connected neighbour, handling the X and Y axes
		/// separately. Only sequence flows that do not connect events, and associations, are used,
		/// and only when their far end is docked to a BaseShape. For each axis the gap to the
		/// nearest neighbour below SmartAlignMaxDifference is kept with its sign. For example, own
		/// port at Y 110 and neighbour at Y 100 gives -10, so Location.Y drops by 10.
		/// OnElementsInvalid is raised only if the location actually changed.
		/// </summary>
		public void DoSmartAlign (BaseShape shape)
		{
			if (shape == null || !this._useSmartAlign || IsReadOnly) {
				return;
			}

			// SmartAlign in InConnectors
			List<ConnectingShape> connectors = new List<ConnectingShape> ();
			connectors.AddRange (shape.InConnectors.FindAll (c => {
															return ((c.BpmnConnectingObjectType == ConnectingObjectType.SequenceFlow && c.IsConnectingEvent == false) ||
															  c.BpmnConnectingObjectType == ConnectingObjectType.Association) &&
																		c.Start.DockedElement is BaseShape;
													 }));

			// SmartAlign in OutConnectors
			connectors.AddRange (shape.OutConnectors.FindAll (c => {
															return ((c.BpmnConnectingObjectType == ConnectingObjectType.SequenceFlow && c.IsConnectingEvent == false) ||
															  c.BpmnConnectingObjectType == ConnectingObjectType.Association) &&
																		c.End.DockedElement is BaseShape;
													 }));

			if (connectors.Count > 0) {
				PointF neighborPointY = PointF.Empty;
				PointF neighborPointX = PointF.Empty;
				float diferenceY = SmartAlignMaxDifference;
				float diferenceX = SmartAlignMaxDifference;
				PointF originalPointInConnector, originalPointOutConnector;
				foreach (ConnectingShape connector in connectors) {
					// Works out which end of the connector belongs to this shape. That end's port,
					// or the shape's centre when there is no port, is the point being aligned; the
					// opposite end's port or shape centre is the target.
					if (connector.Start.DockedElement == shape) {
						if (connector.Start.Port != null) {
							originalPointInConnector = connector.Start.Port.Location;
						} else {
							originalPointInConnector = shape.Center;
						}

						if (connector.End.Port != null) {
							originalPointOutConnector = connector.End.Port.Location;
						} else {
							originalPointOutConnector = connector.End.Shape.Center;
						}
					} else {
						if (connector.End.Port != null) {
							originalPointInConnector = connector.End.Port.Location;
						} else {
							originalPointInConnector = shape.Center;
						}

						if (connector.Start.Port != null) {
							originalPointOutConnector = connector.Start.Port.Location;
						} else {
							originalPointOutConnector = connector.Start.Shape.Center;
						}
					}

					// diferenceY starts at the tolerance and shrinks to each better match, so
					// after the loop it holds the smallest qualifying Y gap. The sign makes the
					// later addition move the shape toward the neighbour.
					if (Math.Abs (originalPointInConnector.Y - originalPointOutConnector.Y) < Math.Abs (diferenceY)) {
						neighborPointY = originalPointOutConnector;
						diferenceY = Math.Abs (originalPointInConnector.Y - originalPointOutConnector.Y);
						if (originalPointInConnector.Y > originalPointOutConnector.Y) {
							diferenceY *= -1;
						}
					}

					if (Math.Abs (originalPointInConnector.X - originalPointOutConnector.X) < Math.Abs (diferenceX)) {
						neighborPointX = originalPointOutConnector;
						diferenceX = Math.Abs (originalPointInConnector.X - originalPointOutConnector.X);
						if (originalPointInConnector.X > originalPointOutConnector.X) {
							diferenceX *= -1;
						}
					}

				}


				// Both axes are applied to one copy of the location, so a single assignment moves
				// the shape diagonally when both axes snapped.
				PointF newLocation = shape.Location;
				if (!neighborPointY.IsEmpty && diferenceY != 0) {
					newLocation.Y += diferenceY;
				}
				if (!neighborPointX.IsEmpty && diferenceX != 0) {
					newLocation.X += diferenceX;
				}

				if (shape.Location != newLocation) {
					shape.Location = newLocation;

					List<Element> elementsInvalid = new List<Element> ();
					elementsInvalid.Add (shape);
					
					this.OnElementsInvalid (elementsInvalid);
					elementsInvalid.Clear ();
				}
			}
		}

		/// <summary>
		/// Compares centres and snaps each axis independently when the gap is under
		/// SmartAlignMaxDifference. For example, centres (50,100) and (300,108) give a Y gap of 8,
		/// so Location.Y rises by 8, while the X gap of 250 is left alone; the method returns true.
		/// It also returns true when the centres already match, because a zero gap still qualifies.
		/// The shape passed in is modified, so callers that only preview must pass a clone.
		/// </summary>
		public bool DoSmartAlign (BaseShape shape, BaseShape neighborShape)
		{
			if (shape == null || neighborShape == null || !this._useSmartAlign || IsReadOnly) {
				return false;
			}

			PointF originalPoint = shape.Center;
			PointF neighborPoint = neighborShape.Center;
			PointF newLocation = shape.Location;
			bool hasSmartAlign = false;

			if (Math.Abs (originalPoint.Y - neighborPoint.Y) < SmartAlignMaxDifference) {
				newLocation.Y += neighborPoint.Y - originalPoint.Y;
				hasSmartAlign = true;
			}

			if (Math.Abs (originalPoint.X - neighborPoint.X) < SmartAlignMaxDifference) {
				newLocation.X += neighborPoint.X - originalPoint.X;
				hasSmartAlign = true;
			}
			
			if (hasSmartAlign) {
				shape.Location = newLocation;
			}

			return hasSmartAlign;
		}

		/// <summary>
		/// Picks a participant (pool) shape for the given shape and may line up their left edges.
		/// The returned participant is the chosen candidate whether or not a move happened. The
		/// result is null when nothing qualifies or smart align is off or read-only.
		/// </summary>
		public BaseShape DoSmartAlignParticipant (BaseShape shape)
		{
			BaseShape moveableParticipantShape = null;
			if (shape == null || !this._useSmartAlign || IsReadOnly) {
				return null;
			}
			PointF originalPoint = shape.Location;

			// Get the nearest participant shape
			float difference = 100;
			foreach (System.Collections.DictionaryEntry item in this.Shapes) {
				BaseShape participantShape = item.Value as BaseShape;
				if (participantShape != null) {
					ParticipantShape neighborParticipantShape = participantShape as PrireNor.PM.UI.Shapes20.ParticipantShape;
					if (neighborParticipantShape != null) {
						float newDifference = Math.Abs (neighborParticipantShape.Center.Y - shape.Center.Y);
						float neighborParticipantHeight = neighborParticipantShape.Height;
						if (shape.Height > neighborParticipantShape.Height)
							neighborParticipantHeight = shape.Height;
						// The allowed gap widens by the larger of the two heights and narrows by
						// the difference of their half-heights. For example, shape height 40 and
						// participant height 200 give 100 + 200 - 80 = 220, so a centre gap of 60
						// is accepted and becomes the new bound.
						if (newDifference < difference + neighborParticipantHeight - Math.Abs (neighborParticipantShape.Height * 0.5 - shape.Height * 0.5)) {
							difference = newDifference;
							moveableParticipantShape = neighborParticipantShape;
						}
					}
				}
			}

			// SmartAlign
			if (moveableParticipantShape != null) {
				bool moveParticipant = false;
				RectangleF originalRectangle = shape.Rectangle;
				RectangleF neighborRectangle = moveableParticipantShape.Rectangle;
				// X Axis
				if (Math.Abs (originalRectangle.X - neighborRectangle.X) < SmartAlignMaxDifference
						&& (!(neighborRectangle.IntersectsWith (originalRectangle)))) {
					originalPoint.X += neighborRectangle.X - originalRectangle.X;
					moveParticipant = true;
				}

				if (moveParticipant) {
					shape.Location = originalPoint;
				}
			}
			return moveableParticipantShape;
		}

		/// <summary>
		/// Restores the active element saved by CaptureSelection; if no capture was taken, this
		/// sets it to null.
		/// </summary>
		public override void RestoreSelection ()
		{
			base.RestoreSelection ();

			this._activeElement = this._capturedActiveElement;
			this._capturedActiveElement = null;
		}
		#endregion Methods

		#region Protected methods

		/// <summary>
		/// Default refuses every connection, so ConnectElementsMouseUp never docks connector ends
		/// unless a subclass allows it.
		/// </summary>
		protected virtual bool CanDock (ConnectingObjectType connectingType, Element sourceElement, Element targetElement)
		{
			return false;
		}

		/// <summary>
		/// Overload used for connecting-event shapes; ConnectElementsMouseUp chooses between the
		/// two overloads by IsConnectingEvent.
		/// </summary>
		protected virtual bool CanDock (ConnectingEventShape connectingEventShape, Element sourceElement, Element targetElement)
		{
			return false;
		}

		/// <summary>
		/// Aligns flowObjectShape against the far end of each plain sequence flow, skipping
		/// ConnectingEventShape connectors, and returns the neighbours that produced a snap. Each
		/// call to DoSmartAlign moves flowObjectShape, so later neighbours are compared with the
		/// position already adjusted. This is why RenderMovingFlowObject passes a clone and
		/// OnMouseUp passes the drag's UpdateElement. Either connector list may be null.
		/// </summary>
		protected List<Element> GetElementsToAlignWith (FlowObjectShape flowObjectShape, List<ConnectingShape> inConnectors, List<ConnectingShape> outConnectors)
		{
			List<Element> alignedElements = new List<Element> ();
			if (flowObjectShape == null || !this._useSmartAlign || IsReadOnly) {
				return alignedElements;
			}
			
			if (inConnectors != null) {
				foreach (ConnectingShape connector in inConnectors) {
                    if (!(connector is ConnectingEventShape))
                    {
                        FlowObjectShape startShape = connector.Start.DockedElement as FlowObjectShape;
                        if (startShape != null && connector.BpmnConnectingObjectType == ConnectingObjectType.SequenceFlow
                            && this.DoSmartAlign(flowObjectShape, startShape))
                        {
                            alignedElements.Add(startShape);
                        }
                    }
				}
			}
			
			if (outConnectors != null) {
				foreach (ConnectingShape connector in outConnectors) {
                    if (!(connector is ConnectingEventShape))
                    {
                        FlowObjectShape endShape = connector.End.DockedElement as FlowObjectShape;
                        if (endShape != null && connector.BpmnConnectingObjectType == ConnectingObjectType.SequenceFlow
                            && this.DoSmartAlign(flowObjectShape, endShape))
                        {
                            alignedElements.Add(endShape);
                        }
                    }
				}
			}
			
			return alignedElements;
		}

		/// <summary>
		/// Hook that returns the shape to resize at a diagram point and may set the cursor to show.
		/// Returning null disables custom resize, and OnMouseMove then falls back to SizeNWSE only
		/// when a shape is returned without a cursor.
		/// </summary>
		protected virtual BaseShape GetElementForCustomResize (PointF diagramPoint, ref Cursor cursor)
		{
			return null;
		}

		/// <summary>
		/// Hook that returns an element to select at a point not covered by any selectable; null
		/// means no custom selection.
		/// </summary>
		protected virtual Element GetElementForCustomSelection (PointF diagramPoint)
		{
			return null;
		}

		protected override void OnDiagramMouseDown (MouseEventArgs e)
		{
			base.OnDiagramMouseDown (e);
			
			// A press on the diagram background always hides the pie menu.
			this._pieMenu.Visible = false;
		}

		protected override void OnDiagramMouseUp (MouseEventArgs e)
		{
			base.OnDiagramMouseUp (e);
			// Releasing over the background forgets the active element; Refresh redraws the chart
			// without it.
			this._activeElement = null;
			this.Refresh ();
		}

		/// <summary>
		/// The tooltip is set on every enter: the open-subprocess hint appears only for
		/// subprocesses in Simulating mode, and every other element gets an empty tooltip. The pie
		/// menu follows any hovered shape that supports it. Its icons show when that shape is the
		/// only selected element, or whenever the chart is not in Edition mode.
		/// </summary>
		protected override void OnElementEnter (Element element)
		{
			base.OnElementEnter (element);

			if (this._viewMode == ViewMode.Simulating
				&& element is SubProcessShape) {
				element.Tooltip = Resources.UI.TooltipInformation.Tooltip_OpenSubProcess;
			} else {
				element.Tooltip = string.Empty;
			}

			BaseShape baseShape = element as BaseShape;
			if (baseShape != null && baseShape.SupportsPieMenu) {
				// Suspend and Resume bracket the shape change, icon toggle and visibility change.
				PieMenu.Suspend ();
				if (PieMenu.Shape != baseShape) {
					PieMenu.Shape = baseShape;
				}
				
				if (baseShape.Selected && GetSelectedElements ().Count == 1 
				      || this._viewMode != ViewMode.Edition) {
					PieMenu.ShowIcons = true;	
				} else {
					PieMenu.ShowIcons = false;
				}
				
				PieMenu.Visible = true;
				
				PieMenu.Resume ();
			}
		}

		protected override void OnElementInvalid (Element element)
		{
			base.OnElementInvalid (element);

			// In Edition mode, an invalidated element that the pie menu is attached to is
			// reassigned to the pie menu as a Shape.
			if (element == PieMenu.Shape
			    && this._viewMode == ViewMode.Edition) {
				PieMenu.Shape = element as Shape;
			}
		}

		protected override void OnElementMouseDown (Element element, MouseEventArgs e)
		{
			base.OnElementMouseDown (element, e);
			
			// Outside Edition mode the icon state set on hover in OnElementEnter is kept. In
			// Edition mode, only a left press on the pie's own shape with one element selected
			// shows the icons.
			if (this._viewMode == ViewMode.Edition) {
				if (element == PieMenu.Shape && e.Button == MouseButtons.Left 
				    && GetSelectedElements ().Count == 1) {
					PieMenu.ShowIcons = true;
				} else {
					PieMenu.ShowIcons = false;
				}
			}
		}

		protected override void OnElementMouseUp (Element element, MouseEventArgs e)
		{
			base.OnElementMouseUp (element, e);

			// Sets the active element from the selection: several selected gives null, exactly one
			// gives that one. With none selected, a container, lane or milestone under the mouse
			// still becomes active. Any other element with no selection leaves the active element
			// unchanged.
			List<Element> elements = this.GetSelectedElements ();
			if (elements.Count > 1) {
				this._activeElement = null;
			}
			  else if (elements.Count == 1 || element is IContainerShape 
			           || element is LaneShape || element is MilestoneShape) {
                if (elements.Count == 1)
                {
                    // The loop with break takes the single entry of the one-element list.
                    foreach (Element selectedElement in elements)
                    {
                        this._activeElement = selectedElement;
                        break;
                    }
                } else
                {
                    this._activeElement = element;
                }
			}

			// Subclasses are notified only on left-button releases that leave something selected.
			if (e.Button == MouseButtons.Left
			    && elements.Count > 0) {
				this.OnElementsInvalid (elements);
			}
		}

		protected override void OnElementRemoved (Element element)
		{
			// Deselects the removed element, clears the active element and hides the pie menu, so
			// none of them keeps pointing at it.
			base.OnElementRemoved (element);
			if (element is ISelectable) {
				(element as ISelectable).Selected = false;
			}
			this._activeElement = null;
			PieMenu.Visible = false;
		}

		/// <summary>
		/// Hook with an empty default. It is called by DoSmartAlign with the moved shape and by
		/// OnElementMouseUp with the current selection.
		/// </summary>
		protected virtual void OnElementsInvalid (List<Element> selectedElements)
		{}

		protected override void OnMouseDown (MouseEventArgs e)
		{
			// A press on a pie menu icon is the icon's
			if (this.PieMenu.IsMouseDown (this.PointToDiagram (e))) {
				return;
			}

			// Recorded before the Shift check, so a Shift-click also moves the origin that
			// MoveConnector measures from.
			this._mouseDownPoint = this.PointToDiagram (e);
			// A Shift left-click on an element toggles or adds it here and skips all other press
			// handling, including the base class.
			if (SelectElementsWithShiftKey (e)) {
				return;
			}
			
			PointF diagramPoint = this.PointToDiagram (e);
			// Presentation mode bypasses the base press handling. A clicked element on the current
			// layer is deselected, so clicks in presentations leave no selection.
			if (this.ViewMode == ViewMode.Presentation) {
				this.UpdateMouseStartElement (e);
				if (this.CurrentMouseElements.MouseStartElement != null && this.CurrentMouseElements.MouseStartElement.Layer == this.Layers.CurrentLayer) {
					this.CurrentMouseElements.MouseStartSelectable.Selected = false;
				}
			} else {
				// The resize target is chosen before base.OnMouseDown and selected without
				// scrolling. Any other button, or a chart that cannot be edited, drops a resize in
				// progress and its outline.
				if (e.Button == System.Windows.Forms.MouseButtons.Left && this.CanEdit) {
					Cursor cursor = null;
					this._resizableElement = this.GetElementForCustomResize (diagramPoint, ref cursor);
					if (this._resizableElement != null) {
						this.SelectElement (this._resizableElement, false);
					}
				} else {
					this._resizableElement = null;
					this.RenderDesign.DecorationPath = null;
				}

				base.OnMouseDown (e);

				// Outside Edition mode, the element under the pointer becomes active even when it
				// is not selectable.
				if (this._viewMode != ViewMode.Edition) {
					Element element = this.ElementFromPoint (e.X, e.Y);
					this._activeElement = element;
				} else {
					// A press on a port is redirected to its parent shape, which is selected and
					// becomes the mouse start element, so the drag moves the shape.
					Port port = this.CurrentMouseElements.MouseStartSelectable as Port;
					if (port != null) {
						Element parent = port.Parent as Element;
						if (parent != null) {
							this.SelectElement (parent, false);
							this.SetMouseStartElement (parent);
						}
					}
                    
					if (e.Button == MouseButtons.Left) {
						// Ctrl-clicks skip container handling, so Ctrl can pick a container
						// without selecting or deselecting its contents.
						if ((Control.ModifierKeys & Keys.Control) == 0) {
							BaseShape mouseStartShape = this.CurrentMouseElements.MouseStartSelectable as BaseShape;
							if (mouseStartShape != null) {
								this.HandleContainerMouseDown (mouseStartShape, diagramPoint);
							}
						}
						
						if (this.CurrentMouseElements.MouseStartSelectable is Shape) {
							// Move connectors to top of layer
							foreach (Connector connector in Lines.Values) {
								this.Layers.CurrentLayer.Elements.SetOrder (connector, 0);
							}
						}
					}
					
					// With no selectable under the pointer, custom selection is tried, but only
					// when no resize target was found.
					if (this.CurrentMouseElements.MouseStartSelectable == null) {
						// Check for resize
						if (this._resizableElement == null) {
							// Check for select
							Element element = this.GetElementForCustomSelection (diagramPoint);
							if (element != null) {
								this.SelectElement (element, false);
								this.SetMouseStartElement (element);
								
								BaseShape baseShape = element as BaseShape;
								if (baseShape != null && e.Button == MouseButtons.Left) {
									this.HandleContainerMouseDown (baseShape, diagramPoint);
								}
								
								// The early return skips the final else branch; SelectElement has
								// already made the element active when at most one element is
								// selected.
								this.Refresh ();
								return;
							}
						}
					} else {
						this._activeElement = this.CurrentMouseElements.MouseStartSelectable as Element;
					}
				}
			}
		}

		/// <summary>
		/// Hovering a pie menu icon or a shape icon shows a hand and stops all other move handling.
		/// While a custom resize is running, the resize is previewed on a clone through
		/// UpdateResizableElement and RenderActionShape, and the real shape is left unchanged until
		/// OnMouseUp.
		/// </summary>
		protected override void OnMouseMove (MouseEventArgs e)
		{
			PointF diagramPoint = this.PointToDiagram (e);

			// Verify if the mouse is over a pie menu icon or a shape icon
			if (this.PieMenu.IsMouseMove (diagramPoint)
			    || this._shapeIconController.IsMouseMove (diagramPoint)) {
				this.Cursor = Cursors.Hand;
				return; 
			}

			this.Cursor = Cursors.Default;

			if (this._resizableElement != null && this.CanEdit) {
				BaseShape resizableShape = (BaseShape) this._resizableElement.Clone ();
				this.UpdateResizableElement (resizableShape, diagramPoint);
				this.RenderActionShape (resizableShape, null);
				
				return;
			}

			bool isConnectorPoint = false;
			// With more than one line selected, pointing at a connector's bend or end point handle
			// skips the base move handling, except in Simulating mode.
			if (this.CurrentMouseElements.MouseMoveElement is Connector && this.GetSelectedLines ().Count > 1) {
				Handle mouseMoveHAndle = this.CurrentMouseElements.MouseMoveElement.Handle (this.PointToDiagram (e));
				if (mouseMoveHAndle.Type == HandleType.ConnectorPoint
				    || mouseMoveHAndle.Type == HandleType.ConnectorPointEnd) {
					isConnectorPoint = true;
				}
			}

			if (!isConnectorPoint || this._viewMode == ViewMode.Simulating) {
				base.OnMouseMove (e);
			}
			
			// In Simulating mode any element under the pointer shows a hand, and Presentation mode
			// always shows the default cursor. Both settings replace any cursor the base class
			// set.
			if (this._viewMode == ViewMode.Simulating) {
				// Change the mouse to hand when it is over a shape
				Element element = this.ElementFromPoint (e);
				if (element != null) {
					this.Cursor = Cursors.Hand;
				} else {
					this.Cursor = Cursors.Default;
				}
			} else if (this._viewMode == ViewMode.Presentation) {
				this.Cursor = Cursors.Default;
			}
			
			// When there is no mouse button down
			if (e.Button == MouseButtons.None) {
				if (this.CanEdit) {
					if (this.CurrentMouseElements.MouseMoveElement != null) {
						Handle mouseMoveHAndle = this.CurrentMouseElements.MouseMoveElement.Handle (this.PointToDiagram (e));
						// A cutout handle on the hovered element shows a hand and skips the custom
						// resize and selection cursors.
						if (mouseMoveHAndle.Type == HandleType.Cutout) {
							this.Cursor = Cursors.Hand;
							return;
						}
					} else {
						// Custom resize gets the cursor first, before any object selection
						Cursor elementCursor = null;
						Element element = this.GetElementForCustomResize(diagramPoint, ref elementCursor);
						if (element != null) {
							// Cursor was not set, use default resize
							if (elementCursor != null) {
								this.Cursor = elementCursor;
							} else {
								this.Cursor = Cursors.SizeNWSE;
							}
							return;						
						}
						
						element = this.GetElementForCustomSelection (diagramPoint);
						if (element != null) {
							this.Cursor = Cursors.SizeAll;
							return;
						}
					}
				}
			} else { // for left mouse button
				// During a left drag from the background, containers that fully enclose the rubber
				// band are deselected. A drag from a selectable previews the move, but not while a
				// custom resize is running or when the chart cannot be edited.
				if (e.Button == MouseButtons.Left) {
					if (this.CurrentMouseElements.MouseStartSelectable == null) {
						this.UnSelectContainersOnSelectionRectangle ();
					} else {
						if (this.ResizableElement == null && this.CanEdit) {
							// A lone flow object gets the smart-align preview; all other moves go
							// to the RenderMovingElement hook.
							if (this.CurrentMouseElements.MouseStartElement is FlowObjectShape
							    && this.GetSelectedElements ().Count == 1) {
								this.RenderMovingFlowObject ();
							} else {
								this.RenderMovingElement (diagramPoint);
							}
						}
					}
					
					if (this.CurrentMouseElements.MouseMoveElement is Connector || this._activeElement is Connector) {
						// The whole-connector move runs only while the cursor is SizeAll.
						if (this.Cursor == Cursors.SizeAll) {
							this.MoveConnector (diagramPoint);	
						}
					}
					
					// moving a line, no connector point
					if (this.CurrentMouseElements.MouseStartElement is Connector && this.CanEdit) {
						this.RenderMovingConnector (diagramPoint);
					}
				}
			}
		}

		/// <summary>
		/// In edit mode a left release commits one of three actions, chosen in order: a custom
		/// resize, smart alignment of a single dragged flow object, or docking of a single dragged
		/// connector. The decoration outline and resize target are cleared for every release,
		/// whatever the mode or button, before the base handling runs.
		/// </summary>
		protected override void OnMouseUp (MouseEventArgs e)
		{
			PointF diagramPoint = this.PointToDiagram (e);
			
			if (this.CanEdit && e.Button == MouseButtons.Left) {
				if (this._resizableElement != null) {
					BaseShape resizeElement = (BaseShape) this._resizableElement.Clone ();
					this.UpdateResizableElement (resizeElement, diagramPoint);
					// ResizeElement is called only when the final size differs, so a click on a
					// resize handle without a drag changes nothing.
					if (resizeElement.Size != this._resizableElement.Size) {
						this.ResizeElement (resizeElement.Size);
					}
				} else if (this.CurrentMouseElements.MouseStartElement is FlowObjectShape 
				           && this.GetSelectedElements ().Count == 1) {
					FlowObjectShape shape = (FlowObjectShape)this.CurrentMouseElements.MouseStartElement;
					FlowObjectShape flowObjectUpdateShape = shape.UpdateElement as FlowObjectShape;
					if (flowObjectUpdateShape != null) {
						// Aligns the dragged copy (UpdateElement) against its neighbours before
						// base.OnMouseUp runs; the list of matched neighbours is not used here.
						GetElementsToAlignWith (flowObjectUpdateShape, shape.InConnectors, shape.OutConnectors);
					}
				} else if (this.CurrentMouseElements.MouseStartElement is ConnectingShape
				           && this.GetSelectedLines ().Count == 1 && this.CurrentMouseElements.MouseStartOrigin == null) {
					this.ConnectElementsMouseUp (diagramPoint);
				}
			}
		
			this.RenderDesign.DecorationPath = null;
			this._resizableElement = null;
			base.OnMouseUp (e);
		}

		protected virtual void OnPieMenuIconMouseDown (PieMenuIcon icon)
		{
			// The icons are the pie shape's: outside edit mode they show on hover, so a press on
			// one selects that shape alone.
			if (PieMenu.Shape != null && !PieMenu.Shape.Selected) {
				this.SelectElements (false);
				this.SelectElement (PieMenu.Shape, false);
			}

			// Subscribers get the pressed icon; the pie menu shape is selected by this point,
			// unless it was null.
			if (this.PieMenuIconClick != null) {
				this.PieMenuIconClick (this, new ItemEventArgs<PieMenuIcon> (icon));
			}
		}

		protected virtual void OnShapeIconClick (ItemEventArgs<ShapeIcon> e)
		{}

		/// <summary>
		/// Each call replaces the highlight list, so earlier highlights disappear. The shape's path
		/// is translated by its X and Y, so the outline is drawn at the shape's position in the
		/// diagram. A null shape draws highlights only and keeps the current decoration.
		/// </summary>
		protected void RenderActionShape (Shape actionShape, Element[] highlightedElements)
		{
			this.RenderDesign.Highlights = new RenderList ();
			if (highlightedElements != null && highlightedElements.Length > 0) {
				this.RenderDesign.Highlights.AddRange (highlightedElements);
			}

			if (actionShape != null) {
				this.RenderDesign.DecorationPath = actionShape.GetPath ();
				using (System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix ()) {
					matrix.Translate (actionShape.X, actionShape.Y);
					this.RenderDesign.DecorationPath.Transform (matrix);
				}
			}
			
			this.Invalidate ();
		}

		/// <summary>
		/// Hook for previewing a connector whose ends lie over different elements; either element
		/// may be null.
		/// </summary>
		protected virtual void RenderShapeMovingConnector (ConnectingShape connectingShape, 
		                                                   Element sourceElement, Element targetElement)
		{
		}

		protected virtual void RenderMovingElement (PointF diagramPoint)
		{
			
		}

		protected virtual void ResizeElement (SizeF newSize)
		{}

		/// <summary>
		/// Only BaseShape and ConnectingShape elements are marked selected, and scrolling happens
		/// only when requested. The element becomes active only when at most one element is
		/// selected afterwards, which keeps the active element null during a multi-selection.
		/// </summary>
		protected virtual void SelectElement (Element element, bool scrollToElement)
		{
			BaseShape baseShape = element as BaseShape;
			if (baseShape != null) {
				baseShape.Selected = true;
				if (scrollToElement) {
					this.ScrollToElement (baseShape);
				}
			} else {
				ConnectingShape connectingShape = element as ConnectingShape;
				if (connectingShape != null) {
					connectingShape.Selected = true;
					if (scrollToElement) {
						this.ScrollToElement (connectingShape);
					}
				}
			}
			
			if (this.GetSelectedElements ().Count <= 1) {
				this._activeElement = element;	
			}
		}

		/// <summary>
		/// Changes only the start element, keeping the rest of the current mouse state, and passes
		/// the result to SetMouseElements.
		/// </summary>
		protected void SetMouseStartElement (Element element)
		{
			Diagram.MouseElements mouseElements = this.CurrentMouseElements;
			mouseElements.MouseStartElement = element;
			
			this.SetMouseElements (mouseElements);
		}

		/// <summary>
		/// Hook that applies the pointer position to a clone of the resize target; OnMouseMove and
		/// OnMouseUp both read the clone's new size.
		/// </summary>
		protected virtual void UpdateResizableElement (BaseShape resizeShape, PointF mouseLocation)
		{
		}
		#endregion Protected methods

		#region Private method

		/// <summary>
		/// Releasing on a cutout handle skips docking. Otherwise, with exactly one line and no
		/// shapes selected, the elements under the updated connector's first and last points
		/// (rounded to whole units) are found. Each end is docked to a port or shape when the
		/// CanDock overload allows it. When only one end docks, the free end is fixed at the
		/// dragged point. For example, start over a task and end over empty canvas gives
		/// Start.Shape set to the task and End.Location set to LastPoint.
		/// </summary>
		private void ConnectElementsMouseUp (PointF diagramPoint)
		{
			if (this.CurrentMouseElements.MouseMoveElement != null) {
				Handle mouseMoveHAndle = this.CurrentMouseElements.MouseMoveElement.Handle (diagramPoint);
				if (mouseMoveHAndle.Type == HandleType.Cutout) {
					return;
				}
			}
			
			ConnectingShape mouseStartShape = this.CurrentMouseElements.MouseStartElement as ConnectingShape;
			if (mouseStartShape != null && this.GetSelectedLines ().Count == 1
			    && this.GetSelectedShapes ().Count == 0) {
				ConnectingShape updateShape = this.CurrentMouseElements.MouseStartElement.UpdateElement as ConnectingShape;
				if (mouseStartShape != null && updateShape != null) {
					bool attachEnd = false;
					bool attachStart = false;
				// check of we have to link to an element
					Element sourcElement = this.ElementFromDiagram (Convert.ToInt32 (updateShape.FirstPoint.X), 
					                                                Convert.ToInt32 (updateShape.FirstPoint.Y));
					Element targetElement = this.ElementFromDiagram (Convert.ToInt32 (updateShape.LastPoint.X), 
					                                                 Convert.ToInt32 (updateShape.LastPoint.Y));

					// CanDock is asked even when one or both ends are over empty canvas, so it
					// must accept null elements.
					bool canDock = mouseStartShape.IsConnectingEvent ? CanDock((ConnectingEventShape)mouseStartShape, sourcElement, targetElement) : CanDock(mouseStartShape.BpmnConnectingObjectType, sourcElement, targetElement);
					if (canDock) {
						if (sourcElement != null) {
							attachStart = true;

							if (sourcElement is Port) {
								mouseStartShape.Start.Port = (Port)sourcElement;
							} else if (sourcElement is Shape) {
								mouseStartShape.Start.Shape = (Shape)sourcElement;
							}
						}

						if (targetElement != null) {
							attachEnd = true;
							if (targetElement is Port) {
								mouseStartShape.End.Port = (Port)targetElement;
							} else if (targetElement is Shape) {
								mouseStartShape.End.Shape = (Shape)targetElement;
							}
						}
						
						if (attachStart && mouseStartShape.End.Shape == null && mouseStartShape.End.Port == null) {
							mouseStartShape.End.Location = updateShape.LastPoint;
						}
						
						if (attachEnd && mouseStartShape.Start.Shape == null && mouseStartShape.Start.Port == null) {
							mouseStartShape.Start.Location = updateShape.FirstPoint;
						}
					}
				}
			}
		}

		/// <summary>
		/// Drops all highlights and the decoration outline, then repaints.
		/// </summary>
		private void ClearHighlights ()
		{
			this.RenderDesign.Highlights = new RenderList ();
			this.RenderDesign.DecorationPath = null;
			this.Invalidate ();
		}

		/// <summary>
		/// Only container shapes are handled. Shapes on the current layer whose centre lies inside
		/// the container, and connectors whose first point does, are selected when the press is on
		/// the container body with no modifier keys, and are deselected otherwise. Participants and
		/// the container itself are skipped. The container is then reordered in the current layer.
		/// </summary>
		private void HandleContainerMouseDown (BaseShape mouseStartShape, PointF diagramPoint)
		{
			if (!(mouseStartShape is IContainerShape)) {
				return;
			}
			this.Suspend ();
			Handle mouseMoveHandle = mouseStartShape.Handle (diagramPoint);

			RenderListComparer comparer = new RenderListComparer ();
			// index counts 1 plus every other container that the comparer ranks at or below this
			// one. For example, with 10 elements and 2 such containers, index is 3 and the
			// container's order is set to 7.
			int index = 1;

			foreach (Element element in this.Elements) {
                if (element != mouseStartShape && element is IContainerShape && comparer.Compare(mouseStartShape, element) >= 0)
				{
					index++;
				}

				if (element != mouseStartShape 
				    && element is ISelectable && !(element is ParticipantShape)) {
					Shape shape = element as Shape;
					if (shape != null) {
						PointF elementCenter = shape.Center;
						if (element.Layer == this.Layers.CurrentLayer 
				        && elementCenter.X >= mouseStartShape.X 
				        && elementCenter.X <= mouseStartShape.Rectangle.Right 
				        && elementCenter.Y >= mouseStartShape.Y 
				        && elementCenter.Y <= mouseStartShape.Rectangle.Bottom) {
							
							shape.Selected = mouseMoveHandle.Type == HandleType.Shape 
				            && Control.ModifierKeys == Keys.None;
						}
					} else {
						Connector connector = element as Connector;
						if (connector != null) {
							PointF shapePoint = connector.FirstPoint;
							if (element.Layer == this.Layers.CurrentLayer 
				        && shapePoint.X >= mouseStartShape.X 
				        && shapePoint.X <= mouseStartShape.Rectangle.Right 
				        && shapePoint.Y >= mouseStartShape.Y 
				        && shapePoint.Y <= mouseStartShape.Rectangle.Bottom) {
								
								connector.Selected = mouseMoveHandle.Type == HandleType.Shape 
				            && Control.ModifierKeys == Keys.None;
							}
						}
					}
				}
			}

			this.Layers.CurrentLayer.Elements.SetOrder (mouseStartShape, this.Layers.CurrentLayer.Elements.Count - index);
			this.Resume ();
		}

		/// <summary>
		/// Used when a whole connector is dragged. It does nothing if the drag started from a
		/// MouseStartOrigin, if a non-body handle is under the pointer, or unless exactly one line
		/// and no shapes are selected and the active element is that ConnectingShape. Once the
		/// pointer has moved at least 2 units on either axis from _mouseDownPoint, each docked end
		/// is set to the connector's current end point.
		/// </summary>
		private void MoveConnector (PointF diagramPoint)
		{
			if (this.CurrentMouseElements.MouseStartOrigin != null) {
				return;
			}
			
			if (this.CurrentMouseElements.MouseMoveElement != null) {
				Handle mouseMoveHandle = this.CurrentMouseElements.MouseMoveElement.Handle (diagramPoint);
				if (mouseMoveHandle.Type != HandleType.Shape) {
					return;
				}
			}
			
			if (this.GetSelectedLines ().Count == 1 && this.GetSelectedShapes ().Count == 0) {
				ConnectingShape connector = this._activeElement as ConnectingShape;
				if (connector != null) {
					int mouseStep = 2;
					
					// Without a recorded press point the current point is used, so the first call
					// measures zero movement and changes nothing.
					if (this._mouseDownPoint.IsEmpty) {
						this._mouseDownPoint = diagramPoint;
					}
					
					if (Math.Abs (Convert.ToInt32 (diagramPoint.X - this._mouseDownPoint.X)) >= mouseStep 
					|| Math.Abs (Convert.ToInt32 (diagramPoint.Y - this._mouseDownPoint.Y)) >= mouseStep) {
						if (connector.Start.Port != null || connector.Start.Shape != null) {
							connector.Start.Location = new PointF (connector.FirstPoint.X, connector.FirstPoint.Y);
						}
						
						if (connector.End.Port != null || connector.End.Shape != null) {
							connector.End.Location = new PointF (connector.LastPoint.X, connector.LastPoint.Y);
						}
					}
				}
			}
		}

		/// <summary>
		/// Previews docking while a connector is dragged. It returns early for an origin drag or a
		/// cutout handle, and otherwise clears old highlights before looking up the elements under
		/// the updated end points.
		/// </summary>
		private void RenderMovingConnector (PointF diagramPoint)
		{
			if (this.CurrentMouseElements.MouseStartOrigin != null) {
				return;
			}
			
			if (this.CurrentMouseElements.MouseMoveElement != null) {
				Handle mouseMoveHandle = this.CurrentMouseElements.MouseMoveElement.Handle (diagramPoint);
				if (mouseMoveHandle.Type == HandleType.Cutout) {
					return;
				}
			}
			
			ConnectingShape mouseStartConnectingShape = this.CurrentMouseElements.MouseStartElement as ConnectingShape;
			
			if (mouseStartConnectingShape != null 
			    && this.GetSelectedLines ().Count == 1 && this.GetSelectedShapes ().Count == 0) {
				this.ClearHighlights ();
				
				ConnectingShape newUpdateElement = 
					mouseStartConnectingShape.UpdateElement as ConnectingShape;
				if (newUpdateElement != null) {
					Element shapeAt1 = this.ElementFromDiagram (Convert.ToInt32 (newUpdateElement.FirstPoint.X), 
					                                            Convert.ToInt32 (newUpdateElement.FirstPoint.Y));
					Element shapeAt2 = this.ElementFromDiagram (Convert.ToInt32 (newUpdateElement.LastPoint.X), 
					                                            Convert.ToInt32 (newUpdateElement.LastPoint.Y));
					// When both ends are over the same element, or both are over empty canvas, the
					// subclass preview is not called; the highlights have already been cleared.
					if (shapeAt1 != shapeAt2) {
						this.RenderShapeMovingConnector (mouseStartConnectingShape, shapeAt1, shapeAt2);
					}
				}
			}
		}

		/// <summary>
		/// Called only when the start element is a FlowObjectShape. Alignment is tried on a clone
		/// of the dragged copy, so the preview never moves UpdateElement itself. The matched
		/// neighbours are highlighted with the clone's outline, or the highlights are cleared when
		/// none match.
		/// </summary>
		private void RenderMovingFlowObject ()
		{
			FlowObjectShape mouseStartFlowObject = this.CurrentMouseElements.MouseStartElement as FlowObjectShape;
			FlowObjectShape updateFlowObject = mouseStartFlowObject.UpdateElement as FlowObjectShape;
			if (updateFlowObject != null) {
				FlowObjectShape clonedFlowObject = (FlowObjectShape) updateFlowObject.Clone ();
				List<Element> nearObjects = this.GetElementsToAlignWith (clonedFlowObject, 
				                                                         mouseStartFlowObject.InConnectors, 
				                                                         mouseStartFlowObject.OutConnectors);
				if (nearObjects.Count > 0) {
					this.RenderActionShape (clonedFlowObject, nearObjects.ToArray ());
				} else {
					this.ClearHighlights ();
				}
			}
		}

		/// <summary>
		/// Handles left-clicks with Shift held (other modifiers allowed) on an element. Shift alone
		/// toggles selection, and Shift with any other modifier always selects; elements on another
		/// layer are left as they are. Returns true whenever an element was hit, which ends
		/// OnMouseDown, and false on empty canvas so normal handling continues.
		/// </summary>
		private bool SelectElementsWithShiftKey (MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left && (ModifierKeys & Keys.Shift) == Keys.Shift) {
                    UpdateMouseStartElement(e);
                    if (this.CurrentMouseElements.MouseStartElement != null)
                    {
                        if (this.CurrentMouseElements.MouseStartElement.Layer == this.Layers.CurrentLayer)
                        {
                            if (Control.ModifierKeys == Keys.Shift)
                            {
                                this.CurrentMouseElements.MouseStartSelectable.Selected
                                    = !this.CurrentMouseElements.MouseStartSelectable.Selected;
                            }
                            else
                            {
                                this.CurrentMouseElements.MouseStartSelectable.Selected = true;
                            }
                        }
						return true;
                    }
			}
			return false;
		}

		/// <summary>
		/// Converts the rubber band to diagram units by the zoom percentage; for example, at zoom
		/// 200 a band 400 wide becomes 200. Selected containers that fully enclose the band are
		/// deselected, so a band drawn inside a container selects its contents and not the
		/// container.
		/// </summary>
		private void UnSelectContainersOnSelectionRectangle ()
		{
			this.Suspend ();
			Rectangle rect = this.RenderDesign.SelectionRectangle;
			if (this.Zoom != 100) {
				float scale = this.Zoom / 100;
				rect.X = (int)(rect.X / scale);
				rect.Y = (int)(rect.Y / scale);
				rect.Width = (int)(rect.Width / scale);
				rect.Height = (int)(rect.Height / scale);
			}
			foreach (BaseEditableShape shape in this.GetSelectedShapes ()) {
				if (shape is IContainerShape) { //If the shape is an container
					if (shape.Rectangle.Contains (rect)) {
						shape.Selected = false;
					}
				}
			}
			this.Resume ();
		}

		/// <summary>
		/// Makes the element under the pointer, or null, the mouse start element.
		/// </summary>
		private void UpdateMouseStartElement (MouseEventArgs e)
		{
			Element element = this.ElementFromPoint (e.X, e.Y);
			this.SetMouseStartElement (element);
		}
		#endregion Private method

		#region Event handlers

		/// <summary>
		/// Shared repaint handler for the pie menu and shape icon controller; it does nothing while
		/// the chart is suspended.
		/// </summary>
		void Control_Invalidated (object sender, EventArgs e)
		{
			if (!this.Suspended) {
				this.Invalidate ();	
			}
		}

		void ShapeIconController_IconClick (object sender, ItemEventArgs<ShapeIcon> e)
		{
			this.OnShapeIconClick (e);
		}
		#endregion Event handlers

		#region IDisposable implementation

		/// <summary>
		/// The base is disposed first. The pie menu and shape icon controller created in the
		/// constructor are then disposed, and all element references are dropped.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			base.Dispose (disposing);
			this._shapeFactory = null;
			if (this._pieMenu != null) {
				this._pieMenu.Dispose ();
				this._pieMenu = null;
			}
			if (this._shapeIconController != null) {
				this._shapeIconController.Dispose ();
				this._shapeIconController = null;
			}
			this._activeElement = null;
			this._capturedActiveElement = null;
			this._resizableElement = null;
		}
		#endregion IDisposable implementation
	}
}
