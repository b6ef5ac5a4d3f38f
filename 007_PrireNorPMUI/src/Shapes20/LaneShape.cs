using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;

using Crainiate.ERM4;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.UI.Shapes20 {

	[Serializable] 
	public class LaneShape : SwimlaneShape, ISerializable, ICloneable, Crainiate.ERM4.ILabelContainer {

		#region Attributes

		private Lane _bpmnElement;
		private ParticipantShape _poolContainer;
		public const int TextWidth = 30;
		#endregion

		#region Construction and Destruction

		public LaneShape(Lane bpmnElement)
			: base(bpmnElement) {

			Label.Visible = false;

			// This reads _bpmnElement, so it must already be set when the base constructor
			// returns; otherwise this line throws.
			Label.Text = _bpmnElement.DisplayName;
		}
		/// <summary>
		/// Creates a new shape that represents the specified BPMN element type
		/// </summary>
		/// <param name="bpmnElementType"></param>
		public LaneShape(ElementDescriptor bpmnElementType) : base(bpmnElementType) {

		}

		protected LaneShape(SerializationInfo info, StreamingContext context) : base(info, context) {
			
		}

		public LaneShape(LaneShape prototype) : base(prototype) {
			// The copy refers to the same pool shape as the prototype.
			_poolContainer = prototype._poolContainer;
		}

		#endregion

		#region Properties

		public override GraphicalElementBase BpmnElement {
			get { return _bpmnElement; }
			set {
				// A null value also fails this test and throws.
				if (value is Lane) {
					_bpmnElement = (Lane) value;
				}
				else {
					throw new ArgumentException("The value for LaneShape.BpmnElement must be a valid BPMN.Lane element.","value");
				}
			}
		}

		/// <summary>
		/// Container is overwriten.
		/// </summary>
		public override IContainer Container {
		    get
            {
                // A lane inside a pool reports the pool's container, not its own.
                if (_poolContainer != null)
                {
                    return _poolContainer.Container;
                }
                else
                    return base.Container;
            }
		}
		/// <summary>
		/// Gets or sets the minimum size. This will be automatically adjusted 
		/// if embedded elements exceed the size of it's children.
		/// </summary>
		public override SizeF MinimumSize {
            get
            {
                //If there's an environment bpmn element update the MinimumSize
                if (_bpmnElement != null)
                {
                    // Every read recalculates the size from the child elements, so the value
                    // follows the lane's contents.
                    UpdateMinimumSize();
                }
                return base.MinimumSize;
            }
            set
            {
                // The assigned value is ignored; the minimum is always derived from the children.
                UpdateMinimumSize();
            }
		}

		/// <summary>
		/// Gets or sets the maximum size.
		/// </summary>
		public override SizeF MaximumSize {
            // The maximum is fixed, and the setter ignores the value it is given.
            get{return new SizeF (10000, 10000);}
            set{base.MaximumSize = new SizeF(10000, 10000);}
		}

		/// <summary>Gets the label</summary>
		public override TextLabel TextLabel {
			get {
                // Removing before adding keeps exactly one handler attached, however often the
                // getter is read.
                Label.LabelInvalid -= OnLabelInvalid; 
                Label.LabelInvalid += OnLabelInvalid; 
				return Label;
			}
		}
		/// <summary>Gets or sets the text</summary>
		public override String Text {
			get { 
				return Label != null ? Label.Text : string.Empty;
			}
			set { 
				if (Label != null)
					Label.Text = value;
			}
		}
		#endregion

		/// <summary>
		/// Gets or sets the Participant that contains this Lane in case it belongs to one
		/// </summary>
		public ParticipantShape PoolContainer
		{
			get {return _poolContainer;}
			set{_poolContainer = value;}
		}

		#region Methods

		/// <summary>
		/// Returns the path representing the figure. The path is 
		/// in absolute coordinates.
		/// </summary>
		/// <returns></returns>
		/// <remarks>
		///		<para/>
		///	</remarks>
		public override GraphicsPath GetPath() {
			// calculate a path for the element in absolute coordinates.
			GraphicsPath path = new GraphicsPath();

			// add a shape.
			path.AddRectangle(new RectangleF(0, 0, TextWidth, Height));

			//Create an L shape with the sizes

			//Top
			path.AddLine(Width, 0, TextWidth, 0);
			//Left
			path.AddLine(TextWidth, 0, TextWidth, Height);
			//Bottom
			path.AddLine(TextWidth, Height, Width, Height);
			//Right
			path.AddLine(Width, Height, Width, TextWidth);

			return path;
		}



		/// <summary>
		/// Updates the minimum size of the Lane considering it's child elements
		/// </summary>
		public void UpdateMinimumSize()
		{
		    // Default size, used as is when there is no lane element or no pool.
		    var newMinSize = new SizeF(200f, 50f);

		    if (_bpmnElement != null && _poolContainer != null)
            {
		        // Lane top in pool coordinates. For example, pool Y 100 plus lane Y 50 gives 150.
		        // The default height of 50 then reaches 200, so a child whose bottom is at 230
		        // raises the height to 230 + 2 - 150 = 82.
		        var globalLaneY = _poolContainer.Y + _bpmnElement.GraphicalProperties.Y;

                //Recalculate based on child elements
                foreach(GraphicalElementBase element in _bpmnElement.GetElements())
                {
                    var connector =  element as IConnectingObject;
                    var connectorBidirectionalSequenceFlowConnector = element as BidirectionalSequenceFlowConnector;

                    // Connectors size the lane by their first point only. A bidirectional sequence
                    // flow whose destination shape is a cross-pool message flow is measured by its
                    // bounding-box bottom instead, like any other element.
                    if(connector != null && !(connectorBidirectionalSequenceFlowConnector!=null && ((BidirectionalSequenceFlowConnector)element).GetDestinationElementShape().IsCrossPoolMessageFlow()))
                    {
                        if(connector.Points.Count > 0)
                        {
                            //if this point is greater than my height then increment the size   
                            if(globalLaneY + newMinSize.Height < connector.Points[0].Y + 2)
                                newMinSize.Height = connector.Points[0].Y  + 2 - globalLaneY;
                        }
                    }
                    else
                    {
                        //if the child height is greater than soy my height then increment the size
                        if(globalLaneY + newMinSize.Height < element.GraphicalProperties.Bottom + 2)
                           newMinSize.Height = element.GraphicalProperties.Bottom + 2 - globalLaneY;  
                    }
                }
            }
            base.MinimumSize = newMinSize; 
		}
		/// <summary>Called once an element has been liked to a BPMN element</summary>
		protected override void OnConfigureElement() {
			// set the default path data.
			base.OnConfigureElement();
			KeepAspect = false;
			AllowScale = true;
			BorderWidth = 1;

			if(_bpmnElement != null){
				if(_bpmnElement.DisplayName != null){
					// Text is only set when the name is not null; the Text setter does nothing
					// without a label.
					Text = _bpmnElement.DisplayName;
				}
			}
		}

	    /// <summary>
		/// Provides the figure outline to be filled by derived classes if required.
		/// The graphics path receiving the outline must be provided.
		/// </summary>
		/// <param name="path">A pre-configured background path for the element
		/// to be populated with information.</param>
		/// <remarks>
		///		<para>This base should be called at the beginning of the derived classes
		///		function. The GraphicsPath path argument is in absolute co-ordinates.</para>
		///	</remarks>

		protected override GraphicsPath GetBackgroundPath()
		{
            //if It's the first lane of a pool that has milestones then calculate a form similar to an arrow
		    if (_poolContainer != null)
		    {
                // The pool shape's element must be a Participant, or this cast throws.
                var pool = (Participant)_poolContainer.BpmnElement;
                
                // Only the first lane of the first lane set gets the arrow. LaneSets must hold at
                // least one set whenever the pool has milestones.
                if(pool.Milestones.Count > 0 && pool.Process.LaneSets[0].Lanes.IndexOf (_bpmnElement) == 0)
			    {
                    float archSize = 15;
			        var path = new GraphicsPath();

                    //Top
                    path.AddLine(Width, 0, 0, 0);
                    //Left
                    path.AddLine(0, 0, 0, Height);
                    //Bottom
                    path.AddLine(0, Height, Width, Height);
                    //Right
                    path.AddLine(Width, Height, Width, TextWidth);

                    //Arrow
                    path.AddLine(Width, TextWidth, Width + archSize, archSize);
                    // The tip spans y 0 to TextWidth and sticks out archSize past Width, peaking
                    // at y 15. It is centred only because archSize is half of TextWidth.
                    path.AddLine(Width + archSize, archSize, Width, 0);

                    return path;
			    }
		    }

			return base.GetBackgroundPath(); //background of this Lane
		}

		protected override void UpdatePath() {
			GraphicsPath path = GetPath();
			SetPath(path);
		}

		/// <summary>
		/// This method is called to ensure that the type of BPMN element shape
		/// is correct.
		/// </summary>
		/// <param name="bpmnElementType">The type of element that has been
		/// passed to the shape to create.</param>
		/// <returns>The type of the BPMN element.</returns>
		protected override bool ValidateBpmnElementType(ElementDescriptor bpmnElementType) {
			if (bpmnElementType.Type.Equals(ElementType.Lane)) {
				return true;
			}
			return false;
		}

		/// <summary>Draws the element onto the input graphics object.</summary>
		/// <param name="graphics">The graphics path to draw the item to.</param>
		/// <param name="render">The render arguments object.</param>
		/// <remarks>
		///	</remarks>
		protected override void Render(Graphics graphics, IRender render) {
			// draw the shape.
			base.Render(graphics, render);

			// draw the texts.
			RenderText(graphics, render);
		}

		/// <summary>Draws the text onto the input graphics object.</summary>
		/// <param name="graphics">The graphics path to draw the item to.</param>
		/// <param name="render">The render arguments object.</param>
		/// <remarks>
		///	</remarks>
		protected virtual void RenderText(Graphics graphics, IRender render) {

		        Color color = ShapeUtil.GetEnabledApplicableColor(Label.Color, IsEnabled);

                using (Brush brush = new SolidBrush(color))
                {
                    using (StringFormat format = new StringFormat())
                    {
                        format.Alignment = StringAlignment.Center;
                        format.LineAlignment = StringAlignment.Center;

                        //Rectangle simulating  the transposted
                        var maxLabelSize = new RectangleF(0,0,Height, TextWidth );

                        // Point with the actual Position of the element
                        var location =
                            new PointF(graphics.Transform.OffsetX + maxLabelSize.Width*render.ScaleFactor/2,
                                       graphics.Transform.OffsetY + maxLabelSize.Height*render.ScaleFactor/2);
                        // Point with the location of the element transposted
                        var rotatedLocation =
                            new PointF(graphics.Transform.OffsetX + maxLabelSize.Height*render.ScaleFactor/2,
                                       graphics.Transform.OffsetY + maxLabelSize.Width*render.ScaleFactor/2);

                        //Backup the items transformation
                        var transformationMatrix = graphics.Transform.Clone();

                        //Translate to where it should be rotated
                        graphics.TranslateTransform(-location.X, -location.Y, MatrixOrder.Append);

                        //Do the rotation
                        graphics.RotateTransform(270, MatrixOrder.Append);

                        //Translate the element to it's real location
                        graphics.TranslateTransform(rotatedLocation.X, rotatedLocation.Y, MatrixOrder.Append);

                        //Draw the text in the max label size configuration
                        graphics.DrawString(Text, Label.Font, brush, maxLabelSize, format);

                        //Reload the saved data
                        graphics.Transform = transformationMatrix;
                    }
                }
        }

        /// <summary>
        /// Renders the Lane with the necessary transformation
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="render"></param>
        internal void InternalRender(Graphics graphics, IRender render)
        {
            Render(graphics, render);
        }
		private void OnLabelInvalid(object sender, EventArgs e) {
			OnTextChanged();
		}
		#endregion

		#region ISerializable Members

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags=System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			base.GetObjectData (info, context);
		}

		#endregion

		#region ICloneable Members

		public override object Clone() 
		{
			return new LaneShape(this);
		}

		#endregion

		/// <summary>
		/// returns the location of the label when the text is changed.
		/// </summary>
		/// <returns>The required point.</returns>
		/// <remarks>
		///	</remarks>
		public override PointF GetLabelLocation() {
			if (_poolContainer != null)
			{
				// The label sits one unit inside the pool's top-left corner.
				return new PointF(_poolContainer.X + 1, _poolContainer.Y + 1);
			}
			else
				return new PointF(1,1);
		}

		/// <summary>
		/// returns the maximum size of the label when the text is changed.
		/// </summary>
		/// <returns>A size.</returns>
		/// <remarks>
		///	</remarks>
		public override SizeF GetLabelSize() {
			// One unit of inset on each side of the text column.
			return new SizeF(TextWidth - 2, Height - 2);
		}

        #region IDisposable
        public override void Dispose()
        {
            base.Dispose();
            // With _bpmnElement cleared, later MinimumSize reads skip the recalculation.
            _bpmnElement = null;
            _poolContainer = null;
        }
        #endregion
	}
}
