/*
 * Draws a BPMN subprocess or call activity as an activity shape that can switch between a
 * collapsed and an expanded size. The BpmnElement setter and OnConfigureElement read the stored
 * sizes and the expanded flag from the element's graphical properties. Expanded swaps the shape's
 * Size between the two remembered sizes, and OnSizeChanged keeps the size for the current state up
 * to date. The expander, ad hoc and event subprocess markers are created lazily by their
 * properties, then positioned and shown or hidden by SetUpMarkers according to the element type
 * and expanded state. Render adds a dashed border for event-triggered subprocesses and an outer
 * rounded frame for transaction subprocesses, while UpdateBackgroundImage paints SubProcessImage
 * into the shape only while it is expanded.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Crainiate.ERM4;

using PrireNor.PM.BusinessLogic;
using PrireNor.PM.BusinessEntities;
using BPMN = PrireNor.PM.BusinessEntities.BPMN20;
using System.Drawing;
using System.Runtime.Serialization;

using PrireNor.PM.UI.Shapes20.Markers;

namespace PrireNor.PM.UI.Shapes20
{
	[Serializable]
	public class SubProcessShape : ActivityShape, ISerializable, ICloneable, IExpandable
	{
		#region Private Fields

		/// <summary>
		/// Holds either a SubProcess or a CallActivity; the BpmnElement setter picks the cast from
		/// SubProcessType.
		/// </summary>
		private PrireNor.PM.BusinessEntities.BPMN20.ISubProcessElement bpmnElement;
		private bool expanded;

		/// <summary>
		/// The Expanded setter applies expandedSize when expanding and contractedSize when
		/// collapsing; OnSizeChanged updates whichever one matches the current state.
		/// </summary>
		private SizeF expandedSize;
		private SizeF contractedSize;

		/// <summary>
		/// Painted as the background only while expanded, through UpdateBackgroundImage.
		/// </summary>
		private System.Drawing.Image subProcessImage;
        private SubProcessMarker subProcessMarker;
        private AdHocMarker adHocMarker;
        /// <summary>
        /// Stays null unless the element is a SubProcess triggered by an event; see
        /// EventSubProcessMarker and SetUpMarkers.
        /// </summary>
        private EventSubProcessMarker _eventSubprocessMarker;
        #endregion

		#region Constructors

		public SubProcessShape(BPMN.ISubProcessElement bpmnElement)
            : base(bpmnElement as BPMN.Activity)
        {
		}

		public SubProcessShape(BPMN.ElementDescriptor bpmnElementType)
            : base(bpmnElementType)
        {
		}

		protected SubProcessShape(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
		}

		public SubProcessShape(SubProcessShape prototype) : base(prototype) {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Creates the marker on first read at the bottom-left corner, 2 units above the bottom
        /// edge. The location is set only at creation, so SetUpMarkers repositions it after a
        /// resize. The border color is copied on every read so the marker follows the shape's
        /// BorderColor.
        /// </summary>
        public virtual AdHocMarker AdHocMarker {
            get {
                if (this.adHocMarker == null) {
                    this.adHocMarker = new AdHocMarker();
                    // Set the location according to the size of the shape
                    this.adHocMarker.Location = new PointF(0,
                        this.Height - this.adHocMarker.Height - 2);
                }

                // Check if the border color changed and update it if necessary
                this.adHocMarker.BorderColor = this.BorderColor;

                // Return the marker
                return this.adHocMarker;
            }
        }

        public override PrireNor.PM.BusinessEntities.BPMN20.GraphicalElementBase BpmnElement {
            get {
                return this.bpmnElement as BPMN.GraphicalElementBase;
            }
            // Rejects anything that is not an ISubProcessElement. expandedSize must be assigned
            // before Expanded, because switching to expanded resizes the shape to expandedSize.
            set {
                BPMN.ISubProcessElement elementAux = value as BPMN.ISubProcessElement;

                if (elementAux != null) {
                    if (elementAux.SubProcessType == BPMN.SubProcessElementType.SubProcess) {
                        this.bpmnElement = value as BPMN.SubProcess;
                    } else if (elementAux.SubProcessType == BPMN.SubProcessElementType.CallActivity) {
                        this.bpmnElement = value as BPMN.CallActivity;
                    }

                    // Read from the element the size and expanded properties
                    this.expandedSize = this.bpmnElement.GraphicalProperties.ExpandedSize;
                    // Goes through the property rather than the field, so a change of state
                    // resizes the shape and refreshes the background image.
                    this.Expanded = this.bpmnElement.GraphicalProperties.Expanded;
                    this.contractedSize = this.bpmnElement.GraphicalProperties.Size;

                    // Fill the expander markers collection
                    this.SetUpMarkers();
                } else {
                    throw new ArgumentException("The value for BpmnElement must be a valid BPMN.SubProcess element.", "value");
                }
            }
        }

        public override bool IsSubProcess {
            get { return true; }
        }

        /// <summary>
        /// Copies the current expanded state and expanded size into the properties from the base
        /// class, so they travel with the element's graphical data.
        /// </summary>
        public override PrireNor.PM.BusinessEntities.Common.GraphicalProperties GraphicalProperties {
            get {
                PrireNor.PM.BusinessEntities.Common.GraphicalProperties props = base.GraphicalProperties;

                props.Expanded = this.Expanded;
                props.ExpandedWidth = this.ExpandedSize.Width;
                props.ExpandedHeight = this.ExpandedSize.Height;

                return props;
            }
        }

        /// <summary>
        /// The setter ignores the value passed in and always hands the fixed 32x28 size to the base
        /// class.
        /// </summary>
        public override SizeF MinimumSize {
            get { return new SizeF(32, 28); }
            set { base.MinimumSize = new SizeF(32, 28); }
        }

        public override SizeF MaximumSize {
            get { return new SizeF(1000, 1000); }
            set { base.MaximumSize = new SizeF(1000, 1000); }
        }

        /// <summary>
        /// Setting the image regenerates the background at once.
        /// </summary>
        public System.Drawing.Image SubProcessImage {
            get { return this.subProcessImage; }
            set {
                this.subProcessImage = value;
                this.UpdateBackgroundImage();
            }
        }

        /// <summary>
        /// Created on first read, centred horizontally near the bottom. For a 100x60 shape the
        /// location is (100/2-8, 60-17) = (42, 43).
        /// </summary>
        public virtual SubProcessMarker SubProcessMarker {
            get {
                if (this.subProcessMarker == null) {
                    this.subProcessMarker = new SubProcessMarker();
                    // Set the location according to the size of the shape
                    this.subProcessMarker.Location = new PointF(this.Width / 2 - 8,
                        this.Height - 17);
                }

                // Check if the border color changed and update it if necessary
                this.subProcessMarker.BorderColor = this.BorderColor;

                // Return the marker
                return this.subProcessMarker;
            }
        }

        /// <summary>
        /// Returns null for call activities and for subprocesses not triggered by an event. Once
        /// created, the marker is kept until SetUpMarkers finds the element no longer
        /// event-triggered.
        /// </summary>
        public EventSubProcessMarker EventSubProcessMarker {
            get {
                BPMN.SubProcess spElement = this.bpmnElement as BPMN.SubProcess;

                // Create the marker only for event triggered subprocesses
                if (this._eventSubprocessMarker == null && spElement != null && spElement.TriggeredByEvent) {
                    this._eventSubprocessMarker = new EventSubProcessMarker();
                }

                return this._eventSubprocessMarker;
            }
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Called from the BpmnElement setter. The expander marker is visible only while collapsed,
        /// and both marker positions are recomputed from the current size. The border width
        /// defaults to 2 and becomes 3 for a call activity.
        /// </summary>
        public override void SetUpMarkers() {
            SubProcessMarker subProcessMarket = this.SubProcessMarker;
            subProcessMarket.Visible = !this.Expanded;
            subProcessMarket.Location = new PointF(this.Width / 2 - 8,
                        this.Height - 17);

            AdHocMarker adhocMarket = this.AdHocMarker;
            adhocMarket.Location = new PointF(0,
                this.Height - adhocMarket.Height - 2);
            adhocMarket.Visible = false;

            // Check adhoc marker
            this.BorderWidth = 2f;

            if (this.bpmnElement != null && this.bpmnElement.SubProcessType == BPMN.SubProcessElementType.SubProcess) {
                BPMN.SubProcess spElement = this.bpmnElement as BPMN.SubProcess;

                if (spElement != null) {
                    // The ad hoc marker is shown only when the SubProcess's own SubProcessType is
                    // AdHoc.
                    adhocMarket.Visible = (spElement.SubProcessType == BPMN.SubProcessType.AdHoc);
                } else {
                    // Else dissable the adhoc marker
                    adhocMarket.Visible = false;
                }
            } else if (this.bpmnElement != null && this.bpmnElement.SubProcessType == BPMN.SubProcessElementType.CallActivity) {
                // Update the border width
                this.BorderWidth = 3f;
            }

            // Check event subprocess marker
            if (this.EventSubProcessMarker != null) {
                BPMN.SubProcess eventElement = this.bpmnElement as BPMN.SubProcess;

                if (eventElement.TriggeredByEvent) {
                    this._eventSubprocessMarker.SubProcess = eventElement;
                    this._eventSubprocessMarker.Visible = !this.expanded;
                    this._eventSubprocessMarker.BorderColor = this.BorderColor;
                    this._eventSubprocessMarker.BackColor = ((SolidElement)this).GradientColor;

                    // The Contains check keeps repeated SetUpMarkers calls from adding the marker
                    // twice. The back color comes from the gradient color read through the
                    // SolidElement cast.
                    if (!this.Markers.Contains(this._eventSubprocessMarker)) {
                        this.Markers.Add(this._eventSubprocessMarker);
                    }
                } else {
                    // When the element is no longer event-triggered, the marker is removed and the
                    // field is cleared so the getter can create a fresh one later.
                    if (this.Markers.Contains(this._eventSubprocessMarker)) {
                        this.Markers.Remove(this._eventSubprocessMarker);
                    }

                    this._eventSubprocessMarker = null;
                }
            }

            base.SetUpMarkers();
        }

		/// <summary>
		/// Hides the label and adds the expander and ad hoc markers to Markers. The expanded flag
		/// is written to the field, bypassing the Expanded setter, so the expanded size has to be
		/// applied to Size explicitly here.
		/// </summary>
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

            // Add the expander marker
            this.Markers.Add(this.SubProcessMarker);
            this.Markers.Add(this.AdHocMarker);

            BPMN.ISubProcessElement baseElement = this.BpmnElement as BPMN.ISubProcessElement;

            if (baseElement != null) {
                // Read from the element the size and expanded properties
                this.expandedSize = new SizeF(baseElement.GraphicalProperties.ExpandedWidth, baseElement.GraphicalProperties.ExpandedHeight);
                this.expanded = baseElement.GraphicalProperties.Expanded;

                if (this.expanded) {
                    this.Size = this.expandedSize;
                }

                // Matches SetUpMarkers, which also gives call activities a thicker border.
                if (baseElement.SubProcessType == BPMN.SubProcessElementType.CallActivity) {
                    // Update the border width
                    this.BorderWidth = 3f;
                }
            }
        }

        /// <summary>
        /// While expanded, a resize changes only the remembered expanded size. While collapsed, it
        /// updates contractedSize and the element's stored Size, so the element keeps its collapsed
        /// size. The background image is then rebuilt at the new size.
        /// </summary>
        protected override void OnSizeChanged(RectangleF rect) {
            base.OnSizeChanged(rect);

            if (this.expanded) {
                this.expandedSize = this.Size;
            } else {
                this.contractedSize = this.Size;

                // Update the size on the bpmnElement object
                this.bpmnElement.GraphicalProperties.Size = this.Size;
            }

            this.UpdateBackgroundImage();                
        }

        /// <summary>
        /// Draws after the base shape. The border style is switched only when it is currently Solid
        /// or Dash, so any other dash style set on the shape is left alone.
        /// </summary>
        protected override void Render(Graphics graphics, IRender render) {
            base.Render(graphics, render);

            if (this.bpmnElement != null && this.bpmnElement.SubProcessType == BPMN.SubProcessElementType.SubProcess)
            {
                BPMN.SubProcess elementAux = (BPMN.SubProcess)this.bpmnElement;

                if (elementAux.TriggeredByEvent)
                {
                    //Draw dashed border
                    if(this.BorderStyle == System.Drawing.Drawing2D.DashStyle.Solid)
                        this.BorderStyle = System.Drawing.Drawing2D.DashStyle.Dash;    
                }
                else
                {
                    //Draw solid border
                    if(this.BorderStyle == System.Drawing.Drawing2D.DashStyle.Dash)
                        this.BorderStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                }

                // Transaction subprocesses get a second rounded frame 3 units outside each edge. A
                // 100x60 shape gives a path from (-3,-3) sized 106x66 with radius 7, drawn with
                // the shape's opacity as alpha.
                if(ElementFactory.GetElementFactory().GetElementType(elementAux).Options == BPMN.ElementTypeOptions.TransactionSubProcess)
                {
                    using(System.Drawing.Drawing2D.GraphicsPath rectPath = new System.Drawing.Drawing2D.GraphicsPath())
                    {
                        ShapeUtil.DrawRoundedRectangle(rectPath, -3, -3, (int)this.Width + 6, (int)this.Height + 6, 7);
                        using(Pen rectPen = new Pen(Color.FromArgb(this.Opacity, this.BorderColor), this.BorderWidth))
                        {
                            graphics.DrawPath(rectPen, rectPath);
                        }
                    }
                }

                // Draw the event subprocess marker when collapsed
                if (this._eventSubprocessMarker != null && elementAux.TriggeredByEvent && !this.expanded)
                {
                    this._eventSubprocessMarker.Render(graphics);
                }
            }
        }

        /// <summary>
        /// Builds a white bitmap the size of the shape. An image that fits is centred at its
        /// natural size: a 120x60 image in a 200x100 shape is drawn at (40, 20). A larger image is
        /// scaled by the smaller ratio to keep its aspect: 400x100 in 200x100 gives ratios 0.5 and
        /// 1, so it is drawn 200x50 at (0, 25). When collapsed or without an image, the background
        /// is cleared.
        /// </summary>
        protected virtual void UpdateBackgroundImage() {
            if (this.expanded && this.subProcessImage != null) {
                // Generate the image
                using (Bitmap optimizedImage = new Bitmap((int)this.Width,
                    (int)this.Height)) {
                    Graphics gr = Graphics.FromImage(optimizedImage);
                    using (SolidBrush whiteSb = new SolidBrush(Color.White)) {
                        gr.FillRectangle(whiteSb, new Rectangle(new Point(0, 0), optimizedImage.Size));

                        // Draw the child image
                        if (subProcessImage.Width <= (int)this.Width
                            && subProcessImage.Height <= (int)this.Height) {
                            // Use the same size
                            int x = ((int)this.Width - subProcessImage.Width) / 2;
                            int y = ((int)this.Height - subProcessImage.Height) / 2;
                            gr.DrawImage(subProcessImage, x, y);
                        } else {
                            // Resize the image
                            float widthRatio = (float)this.Width / (float)subProcessImage.Width;
                            float heightRatio = (float)this.Height / (float)subProcessImage.Height;

                            // Get the minor ratio
                            float ratio = (widthRatio < heightRatio) ? widthRatio : heightRatio;

                            // Calculate the placement point
                            float x = (float)(this.Width - (subProcessImage.Width * ratio)) / 2;
                            float y = (float)(this.Height - (subProcessImage.Height * ratio)) / 2;
                            gr.DrawImage(subProcessImage, x, y,
                                subProcessImage.Width * ratio, subProcessImage.Height * ratio);
                        }

                        // Place it into the element
                        this.Image = new Crainiate.ERM4.Image(new Bitmap(optimizedImage,
                            (int)this.Width, (int)this.Height));
                    }
                }
            } else {
                // Remove the background
                this.Image = null;
            }
        }

        /// <summary>
        /// Accepts only SubProcess and CallActivity descriptors.
        /// </summary>
        protected override bool ValidateBpmnElementType(BPMN.ElementDescriptor bpmnElementType)
        {
            // Validate the recived descriptor is a SubProcess or a CallActivity
            if(bpmnElementType.Type == BPMN.ElementType.SubProcess ||
                bpmnElementType.Type == BPMN.ElementType.CallActivity)
                return true;
            else
                return false;
        }

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Cloning goes through the copy constructor.
        /// </summary>
        public override object Clone()
        {
            return new SubProcessShape(this);
        }

        #endregion

        #region IExpandable Members

        public SizeF ContractedSize {
            get { return contractedSize; }
            set {
                contractedSize = value;
            }
        }

        /// <summary>
        /// Always reports false, and the setter ignores its value.
        /// </summary>
        public bool DrawExpand {
            get { return false; }
            set {
            }
        }

        /// <summary>
        /// The sizes are swapped only on an actual change. Collapsing first saves the current size
        /// as expandedSize and then applies ContractedSize. The background image is refreshed on
        /// every assignment, even when the value is unchanged.
        /// </summary>
        public bool Expanded {
            get { return expanded; }
            set {
                if (expanded != value) {
                    expanded = value;

                    if (expanded) {
                        this.Size = expandedSize;
                    } else {
                        expandedSize = this.Size;
                        this.Size = ContractedSize;
                    }
                }

                // Update the background image
                this.UpdateBackgroundImage();
            }
        }

        public SizeF ExpandedSize {
            get { return expandedSize; }
            set {
                expandedSize = value;
            }
        }

        /// <summary>
        /// Returns a graphics path of a collapse / expand symbol
        /// </summary>
        public System.Drawing.Drawing2D.GraphicsPath Expander {
            // Always returns null.
            get {
                return null;
            }
        }

		#endregion

	}
}
