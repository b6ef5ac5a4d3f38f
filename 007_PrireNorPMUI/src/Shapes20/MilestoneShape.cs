using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities.BPMN20;
using Crainiate.ERM4;

namespace PrireNor.PM.UI.Shapes20
{
    /// <summary>
    /// Summary description for MilestoneShape.
    /// </summary>
    [Serializable()]
    public class MilestoneShape : SwimlaneShape, ISerializable, ICloneable, ILabelContainer
    {
        #region Constants

        public const int TextHeight = 30;

        #endregion

        #region Fields

        private Milestone _bpmnElement;
        private ParticipantShape _poolContainer;

        #endregion      

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MilestoneShape"/> class.
        /// </summary>
        /// <param name="bpmnElement">The BPMN element.</param>
        public MilestoneShape(Milestone bpmnElement)
            : base(bpmnElement) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="MilestoneShape"/> class.
        /// </summary>
        /// <param name="bpmnElementType">Type of the BPMN element.</param>
        public MilestoneShape(ElementDescriptor bpmnElementType)
            : base(bpmnElementType) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="MilestoneShape"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected MilestoneShape(SerializationInfo info, StreamingContext context)
            : base(info, context) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="MilestoneShape"/> class.
        /// </summary>
        /// <param name="prototype">The prototype.</param>
        public MilestoneShape(MilestoneShape prototype)
            : base(prototype)
        {
            // The clone belongs to the same pool as the prototype.
            _poolContainer = prototype._poolContainer;
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the BPMN element.
        /// </summary>
        /// <value>The BPMN element.</value>
        public override GraphicalElementBase BpmnElement
        {
            get { return _bpmnElement; }
            set
            {
                // A null value also fails this test and throws.
                if (value is Milestone)
                {
                    _bpmnElement = (Milestone)value;
                }
                else
                {
                    throw new ArgumentException("The value for MilestoneShape.BpmnElement must be a valid BPMN.Milestone element.", "value");
                }
            }
        }

        /// <summary>
        /// Gets the container.
        /// </summary>
        /// <value>The container.</value>
        public override IContainer Container
        {
            get
            {
                // Inside a pool, the milestone reports the pool's container as its own.
                if (_poolContainer != null)
                    return _poolContainer.Container;

                return base.Container;
            }
        }

        /// <summary>
        /// Gets or sets the minimum size.
        /// </summary>
        /// <value>The minimum size.</value>
        public override SizeF MinimumSize
        {
            get
            {
                // The minimum is recomputed on every read, so it follows elements that have moved
                // since the last read.
                this.UpdateMinimumSize();
                return base.MinimumSize;
            }
            set
            {
                // The assigned value is ignored. The minimum is always recomputed from the
                // contained elements.
                this.UpdateMinimumSize();
            }
        }

        /// <summary>
        /// Gets or sets the maximum size.
        /// </summary>
        /// <value>The maximum size.</value>
        public override SizeF MaximumSize
        {
            // The maximum is fixed at 10000 x 10000, and the setter ignores the assigned value.
            get { return new SizeF(10000, 10000); }
            set { base.MaximumSize = new SizeF(10000, 10000); }
        }

        /// <summary>
        /// Gets or sets the pool container.
        /// </summary>
        /// <value>The pool container.</value>
        public ParticipantShape PoolContainer
        {
            get { return _poolContainer; }
            set { _poolContainer = value; }
        }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>The text.</value>
        public override string Text
        {
            get { return (Label != null) ? Label.Text : string.Empty; }
            set { if (Label != null) Label.Text = value; }
        }

        /// <summary>
        /// Gets the text label.
        /// </summary>
        /// <value>The text label.</value>
        public override TextLabel TextLabel
        {
            get
            {
                // Removing the handler before adding it keeps exactly one subscription, no matter
                // how often this getter is read.
                Label.LabelInvalid -= OnLabelInvalid;
                Label.LabelInvalid += OnLabelInvalid;
                return Label;
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Updates the minimum size.
        /// </summary>
        public void UpdateMinimumSize()
        {
            SizeF minSize = new SizeF(200, 50);
            // Without both a milestone element and a pool, the minimum stays at the default 200 x
            // 50. The height is never grown.
            if (_bpmnElement != null && _poolContainer != null)
            {
                // poolX is the milestone's left edge in diagram coordinates: pool X plus the
                // milestone's own X. Example: pool at 100 and milestone at 50 give 150.
                float poolX = _poolContainer.X + _bpmnElement.GraphicalProperties.X;

                IConnectingObject connectingObject;
                foreach (GraphicalElementBase element in _bpmnElement.GetElements())
                {
                    connectingObject = element as IConnectingObject;
                    if (connectingObject != null)
                    {
                        // Connections with no points do not affect the width. Otherwise only the
                        // first point's X is checked.
                        if (connectingObject.Points.Count > 0)
                        {
                            if (poolX + minSize.Width < (connectingObject.Points[0].X + Padding))
                                minSize.Width = connectingObject.Points[0].X + Padding - poolX;
                        }
                    }
                    else
                    {
                        // The width grows until the right edge reaches the element's right edge
                        // plus Padding. Example: poolX 150 and Right 400 need 402. Since 150 + 200
                        // = 350 is short, the width becomes 252.
                        if (poolX + minSize.Width < (element.GraphicalProperties.Right + Padding))
                        {
                            minSize.Width = element.GraphicalProperties.Right + Padding - poolX;
                        }
                    }
                }
            }
            base.MinimumSize = minSize;
        }

        /// <summary>
        /// Gets the path.
        /// </summary>
        /// <returns></returns>
        public override GraphicsPath GetPath()
        {
            GraphicsPath path = new GraphicsPath();

            path.AddLine(Width, 0, 0, 0);
            path.AddLine(0, 0, 0, Height);
            path.AddLine(0, Height, Width, Height);
            // The outline is left open on the right between the top and TextHeight. Render draws
            // the pointed marker over that gap.
            path.AddLine(Width, Height, Width, TextHeight);
            return path;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// When overridden in a derived class, configures the element.
        /// </summary>
        protected override void OnConfigureElement()
        {
            base.OnConfigureElement();

            KeepAspect = false;
            AllowScale = true;
            BorderWidth = 1;

            if (_bpmnElement != null && _bpmnElement.DisplayName != null)
                Text = _bpmnElement.DisplayName;
        }

        /// <summary>
        /// Raises the <see cref="E:SizeChanged"/> event.
        /// </summary>
        /// <param name="rect">The rect.</param>
        protected override void OnSizeChanged(RectangleF rect)
        {
            base.OnSizeChanged(rect);

            //Updates the width not the height
            this.Label.Size = new SizeF(this.Width - Padding, TextHeight);
        }

        /// <summary>
        /// Handles the Element OnRender event.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        /// <param name="render">The render.</param>
        protected override void Render(Graphics graphics, IRender render)
        {
            // This override does not call base.Render, so the swimlane gradient and the base
            // drawing are not shown. Only the marker, right edge and title are drawn here.
            Color enabledColor = ShapeUtil.GetEnabledApplicableColor(this.BorderColor, this.IsEnabled);
            using (Pen borderPen = new Pen(enabledColor, this.BorderWidth))
            {
                float arrowSize = 15.0f;

                // The marker runs from the top-right corner out arrowSize past Width. It comes
                // back at TextHeight, so with 15 and 30 the tip sits halfway down the title band.
                // It draws outside the shape's Width.
                graphics.DrawLine(borderPen, Width, 0, Width + arrowSize, arrowSize);
                graphics.DrawLine(borderPen, Width + arrowSize, arrowSize, Width, TextHeight);
                graphics.DrawLine(borderPen, Width, TextHeight, Width, Height);

                using (StringFormat textFormat = new StringFormat())
                {
                    textFormat.Alignment = Label.Alignment;
                    textFormat.LineAlignment = Label.LineAlignment;

                    // The title is confined to the top TextHeight (30) band across the full width.
                    RectangleF textRectangleF = new RectangleF(0, 0, Width, TextHeight);

                    Color fontColor = ShapeUtil.GetEnabledApplicableColor(Label.Color, this.IsEnabled);
                    using (SolidBrush textBrush = new SolidBrush(fontColor))
                    {
                        graphics.DrawString(this.Text, Label.Font, textBrush, textRectangleF, textFormat);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the path.
        /// </summary>
        protected override void UpdatePath()
        {
            GraphicsPath path = GetPath();
            SetPath(path);
        }

        /// <summary>
        /// Validates the BPMN element type.
        /// </summary>
        /// <param name="bpmnElementType">Type of the BPMN element.</param>
        /// <returns></returns>
        protected override bool ValidateBpmnElementType(ElementDescriptor bpmnElementType)
        {
            // Only milestone descriptors are accepted for this shape.
            if (bpmnElementType.Type == ElementType.Milestone)
                return true;

            return false;
        }
        #endregion

        #region Internal Methods

        internal void InternalRender(Graphics graphics, IRender render)
        {
            // Lets code elsewhere in the assembly draw the milestone, since Render is protected.
            this.Render(graphics, render);
        }
        #endregion

        #region Event's Handlers

        /// <summary>
        /// Called when [label invalid].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnLabelInvalid(object sender, EventArgs e)
        {
            // A change in the label is reported as a change of the shape's text.
            OnTextChanged();
        }
        #endregion

        #region ISerializable Members

        /// <summary>
        /// Sets the <see cref="T:System.Runtime.Serialization.SerializationInfo"></see> with the data of this shape.
        /// </summary>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"></see> that contains contextual information about the source or destination.</param>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"></see> to populate with data.</param>
        /// <exception cref="T:System.Security.Permissions.SecurityPermission">
        /// The caller does not have the required permission. 
        /// </exception>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public override object Clone()
        {
            return new MilestoneShape(this);
        }

        #endregion

        #region ILabelContainer members

        /// <summary>
        /// Gets the label location.
        /// </summary>
        /// <returns></returns>
        public override PointF GetLabelLocation()
        {
            if (_poolContainer != null)
            {
                // In a pool the location is in diagram coordinates, offset from the pool's
                // top-left. Otherwise it is relative to the shape.
                return new PointF(_poolContainer.X + MilestoneShape.Padding, _poolContainer.Y + 4);
            }
            else
            {
                return new PointF(MilestoneShape.Padding, 4);
            }
        }

        /// <summary>
        /// Gets the size of the label.
        /// </summary>
        /// <returns></returns>
        public override SizeF GetLabelSize()
        {
            // The label is 2 taller than the drawn title band, at 32 against 30.
            return new SizeF(this.Width - MilestoneShape.Padding, MilestoneShape.TextHeight + 2);
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public override void Dispose()
        {
            // Base
            base.Dispose();

            // Local
            _bpmnElement = null;
            // The references are cleared after the base has been disposed.
            _poolContainer = null;
        }
        #endregion
    }
}
