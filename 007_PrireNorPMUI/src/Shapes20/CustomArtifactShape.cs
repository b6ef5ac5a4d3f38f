using System;
using PrireNor.PM.BusinessEntities.BPMN20;
using Crainiate.ERM4;
using System.Runtime.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security.Permissions;

namespace PrireNor.PM.UI.Shapes20
{
    /// <summary>
    /// Class for the custom artifact shape element
    /// </summary>
    [Serializable]
    public class CustomArtifactShape : PrirenorArtifactShape, ISerializable, ICloneable
    {
        /// <summary>
        /// BPM Artifact
        /// </summary>
        private CustomArtifact _bpmnElement;

        #region Properties

        /// <summary>
        /// Internal Bpal associated
        /// </summary>
        public override GraphicalElementBase BpmnElement
        {
            get { return _bpmnElement; }
            set
            {
                // Null also fails this test, so assigning null throws ArgumentException like any
                // other wrong element type.
                if (value is CustomArtifact)
                    _bpmnElement = (CustomArtifact)value;
                else
                    throw new ArgumentException("The value for CustomArtifactShape.BpmnElement must be a valid BPMN.CustomArtifactShape element.", "value");
            }
        }

        /// <summary>
        /// Sets artifact color
        /// </summary>
        public override Color GradientColor
        {
            set
            {
                // Whatever colour is assigned, the gradient is always set to fully transparent
                // white (alpha 0), so only the rendered picture and white fill show.
                base.GradientColor = Color.FromArgb(0, Color.White);
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomArtifactShape"/> class.
        /// </summary>
        /// <param name="bpmnElement">The bpmn element.</param>
        public CustomArtifactShape(CustomArtifact bpmnElement)
            : base(bpmnElement)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomArtifactShape"/> class.
        /// </summary>
        /// <param name="bpmnElementType">Type of the bpmn element.</param>
        public CustomArtifactShape(ElementDescriptor bpmnElementType)
            : base(bpmnElementType)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomArtifactShape"/> class.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
        protected CustomArtifactShape(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomArtifactShape"/> class.
        /// </summary>
        /// <param name="prototype">The shape to copy.</param>
        public CustomArtifactShape(CustomArtifactShape prototype)
            : base(prototype)
        {
        }

        #endregion Constructors

        /// <summary>
        /// Gets the Path.
        /// </summary>
        /// <returns></returns>
        public override GraphicsPath GetPath()
        {
            GraphicsPath path = new GraphicsPath();
            // The rectangle starts at the origin, in the shape's own coordinates.
            path.AddRectangle(new RectangleF(0, 0, Width, Height));
            return path;
        }

        /// <summary>
        /// Validates the type of the bpmn element.
        /// </summary>
        /// <param name="bpmnElementType">Type of the bpmn element.</param>
        protected override bool ValidateBpmnElementType(ElementDescriptor bpmnElementType)
        {
            // Only descriptors of the CustomArtifact type are accepted for this shape.
            return bpmnElementType.Type == ElementType.CustomArtifact;
        }

        /// <summary>
        /// Called when [configure element].
        /// </summary>
        protected override void OnConfigureElement()
        {
            if (this.BpmnElement != null)
            {
                if (this.BpmnElement is CustomArtifact)
                {
                    var customArtifact = (CustomArtifact)this.BpmnElement;
                    DrawBorder = customArtifact.GraphicalProperties.BorderVisible;
                    // The shadow follows the border setting, so a borderless artifact also has no
                    // shadow.
                    DrawShadow = customArtifact.GraphicalProperties.BorderVisible;
                }
            }

            // Free resizing is allowed because the picture is stretched to whatever bounds result.
            KeepAspect = false;
            this.MinimumSize = CustomArtifact.MinimumSize;
            this.MaximumSize = CustomArtifact.MaximumSize;

            if (this.Label == null)
                this.Label = new TextLabel(string.Empty);

            // The label is hidden because the display name is shown through Text instead.
            this.Label.Visible = false;
            base.OnConfigureElement();

            if (_bpmnElement is CustomArtifact)
            {
                // An empty or null display name keeps the existing Text.
                if (!string.IsNullOrEmpty(_bpmnElement.DisplayName))
                {
                    Text = _bpmnElement.DisplayName;
                }

                if (_bpmnElement.CustomArtifactType != null && _bpmnElement.CustomArtifactType.Image != null)
                {
                    this.Image = new Crainiate.ERM4.Image(_bpmnElement.CustomArtifactType.Image);

                    // Replaces the unscaled picture just assigned with one rendered at the current
                    // shape size.
                    UpdateBackgroundImage();
                }
            }
        }

        /// <summary>
        /// Updates the path.
        /// </summary>
        protected override void UpdatePath()
        {
            base.SetPath(this.GetPath());
        }

        /// <summary>
        /// Called when [size changed].
        /// </summary>
        /// <param name="rect">The rect.</param>
        protected override void OnSizeChanged(RectangleF rect)
        {
            base.OnSizeChanged(rect);
            // Re-renders the picture so it keeps filling the shape after a resize.
            UpdateBackgroundImage();
        }

        /// <summary>
        /// Mehtod to update the backgroundImage of the element
        /// </summary>
        public void UpdateBackgroundImage()
        {
            // Requires _bpmnElement to be set, and Dispose clears it. Without an artifact type the
            // image is removed, but a type with no picture leaves the current image unchanged.
            if (_bpmnElement.CustomArtifactType != null)
            {
                if (_bpmnElement.CustomArtifactType.Image != null)
                {
                    // Width and Height are truncated to whole pixels, so a width of 120.7 gives a
                    // 120-pixel bitmap.
                    var bitmap = new Bitmap((int)this.Width, (int)this.Height);

                    var graphics = Graphics.FromImage(bitmap);

                    // A white fill under the picture makes its transparent areas show white.
                    graphics.FillRectangle(new SolidBrush(Color.White), new Rectangle(new Point(0, 0), bitmap.Size));

                    // The picture is stretched on each axis independently, not letterboxed. For a
                    // 200x100 shape and a 50x50 picture the scales are 4 and 2, so it is drawn
                    // 200x100 at offset (0, 0).
                    var fScaleWidth = (float)this.Width / _bpmnElement.CustomArtifactType.Image.Width;
                    var fScaleHeight = (float)this.Height / _bpmnElement.CustomArtifactType.Image.Height;
                    var nXPos = (this.Width - (_bpmnElement.CustomArtifactType.Image.Width * fScaleWidth)) / 2;
                    var nYPos = (this.Height - (_bpmnElement.CustomArtifactType.Image.Height * fScaleHeight)) / 2;

                    graphics.DrawImage(_bpmnElement.CustomArtifactType.Image, nXPos, nYPos, _bpmnElement.CustomArtifactType.Image.Width * fScaleWidth, _bpmnElement.CustomArtifactType.Image.Height * fScaleHeight);
                    this.Image = new Crainiate.ERM4.Image(new Bitmap(bitmap, (int)this.Width, (int)this.Height));
                }
            }
            else
                this.Image = null;
        }

        #region ISerializable Members

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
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
            return new CustomArtifactShape(this);
        }
        #endregion

        /// <summary>
        /// Dispose current custom artifact
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _bpmnElement = null;
        }
    }
}
