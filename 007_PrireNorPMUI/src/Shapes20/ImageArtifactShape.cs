using System;
using System.Drawing;
using System.Runtime.Serialization;
using PrireNor.PM.BusinessEntities;
using CRN = Crainiate.ERM4;
using PrireNor.PM.Resources.General;
using PrireNor.PM.BusinessEntities.BPMN20;
using System.Windows.Forms;

namespace PrireNor.PM.UI.Shapes20
{
    /// <summary>
    /// Provides the concrete ImageArtifact shape for the Graphical Editor.
    /// </summary>
    [Serializable]
    public class ImageArtifactShape : PrirenorArtifactShape, ISerializable, ICloneable
    {
        #region Class Members

        /// <summary>
        /// Class member, store a BPMN model reference.
        /// </summary>
        private ImageArtifact _bpmnElement;

        #endregion Class Members

        #region Constructors

        /// <summary>
        /// Constructor using a BPMN element.
        /// </summary>
        /// <param name="bpmnElement">The BPMN model element.</param>
        public ImageArtifactShape(ImageArtifact bpmnElement)
            : base(bpmnElement)
        {
        }

        /// <summary>
        /// Constructor using descriptor type.
        /// </summary>
        /// <param name="bpmnElementType">The BPMN descriptor type.</param>
        public ImageArtifactShape(ElementDescriptor bpmnElementType)
            : base(bpmnElementType)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected ImageArtifactShape(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Clone constructor.
        /// </summary>
        /// <param name="prototype">The object being cloned</param>
        public ImageArtifactShape(ImageArtifactShape prototype)
            : base(prototype)
        {
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// The shape gradient color.
        /// </summary>
        public override Color GradientColor
        {
            // Whatever colour is assigned, the stored gradient is white with alpha 0, so the shape
            // never shows a visible gradient behind the picture.
            set
            {
                base.GradientColor = Color.FromArgb(0, Color.White);
            }
        }

        /// <summary>
        /// The BPMN model element being displayed by the shape.
        /// </summary>
        public override GraphicalElementBase BpmnElement
        {
            get { return _bpmnElement; }
            set
            {
                // A null value fails this type test, so assigning null throws instead of detaching
                // the element.
                if (value is ImageArtifact)
                {
                    _bpmnElement = (ImageArtifact)value;
                }
                else
                {
                    throw new ArgumentException("The value for ImageArtifactShape.BpmnElement must be a valid BPMN.ImageArtifact element.", "value");
                }
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Method that return the path of this shape.
        /// </summary>
        /// <returns>a graphic path with the shape.</returns>
        public override System.Drawing.Drawing2D.GraphicsPath GetPath()
        {
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            path.AddRectangle(new RectangleF(0, 0, this.Width, this.Height));
            return path;
        }

        /// <summary>
        /// Starts performing any necessary processing to use the shape's attached BpmnElement.
        /// </summary>
        /// <remarks> Every shape will call this method when the BpmnElement is set after construction. Shapes should perform any procedure
        /// needed to correctly represent the attached BpmnElement on this method.</remarks>
        protected override void OnConfigureElement()
        {

            // Setting shape drawing options
            if (BpmnElement != null && BpmnElement is ImageArtifact && ((ImageArtifact)BpmnElement).GraphicalProperties != null)
            {
                ImageArtifact bpmnElement = (ImageArtifact)BpmnElement;
                this.DrawBorder = bpmnElement.GraphicalProperties.BorderVisible;
                // Border and shadow are both switched by the one BorderVisible flag.
                this.DrawShadow = bpmnElement.GraphicalProperties.BorderVisible;
            }

            // The aspect ratio is not locked, matching UpdateBackgroundImage, which scales the
            // picture separately on each axis.
            this.KeepAspect = false;
            MaximumSize = ImageArtifact.MaximumSize;
            MinimumSize = ImageArtifact.MinimumSize;

            if (Label == null)
            {
                Label = new CRN.TextLabel(string.Empty);
            }
            // The label is created if it is missing and then hidden, so the shape shows only the
            // picture and no caption.
            Label.Visible = false;

            // Runs after the size limits and the hidden label are in place, and before the
            // element's name and picture are applied.
            base.OnConfigureElement();
            // Assigning shape text
            if (_bpmnElement != null)
            {
                // An empty or null DisplayName leaves the current Text unchanged.
                if (!string.IsNullOrEmpty(_bpmnElement.DisplayName))
                {
                    this.Text = _bpmnElement.DisplayName;
                }

                // Load the image if it exists
                if (_bpmnElement.Picture != null)
                {
                    this.Image = new CRN.Image(_bpmnElement.Picture);
                    // Replaces the unscaled image just assigned with a bitmap rendered at the
                    // current Width and Height.
                    UpdateBackgroundImage();
                }
            }
        }

        /// <summary>
        /// Raises the SizeChanged event.
        /// </summary>
        /// <param name="rect">A new size rectangle containing the new size.</param>
        protected override void OnSizeChanged(RectangleF rect)
        {
            base.OnSizeChanged(rect);
            // The bitmap is rebuilt on every resize so the picture always fills the new bounds.
            // UpdateBackgroundImage reads _bpmnElement.Picture, so an element must already be
            // attached when the size changes.
            UpdateBackgroundImage();
        }

        /// <summary>
        /// Validates if the BPMN Element type is the right type for this class.
        /// </summary>
        /// <param name="bpmnElementType"></param>
        /// <returns></returns>
        protected override Boolean ValidateBpmnElementType(ElementDescriptor bpmnElementType)
        {
            if (bpmnElementType.Type == ElementType.ImageArtifact)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Updates the shape path based on the element properties.
        /// </summary>
        protected override void UpdatePath()
        {
            SetPath(GetPath());
        }

        /// <summary>
        /// Updates the back ground image for this shape.
        /// </summary>
        public void UpdateBackgroundImage()
        {
            // Load BPMN Element image
            if (_bpmnElement.Picture != null)
            {

                //Create small image
                Bitmap smallImage = new Bitmap((int)this.Width, (int)this.Height);

                // Attach to Graphics
                Graphics smallGraphic = Graphics.FromImage(smallImage);

                //Fill with white
                smallGraphic.FillRectangle(new SolidBrush(Color.White), new Rectangle(new Point(0, 0), smallImage.Size));

                //Calculate scale
                float factorX = (float)this.Width / _bpmnElement.Picture.Width;
                // Each axis is scaled on its own. For example, a 200x100 shape with a 400x400
                // picture gives factorX 0.5 and factorY 0.25, so the picture is stretched to
                // 200x100. The (int) casts on the bitmap size truncate, and a width or height
                // below 1 makes the Bitmap constructor throw.
                float factorY = (float)this.Height / _bpmnElement.Picture.Height;

                // Get image center
                float x = (this.Width - (_bpmnElement.Picture.Width * factorX)) / 2;
                // Because each factor maps the picture exactly onto the shape, x and y come out as
                // 0 apart from float rounding.
                float y = (this.Height - (_bpmnElement.Picture.Height * factorY)) / 2;

                // Draw image
                smallGraphic.DrawImage(
                     _bpmnElement.Picture, //Image
                     x,
                     y,
                    _bpmnElement.Picture.Width * factorX, //Scale width
                    _bpmnElement.Picture.Height * factorY //Scale heigth
                    );

                Image originalImage = smallImage;
                // The rendered bitmap is copied into a second Bitmap of the same truncated size,
                // and that copy is what the shape displays.
                this.Image = new CRN.Image(new System.Drawing.Bitmap(originalImage, (int)this.Width, (int)this.Height));
            }
            else
            {
                // With no picture, the displayed image is cleared rather than left stale.
                this.Image = null;
            }
        }

        /// <summary>
        /// Implements <see cref="System.Runtime.Serialization.ISerializable.GetObjectData">ISerializable.GetObjectData</see>.
        /// </summary>
        /// <param name="info">The SerializationInfo to populate with data. </param>
        /// <param name="context">The destination for this serialization. </param>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // This writes only what the base writes, and adds no field of this class.
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Creates a new instance that is a copy of the current instance. ICloneable.Clone inplementation.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public override Object Clone()
        {
            // The copy constructor adds nothing of its own, so whatever is copied is copied by the
            // base.
            return new ImageArtifactShape(this);
        }

        /// <summary>
        /// Disposes this object.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            // The field is cleared only after base.Dispose has run, so BpmnElement still returns
            // the element during base disposal.
            _bpmnElement = null;
        }

        #endregion Methods
    }
}
