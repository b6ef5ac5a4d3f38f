using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Crainiate.ERM4;
using PrireNor.PM.BusinessLogic.Util;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.UI.Shapes20
{
    /// <summary>
    /// Implements shape for the formatted Text Annotation
    /// </summary>
    [Serializable]
    public class FormattedTextArtifactShape : PrirenorArtifactShape, ISerializable, ICloneable
    {
        /// <summary>
        /// Margin of the text inside the artifact
        /// </summary>
        private const int Margin = 2;

        /// <summary>
        /// FormattedTextArtifact specific BPMN element
        /// </summary>
        private FormattedTextArtifact _bpmnElement;

        /// <summary>
        /// RichTextBox control that hols rendered text
        /// </summary>
        private RichTextBox _richTextBox;

        /// <summary>
        /// RTF text rendering
        /// </summary>
        private Bitmap _textBoxImage;

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="bpmnElement"></param>
        public FormattedTextArtifactShape(FormattedTextArtifact bpmnElement)
            : base(bpmnElement)
        {
        }

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="bpmnElementType"></param>
        public FormattedTextArtifactShape(ElementDescriptor bpmnElementType)
            : base(bpmnElementType)
        {
        }

        /// <summary>
        /// Deserialization constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected FormattedTextArtifactShape(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Get the 'FormattedText' string property
            Text = (string)info.GetValue("FormattedText", typeof(string));
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="prototype"></param>
        public FormattedTextArtifactShape(FormattedTextArtifactShape prototype)
            : base(prototype)
        {
            // Copy the formatted text
            this.Text = prototype.Text;
        }

        /// <summary>
        /// Specific BPMN element
        /// </summary>
        public override GraphicalElementBase BpmnElement
        {
            get
            {
                return _bpmnElement;
            }
            set
            {
                // Any other element type, including null, is rejected with an ArgumentException,
                // so _bpmnElement is always null or a FormattedTextArtifact.
                if (value is FormattedTextArtifact)
                    _bpmnElement = (FormattedTextArtifact)value;
                else
                    throw new ArgumentException("The value for FormattedTextArtifactShape.BpmnElement must be a valid BPMN.FormattedTextArtifact element.", "value");
            }
        }

        /// <summary>
        /// Sets the size of the Text Annotation
        /// </summary>
        public override SizeF MaximumSize
        {
            // The maximum is fixed at 800 by 800; assignments are ignored and the base value is
            // reset to the same constant.
            get { return new SizeF(800, 800); }
            set { base.MaximumSize = new SizeF(800, 800); }
        }

        /// <summary>
        /// The shape's body is a rich text body
        /// </summary>
        public RichTextBox RichTextBox
        {
            get
            {
                // The control is created lazily, because the Text getter and setter may run from a
                // constructor before any other setup.
                if (_richTextBox == null)
                {
                    // Creates a new RichTextbox control
                    _richTextBox = new RichTextBox();
                }

                // Adjust to the size of the graphical element because it is used to calculate the image to be displayed
                _richTextBox.Size = new Size((int)this.Width - FormattedTextArtifactShape.Margin, (int)this.Height - FormattedTextArtifactShape.Margin);
                // Every access resizes the box to the shape size minus Margin, e.g. a 120 by 60
                // shape gives a 118 by 58 box.
                return _richTextBox;
            }
        }

        /// <summary>
        /// The text of the graphical element
        /// </summary>
        public override string Text
        {
            get
            {
                // The text is stored and exchanged as RTF, so serialization, copying and
                // comparison all work on the RTF markup.
                return RichTextBox.Rtf;
            }
            set
            {
                // The comparison skips the bitmap rebuild and the change notification when the
                // same RTF is assigned again.
                if (RichTextBox.Rtf != value)
                {
                    // Does not use the default Z-Graph Text because the rendering for rich text is custom.
                    // A new artifact has no text yet: it is set as empty (Mono's RichTextBox refuses null).
                    RichTextBox.Rtf = value ?? string.Empty;

                    // Updates the text box image that will be rendered by RenderAction()
                    UpdateBackgroundImage();
                    // Notifies changes in the text
                    base.OnTextChanged();
                }
            }
        }

        /// <summary>
        /// Returns a default rectangular path of the size of the control
        /// </summary>
        /// <returns></returns>
        public override GraphicsPath GetPath()
        {
            var path = new GraphicsPath();
            path.AddRectangle(new RectangleF(0, 0, this.Width, this.Height));
            return path;
        }

        /// <summary>
        /// Configures the element when it is added to a system
        /// </summary>
        protected override void OnConfigureElement()
        {
            this.KeepAspect = false;
            base.MinimumSize = FormattedTextArtifact.MinimumSize;

            base.OnConfigureElement();

            // Configure the text of the annotation
            if (_bpmnElement != null)
            {
                // The element text is applied only after base configuration, so the box is sized
                // from the configured shape.
                this.Text = _bpmnElement.Text;
            }
        }

        /// <summary>
        /// This method is called when the rectangle for this shape changes
        /// </summary>
        /// <param name="rect">The new rectangle for the shape</param>
        protected override void OnSizeChanged(RectangleF rect)
        {
            // The base call runs first so Width and Height already hold the new size when the
            // bitmap is rebuilt.
            base.OnSizeChanged(rect);

            // Updates the text box image that will be rendered by RenderAction()
            UpdateBackgroundImage();
        }

        /// <summary>
        /// Renders the body if the element
        /// </summary>
        /// <param name="graphics">The <see cref = "System.Drawing.Graphics" /> object for drawing the body</param>
        /// <param name="render">An <see cref = "Crainiate.ERM4.IRender" /></param>
        /// <param name="renderDesign">An <see cref = "Crainiate.ERM4.IRenderDesign" />indicates if the</param>
        protected override void RenderAction(Graphics graphics, IRender render, IRenderDesign renderDesign)
        {
            // _textBoxImage must already exist here; it is built whenever Text is set to new RTF
            // or the size changes.
            base.RenderAction(graphics, render, renderDesign);

            // Draws the Rich Text box image (as returned from BitmapUtil.RtbToBitmap())
            graphics.DrawImage(_textBoxImage, FormattedTextArtifactShape.Margin / 2, FormattedTextArtifactShape.Margin / 2, RichTextBox.Width, RichTextBox.Height);
        }

        /// <summary>
        /// Updates the path for the element
        /// </summary>
        protected override void UpdatePath()
        {
            SetPath(GetPath());
        }

        /// <summary>
        /// Validates the DiagramElement type
        /// </summary>
        protected override bool ValidateBpmnElementType(ElementDescriptor bpmnElementType)
        {
            if (bpmnElementType.Type == ElementType.FormattedTextArtifact)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Updates the rendering of the Rich text box to a bitmap image to be drawn
        /// as the background image in the RenderAction
        /// </summary>
        private void UpdateBackgroundImage()
        {
            //The previous bitmap must be disposed
            if (_textBoxImage != null)
            {
                // Each rebuild makes a new bitmap, so the old one is released first to free its
                // GDI handle.
                _textBoxImage.Dispose();
            }

            // We suspend events while changing text.changing texts raises an event
            SuspendEvents = true;

            // Returns a Bitmap image based on the rich text box contents
            _textBoxImage = BitmapUtil.RtbToBitmap(RichTextBox, RichTextBox.Width, RichTextBox.Height);

            // The Text Annotation shape will look at its parent's (FormattedTextArtifact) 
            // Image property) for a Bitmap image to render as background (but we will not render it)
            this.Image = new Crainiate.ERM4.Image(_textBoxImage);

            //We place the image inside the shape
            this.Image.Location = new PointF(1,1);

            // Restores event propagation
            SuspendEvents = false;
        }

        /// <summary>
        /// Implements serialization requirements for the shape
        /// </summary>
        /// <param name="info">The serialization info</param>
        /// <param name="context">The streaming context</param>
        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Invokes its base implementation
            base.GetObjectData(info, context);

            //  Serializes the 'FormattedText' property
            info.AddValue("FormattedText", Text);
        }

        /// <summary>
        /// Supports Clone() operations
        /// </summary>
        /// <returns>The copied Text Annotation</returns>
        public override Object Clone()
        {
            // Cloning goes through the copy constructor, which copies the RTF and so builds a
            // separate text box and bitmap.
            return new FormattedTextArtifactShape(this);
        }

        /// <summary>
        /// Disposes delegates and constructor variables
        /// </summary>
        public override void Dispose()
        {
            // The text box and bitmap belong to this shape alone, so both are disposed and cleared
            // to avoid double disposal.
            base.Dispose();

            _bpmnElement = null;

            if (_richTextBox != null)
            {
                _richTextBox.Dispose();
                _richTextBox = null;
            }

            if (_textBoxImage != null)
            {
                _textBoxImage.Dispose();
                _textBoxImage = null;
            }
        }
    }
}
