/*
 * Draws a BPMN text annotation on a diagram as a resizable rectangle that shows its label, with a
 * bracket stroked along the left edge, and accepts only TextAnnotation elements.
 * OnConfigureElement copies the element's text content into the shape's Text, UpdatePath supplies
 * the outline, and Render draws the bracket over whatever the base class draws. Size limits are
 * fixed, so any values assigned to MinimumSize or MaximumSize are replaced by the constants.
 */
using System;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Crainiate.ERM4;

using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.UI.Shapes20
{
    [Serializable()]
    class TextAnnotationShape : ArtifactShape, ISerializable, ICloneable
    {
        /// <summary>
        /// Typed store behind BpmnElement; in this class it is assigned only through that setter
        /// and cleared by Dispose.
        /// </summary>
        private TextAnnotation _bpmnElement;

        #region Constructors

        public TextAnnotationShape(TextAnnotation bpmnElement)
            : base(bpmnElement)
        {
        }

        public TextAnnotationShape(ElementDescriptor bpmnElementType)
            : base(bpmnElementType)
        {
        }

        protected TextAnnotationShape(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public TextAnnotationShape(TextAnnotationShape prototype)
            : base(prototype)
        {
        }

        #endregion

        #region Properties

        public override GraphicalElementBase BpmnElement
        {
            get { return _bpmnElement; }
            set
            {
                // A null value fails this check as well, so assigning null throws instead of
                // clearing the element.
                if (value is TextAnnotation)
                    _bpmnElement = value as TextAnnotation;
                else
                    throw new ArgumentException(
                        "The value for AnnotationShape.BaseElement must be a valid BPMN.TextAnnotation element.", "value");
            }
        }      

        /// <summary>
        /// Gets the minimum shape width and height.
        /// </summary>
        /// <value>A <see cref="SizeF"/> indicating the minimum shape width and height.</value>
        public override SizeF MinimumSize
        {
            // Takes the same lower bound as activity shapes, so an annotation can never shrink
            // below an activity's minimum.
            get { return new SizeF(ActivityShape.Minimum_Width,ActivityShape.Minimum_Height); }
            // The incoming value is ignored and the fixed minimum is passed to the base, so
            // callers cannot change the limit.
            set { base.MinimumSize = new SizeF(ActivityShape.Minimum_Width, ActivityShape.Minimum_Height); }
        }

        // The original limits are unknown; plain values chosen.
        private readonly float Maximum_Width = 1000;
        private readonly float Maximum_Height = 1000;

        /// <summary>
        /// Gets the maximum shape width and height.
        /// </summary>
        /// <value>A <see cref="SizeF"/> indicating the maximum shape width and height.</value>
        public override SizeF MaximumSize
        {
            get { return new SizeF(this.Maximum_Width, this.Maximum_Height); }
            // As with MinimumSize, the assigned value is discarded and the 1000 by 1000 bound is
            // passed on instead.
            set { base.MaximumSize = new SizeF(this.Maximum_Width, this.Maximum_Height); }
        }

        public override Boolean ShowLabel
        {
            get { return true; }
        }

        #endregion

        #region Methods

        protected override void OnConfigureElement()
        {
            // The base configuration runs first so that the settings below override whatever it
            // sets.
            base.OnConfigureElement();
            AllowScale = true;
            KeepAspect = false;
            BorderWidth = 1;
            this.BorderStyle = DashStyle.Solid;
            TextAnnotation textAnnotation = BpmnElement as TextAnnotation;
            // Text is copied only when both the element and its Text object exist; otherwise the
            // shape keeps its current Text.
            if (textAnnotation != null && textAnnotation.Text != null)
                this.Text = textAnnotation.Text.Content;
        }

        /// <summary>
        /// Creates the shape's path.
        /// </summary>
        protected override void UpdatePath()
        {
            //Set the path as an ART rectange
            GraphicsPath path = new GraphicsPath();
            // The rectangle starts at the shape's local origin and covers the full current Width
            // and Height.
            path.AddRectangle(new RectangleF(0, 0, this.Width, this.Height));

            //Set the shapes path and editing path
            SetPath(path);
        }

        protected override Boolean ValidateBpmnElementType(ElementDescriptor bpnmElementType)
        {
            // Only the TextAnnotation element type is accepted; every other descriptor returns
            // false.
            if (bpnmElementType.Type == ElementType.TextAnnotation)
                return true;
            return false;
        }

        protected override void Render(Graphics graphics, IRender render)
        {
            //Call the base and render this shape on top
            base.Render(graphics, render);

            //Get the path for the annotation shape
            GraphicsPath dashedPath = new GraphicsPath();
            // The bracket arms run a third of the way across; a 90-wide shape gives arms 30 long,
            // with the fraction truncated to an integer.
            int base_x = (int)(this.Width / 3);
            dashedPath.AddLine(0, 0, base_x, 0);
            // Closing each figure starts a new one, so the three lines are stroked separately and
            // not joined into one connected path.
            dashedPath.CloseFigure();
            dashedPath.AddLine(0, (int)this.Height, base_x, (int)this.Height);
            dashedPath.CloseFigure();
            dashedPath.AddLine(0, 0, 0, (int)this.Height);
            dashedPath.CloseFigure();

            // Opacity is cast to an integer and used as the alpha channel of a mid grey, and
            // Color.FromArgb throws when that value falls outside 0 to 255; the pen is disposed
            // after drawing.
            using (Pen p = new Pen(System.Drawing.Color.FromArgb((int)this.Opacity, 102, 102, 102), this.BorderWidth))
            {
                graphics.DrawPath(p, dashedPath);
            }
        }

        #endregion

        #region ISerializable

        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Adds no fields beyond those the base class writes.
            base.GetObjectData(info, context);
        }

        #endregion

        #region ICloneable

        public override object Clone()
        {
            // Goes through the copy constructor, so cloning follows whatever the base copy logic
            // carries over.
            return new TextAnnotationShape(this);
        }

        #endregion

        #region IBpmnComponent

        public override void Dispose()
        {
            base.Dispose();
            // The element reference is dropped only after base disposal has finished.
            this._bpmnElement = null;
        }

        #endregion
    }
}
