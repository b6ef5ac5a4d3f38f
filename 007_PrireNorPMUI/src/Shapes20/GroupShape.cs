using System;
using System.Drawing;

using Crainiate.ERM4;

using BPMN = PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.BPMN20;

using System.Runtime.Serialization;

using PrireNor.PM.BusinessLogic;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.UI.Routing;

namespace PrireNor.PM.UI.Shapes20
{
	/// <summary>
	/// Rounded, dashed frame for a Group artifact. It has no background or shadow and draws its
	/// outline with CustomPen.
	/// </summary>
	[Serializable]
	public class GroupShape : ArtifactShape, ISerializable, ICloneable, IContainerShape, IRoutingGroup
	{
		#region Private Fields

		private Group _bpmnElement;

		#endregion

		#region Constructors

		public GroupShape(BPMN.Group bpmnElement)
            : base(bpmnElement)
        {
		}

		public GroupShape(BPMN.ElementDescriptor bpmnElementType)
            : base(bpmnElementType)
        {
		}

		protected GroupShape(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
		}

		public GroupShape(GroupShape prototype) : base(prototype) {
        }

        #endregion

        #region Public Properties

        public override BPMN.GraphicalElementBase BpmnElement {
            get {
                return this._bpmnElement;
            }
            // Anything other than a BPMN.Group throws and leaves the current element unchanged.
            set {
                if (value is BPMN.Group) {
                    this._bpmnElement = value as BPMN.Group;
                } else {
                    throw new ArgumentException("The value for GroupShape.BpmnElement must be a valid BPMN.Group element.", "value");
                }
            }
        }

        /// <summary>
        /// Fixed bounds. The setter ignores its value. A 110x80 minimum leaves straight sides
        /// longer than the two 10 px corners in UpdatePath.
        /// </summary>
        public override SizeF MinimumSize
        {
            get { return new SizeF(110, 80); }
            set { base.MinimumSize = new SizeF(110, 80); }
        }

        public override SizeF MaximumSize
        {
            get { return new SizeF(10000, 10000); }
            set { base.MaximumSize = new SizeF(10000, 10000); }
        }

		/// <summary>
		/// Groups never show the pie menu.
		/// </summary>
		public override bool SupportsPieMenu
		{
			get { return false; }
		}

        #endregion

        #region Override Methods

        protected override void OnConfigureElement()
        {
            if (this.Label == null) {
                this.Label = new TextLabel(string.Empty);
            }

            this.Label.Visible = false;

            base.OnConfigureElement();
            // set the size handle constrain to true 
            this.AllowScale = true;
            // set the aspect ratio contraint as false
            this.KeepAspect = false;
            // The pen color comes from the element's border color. SetColors and RestoreColors
            // keep it in step afterwards.
            this.CustomPen = new Pen(this.BpmnElement.GraphicalProperties.BorderColor, 1.5f);
            // GDI+ scales dash lengths by the pen width. With a 1.5 pen this dash-dot pattern is
            // 24 px on, 12 off, 1.5 on, 12 off.
            float[] floatPattern = new float[] { 16.0f, 8.0f, 1.0f, 8.0f };
            this.CustomPen.DashPattern = floatPattern;
            // Partial alpha, out of 255.
            this.Opacity = 150;
            this.DrawBackground = false;
            this.DrawShadow = false;

            BPMN.Group element = this.BpmnElement as BPMN.Group;

            // The text is left unchanged when the element has no display name.
            if (element != null && element.DisplayName != null)
            {
                this.Text = element.DisplayName;
            }

            //Set the initial number of ports of each side of the shape
                this.Ports.Add("5", CreatePort(PortOrientation.West, 10));
                this.Ports.Add("6", CreatePort(PortOrientation.West, 30));

                this.Ports.Add("7", CreatePort(PortOrientation.West, 70));
                this.Ports.Add("8", CreatePort(PortOrientation.West, 90));

                this.Ports.Add("9", CreatePort(PortOrientation.North, 10));
                this.Ports.Add("10", CreatePort(PortOrientation.North, 30));

                this.Ports.Add("11", CreatePort(PortOrientation.North, 70));
                this.Ports.Add("12", CreatePort(PortOrientation.North, 90));

                this.Ports.Add("13", CreatePort(PortOrientation.East, 10));
                this.Ports.Add("14", CreatePort(PortOrientation.East, 30));

                this.Ports.Add("15", CreatePort(PortOrientation.East, 70));
                this.Ports.Add("16", CreatePort(PortOrientation.East, 90));

                this.Ports.Add("17", CreatePort(PortOrientation.South, 10));
                this.Ports.Add("18", CreatePort(PortOrientation.South, 30));

                this.Ports.Add("19", CreatePort(PortOrientation.South, 70));
                this.Ports.Add("20", CreatePort(PortOrientation.South, 90));
        }

        /// <summary>
        /// Rounded rectangle with a corner radius of 10 (each arc sits in a 20x20 box). The path
        /// runs clockwise from the top-left, starting each arc where the previous line ended. For a
        /// width of 110, the top edge runs from x = 10 to x = 100.
        /// </summary>
        protected override void UpdatePath()
        {
            // Generate a new group path
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            int curveDepth = 10;
            path.AddLine(curveDepth, 0, this.Width - curveDepth, 0);
            path.AddArc(this.Width - (2 * curveDepth), 0, 2 * curveDepth, 2 * curveDepth, 270, 90);
            path.AddLine(this.Width, curveDepth, this.Width, this.Height - curveDepth);
            path.AddArc(this.Width - (2 * curveDepth), this.Height - (2 * curveDepth), 2 * curveDepth, 2 * curveDepth, 0, 90);
            path.AddLine(this.Width - curveDepth, this.Height, curveDepth, this.Height);
            path.AddArc(0, this.Height - (2 * curveDepth), 2 * curveDepth, 2 * curveDepth, 90, 90);
            path.AddLine(0, this.Height - curveDepth, 0, curveDepth);
            path.AddArc(0, 0, 2 * curveDepth, 2 * curveDepth, 180, 90);
            path.CloseFigure();

            // Update the path
            this.SetPath(path);
        }

        /// <summary>
        /// Only Group descriptors are accepted.
        /// </summary>
        protected override bool ValidateBpmnElementType(BPMN.ElementDescriptor bpnmElementType)
        {
            if (bpnmElementType.Type == BPMN.ElementType.Group)
                return true;
            else
                return false;
        }

        /// <summary>
        /// This method change the colors of the group shape
        /// We need some special treatment, because the BorderColor
        /// is used in the BaseShape as penToDraw's color
        /// </summary>
        /// <param name="borderColor">The new border/stroke color of the element</param>
        /// <param name="backColor">The new color of the element</param>
        /// <param name="useGradient">True to enable gradient (if apply, else it's ignored) for element, false to disable it. </param>
        public override void SetColors(Color borderColor, Color backColor, bool useGradient)
        {
            base.SetColors(borderColor, backColor, useGradient);
            //We need a special treatment to the penToDraw,
            //because the BorderColor is mapped to the penToDraw default color
            this.CustomPen.Color = borderColor;
        }

        /// <summary>
        /// Restore the element colors, based on the BPMN element recevied
        /// properties, not the DrawingElement properties that are represented by
        /// this class.
        /// </summary>
        /// <param name="useGradient">True to enable gradient (if apply, else it's ignored) for element, false to disable it. </param>
        public override void RestoreColors(bool useGradient)
        {
            base.RestoreColors(useGradient);
            //We need a special treatment to the penToDraw,
            //because the BorderColor is mapped to the penToDraw default color
            this.CustomPen.Color = BpmnElement.GraphicalProperties.BorderColor;
        }

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        public override object Clone()
        {
            return new GroupShape(this);
        }

        /// <summary>
        /// The base is disposed first, then the element reference is dropped, so BpmnElement
        /// returns null afterwards.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _bpmnElement = null;
        }

        #endregion
	}
}
