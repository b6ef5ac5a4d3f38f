using System;
using System.Drawing;
using System.Runtime.Serialization;
using PrireNor.PM.BusinessEntities;
using CRN = Crainiate.ERM4;
using PrireNor.PM.Resources.General;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.UI.Shapes20
{
    /// <summary>
    /// Provides the concrete HeaderArtifact shape for the Graphical Editor.
    /// </summary>
    [Serializable]
    public class HeaderArtifactShape : PrirenorArtifactShape, ISerializable, ICloneable
    {
        #region Class Members
        /// <summary>
        /// Class member, store a BPMN model reference.
        /// </summary>
        private HeaderArtifact _bpmnElement;
        #endregion Class Members

        #region Properties
        /// <summary>
        /// The BPMN model element being displayed by the shape.
        /// </summary>
        public override GraphicalElementBase BpmnElement
        {
            get { return _bpmnElement; }
            set
            {
                // A null value fails this type test and throws, exactly like an element of the
                // wrong type.
                if (value is HeaderArtifact)
                {
                    _bpmnElement = (HeaderArtifact)value;
                }
                else
                {
                    throw new ArgumentException("The value for HeaderArtifactShape.BpmnElement must be a valid BPMN.HeaderArtifact element.", "value");
                }
            }
        }

        /// <summary>
        /// Inicate if this shape supports pie menu , general task return true , for sub process return false.
        /// </summary>
        public override Boolean SupportsPieMenu
        {
            get
            {
                // The header never offers the pie menu.
                return false;
            }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Constructor using a BPMN element.
        /// </summary>
        /// <param name="bpmnElement">The BPMN model element.</param>
        public HeaderArtifactShape(HeaderArtifact bpmnElement)
            : base(bpmnElement)
        {
        }

        /// <summary>
        /// Constructor using descriptor type.
        /// </summary>
        /// <param name="bpmnElementType">The BPMN descriptor type.</param>
        public HeaderArtifactShape(ElementDescriptor bpmnElementType)
            : base(bpmnElementType)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected HeaderArtifactShape(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Clone constructor.
        /// </summary>
        /// <param name="prototype">The object being cloned</param>
        public HeaderArtifactShape(HeaderArtifactShape prototype)
            : base(prototype)
        {
        }

        #endregion Constructors


        #region Methods

        /// <summary>
        /// Method that return the path of this shape.
        /// </summary>
        /// <returns>a graphic path with the shape.</returns>
        public override System.Drawing.Drawing2D.GraphicsPath GetPath()
        {
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            path.AddRectangle(new RectangleF(0, 0, this.Width, this.Height));
            // The line at y = 60 closes the title band that RenderDiagramTitle fills from 0 to 60.
            // On a shape shorter than 60, the line lies below the rectangle.
            path.AddLine(0, 60, this.Width, 60);
            return path;
        }

        /// <summary>
        /// Validates if the BPMN Element type is the right type for this class.
        /// </summary>
        /// <param name="bpmnElementType"></param>
        /// <returns></returns>
        protected override Boolean ValidateBpmnElementType(ElementDescriptor bpmnElementType)
        {
            if (bpmnElementType.Type == ElementType.HeaderArtifact)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Starts performing any necessary processing to use the shape's attached BpmnElement.
        /// </summary>
        /// <remarks> Every shape will call this method when the BpmnElement is set after construction. Shapes should perform any procedure
        /// needed to correctly represent the attached BpmnElement on this method.</remarks>
        protected override void OnConfigureElement()
        {
            //We must overwrite the MiniuimSize and MaximumSize
            KeepAspect = false;
            MaximumSize = HeaderArtifact.MaximumSize;
            // Size limits come from HeaderArtifact and are set before the base configuration runs.
            MinimumSize = HeaderArtifact.MinimumSize;

            if (Label == null)
            {
                Label = new CRN.TextLabel(string.Empty);
            }
            // The label stays hidden, but its Color and FontName still drive every string the
            // header draws, so it must exist before Render runs.
            Label.Visible = false;

            //Called the base method to create normals properties
            base.OnConfigureElement();

            // This is set after base.OnConfigureElement so that any border width chosen by the
            // base is replaced with 1.
            this.BorderWidth = 1;
        }

        /// <summary>
        /// Updates the shape path based on the element properties.
        /// </summary>
        protected override void UpdatePath()
        {
            SetPath(GetPath());
        }

        /// <summary>
        /// Overrides graphical element's rendering function for custom design.
        /// </summary>
        /// <param name="graphics">Graphics context where the shape will be painted.</param>
        /// <param name="render">Render argument indicating the intention of the current rendering process.</param>
        protected override void Render(Graphics graphics, CRN.IRender render)
        {
            //calling base class
            base.Render(graphics, render);

            // The base draws first, so the title and properties are painted on top of it. The
            // three text passes do not overlap, so their order among themselves does not matter.
            RenderDiagramTitle(graphics, render);

            RenderDiagramPropertiesTitles(graphics, render);

            RenderDiagramPropertiesValues(graphics, render);
        }

        /// <summary>
        /// Draw diagram header 
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="render"></param>
        private void RenderDiagramTitle(Graphics graphics, CRN.IRender render)
        {
            // Label is not null here because OnConfigureElement always creates one.
            using (Brush fontBrush = new SolidBrush(this.Label.Color))
            {
                using (StringFormat sf = new StringFormat())
                {
                    sf.Alignment = StringAlignment.Near;
                    sf.LineAlignment = StringAlignment.Center;
                    // The title is an 18-point bold font built directly from the label's font
                    // name, not through CreateFont.
                    using (Font textFont = new Font(Label.FontName, 18, FontStyle.Bold))
                    {
                        // This band covers the same 0 to 60 strip that GetPath separates with its
                        // line.
                        RectangleF shapeRect = new RectangleF(0, 0, this.Width, 60);
                        graphics.DrawString(_bpmnElement.Diagram.DisplayName, textFont, fontBrush, shapeRect, sf);

                    }
                }
            }

        }

        /// <summary>
        /// Draw process diagram properties titles
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="render"></param>
        private void RenderDiagramPropertiesTitles(Graphics graphics, CRN.IRender render)
        {
            //Insert Hearer Titles
            using (Brush fontBrush = new SolidBrush(Label.Color))
            {
                using (Font textFont = new Font(Label.FontName, 8, FontStyle.Bold))
                {

                    using (StringFormat sf = new StringFormat())
                    {
                        // Titles are right-aligned in an 80-wide column, and the values start at x
                        // = 100, which leaves a 20-pixel gap.
                        sf.Alignment = StringAlignment.Far;
                        sf.LineAlignment = StringAlignment.Near;

                        //Item 1 Author
                        RectangleF rectTitle = new RectangleF(0, 70, 80, 25);
                        // The rows start at y = 70, 90 and 110. Each is 25 high but spaced 20
                        // apart, so adjacent rows overlap by 5.
                        graphics.DrawString(PropertiesStrings.Author + ":", textFont, fontBrush, rectTitle, sf);
                        //Item 2 Process Version
                        rectTitle = new RectangleF(0, 90, 80, 25);
                        graphics.DrawString(PropertiesStrings.Version + ":", textFont, fontBrush, rectTitle, sf);
                        //Item 3 Process Documentation
                        rectTitle = new RectangleF(0, 110, 80, 25);
                        graphics.DrawString(PropertiesStrings.Documentation + ":", textFont, fontBrush, rectTitle, sf);

                    }
                }
            }
        }

        /// <summary>
        /// Draw process diagram properties values
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="render"></param>
        private void RenderDiagramPropertiesValues(Graphics graphics, CRN.IRender render)
        {
            using (Brush fontBrush = new SolidBrush(Label.Color))
            {
                //Create font
                Font textFont = CreateFont(Label.FontName, 8f);

                if (textFont == null) return;

                using (StringFormat sf = new StringFormat())
                {
                    sf.Alignment = StringAlignment.Near;
                    sf.LineAlignment = StringAlignment.Near;

                    //Item 1 Author
                    RectangleF rectValue = new RectangleF(100, 70, this.Width - 125, 25);
                    // Each value box runs from x = 100 to 25 short of the right edge. For example,
                    // Width 400 gives a box 275 wide.
                    graphics.DrawString(this._bpmnElement.Diagram.Author, textFont, fontBrush, rectValue, sf);
                    //Item 2 Process Version
                    rectValue = new RectangleF(100, 90, this.Width - 125, 25);
                    graphics.DrawString(this._bpmnElement.Diagram.Version, textFont, fontBrush, rectValue, sf);
                    //Item 3 Process Documentation
                    rectValue = new RectangleF(100, 110, this.Width - 125, this.Height - 125);
                    // LineLimit draws only whole lines that fit inside the box, so no line is cut
                    // off halfway.
                    sf.FormatFlags = StringFormatFlags.LineLimit;
                    // Text that does not fit is cut at a word boundary and ends with an ellipsis.
                    sf.Trimming = StringTrimming.EllipsisWord;
                    // XHTML documentation is reduced to its decoded plain text; any other text is
                    // drawn as stored.
                    graphics.DrawString(XHTMLUtil.IsXHTML(_bpmnElement.Diagram.Documentation) ? XHTMLUtil.GetDecodedPlainText(_bpmnElement.Diagram.Documentation)
                                        : _bpmnElement.Diagram.Documentation,
                                        textFont,
                                        fontBrush,
                                        rectValue,
                                        sf);
                }
            }
        }

        /// <summary>
        /// Creates the font.
        /// </summary>
        /// <param name="fontName">Name of the font.</param>
        /// <param name="fontSize">Size of the font.</param>
        /// <returns></returns>
        private Font CreateFont(string fontName, float fontSize)
        {
            try
            {
                Boolean isItalic = false;
                Boolean isBold = false;
                Boolean isStrikeout = false;
                Boolean isUnderline = false;
                Font returnValue;

                // An unknown family name throws here, and the catch below falls back to Segoe UI
                // at the same size.
                using (FontFamily fontFamily = new FontFamily(fontName))
                {
                    // Regular is preferred. Otherwise every style the family offers is combined,
                    // so a family offering only Bold and Italic gives Bold | Italic.
                    if (fontFamily.IsStyleAvailable(FontStyle.Regular))
                        returnValue = new Font(fontName, fontSize);
                    else
                    {
                        //Get font properties
                        isBold = fontFamily.IsStyleAvailable(FontStyle.Bold);
                        isItalic = fontFamily.IsStyleAvailable(FontStyle.Italic);
                        isStrikeout = fontFamily.IsStyleAvailable(FontStyle.Strikeout);
                        isUnderline = fontFamily.IsStyleAvailable(FontStyle.Underline);

                        //Validate fonts styles supportation
                        FontStyle fontStyles = new FontStyle();
                        if (isBold)
                            fontStyles |= FontStyle.Bold;
                        else
                            fontStyles &= ~FontStyle.Bold;

                        if (isItalic)
                            fontStyles |= FontStyle.Italic;
                        else
                            fontStyles &= ~FontStyle.Italic;

                        if (isStrikeout)
                            fontStyles |= FontStyle.Strikeout;
                        else
                            fontStyles &= ~FontStyle.Strikeout;

                        if (isUnderline)
                            fontStyles |= FontStyle.Underline;
                        else
                            fontStyles &= ~FontStyle.Underline;

                        returnValue = new Font(fontName, fontSize, fontStyles);
                    }
                }
                return returnValue;
            }
            catch (Exception)
            {
                // Any failure while building the font, including an unknown name, gives the
                // default face at the requested size.
                return new Font("Segoe UI", fontSize); //return by default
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
            return new HeaderArtifactShape(this);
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
