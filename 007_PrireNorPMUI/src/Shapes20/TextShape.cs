/*
 * Draws a free-standing, resizable text box: a borderless, transparent rectangle whose label shows
 * the text. Initialize sets the fixed look and, when GraphicalProperties are given, the label's
 * font, colour, alignment, size and location from their Formatting, TextSize and TextLocation. The
 * path is a rectangle over Rectangle and is rebuilt on each size change. The shape also takes part
 * in routing groups and can be tied to a related Element.
 */
using Crainiate.ERM4;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Permissions;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.UI.Routing;

namespace PrireNor.PM.UI.Shapes20
{
    /// <summary>
    /// Besides the editable shape behaviour, it implements IRoutingGroup.
    /// </summary>
    public class TextShape : BaseEditableShape, IRoutingGroup
    {
        /// <summary>
        /// Saved formatting, size and location; null for shapes built with the parameterless
        /// constructor, and then only the defaults in Initialize apply.
        /// </summary>
        private GraphicalProperties _graphicalProperties;

        public static SizeF DefaultSize
        {
            get
            {
                // Size used when GraphicalProperties give an empty TextSize; a new 90 by 60 value
                // is returned on every read.
                return new SizeF(90, 60);
            }
        }

        public TextShape()
        {
            // With no properties, Initialize only applies the defaults and leaves Size as the base
            // set it.
            Initialize();
        }

        public TextShape(GraphicalProperties graphicalProperties, string text)
        {
            // Must be assigned before Initialize, which reads it; Text is set afterwards so the
            // new label gets it.
            _graphicalProperties = graphicalProperties;
            Initialize();
            this.Text = text;
        }

        #region Deserialization Constructor
        public TextShape(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion

        #region Copy Constructor
        public TextShape(TextShape prototype)
            : base(prototype)
        {
            // Takes the prototype's properties and related element as they are; Initialize is not
            // run for the copy.
            _graphicalProperties = prototype._graphicalProperties;
            RelatedElement = prototype.RelatedElement;
        }
        #endregion

        #region Public Properties

        public GraphicalProperties GraphicalProperties
        {
            get
            {
                return _graphicalProperties;
            }
        }

        /// <summary>
        /// Returns true if the label should be displayed
        /// </summary>
        public override bool ShowLabel
        {
            // Always true, since the label is the whole content of this shape.
            get { return true; }
        }

        public Element RelatedElement
        {
            get;
            set;
        }

        #endregion

        //Get the shape path
        public override GraphicsPath GetPath()
        {
            GraphicsPath path = new GraphicsPath();

            // The path is the shape's Rectangle, so the whole box is the shape outline.
            path.AddRectangle(Rectangle);
            path.CloseFigure();

            return path;
        }

        /// <summary>
        /// Left empty, so outside colour changes cannot replace the transparent back colour or turn
        /// the border on.
        /// </summary>
        public override void SetColors(Color borderColor, Color backColor, bool useGradient)
        {
        }

        public override void SetTextColor(Color textColor)
        {
            Label.Color = textColor;
        }

        public override void RestoreTextColor()
        {
            // Without saved properties the colour set by SetTextColor stays.
            if (_graphicalProperties != null)
            {
                Label.Color = _graphicalProperties.Formatting.ColorFont;
            }
        }

        //Overriden protected methods
        protected override void OnSizeChanged(RectangleF rect)
        {
            // The base handles the size change first, then the rectangle path is rebuilt to the
            // new bounds.
            base.OnSizeChanged(rect);

            UpdatePath();
        }

        //Update ERM Path
        protected void UpdatePath()
        {
            SetPath(GetPath());
        }

        private void Initialize()
        {
            // An alpha of 0 makes the background fully transparent.
            this.BackColor = Color.FromArgb(0, Color.White);
            this.DrawBorder = false;
            this.DrawGradient = false;
            this.DrawShadow = false;
            this.KeepAspect = false;
            // Bounds that apply to every text box: 50 by 20 up to 180 by 100.
            MinimumSize = new SizeF(50, 20);
            MaximumSize = new SizeF(180, 100);

            Label = new TextLabel();
            Label.LineAlignment = StringAlignment.Near;
            Label.FontName = "Segoe UI";

            // Formatting errors are caught just below, but the size and location steps after them
            // still run.
            if (_graphicalProperties != null)
            {
                // Set common properties
                try
                {
                    Label.Alignment = _graphicalProperties.Formatting.Alignment;
                    Label.Color = _graphicalProperties.Formatting.ColorFont;
                    Label.FontSize = _graphicalProperties.Formatting.SizeFont;
                    bool bold, italic, strike, underline;
                    // Fails for an unknown font name; the empty catch then leaves the font as
                    // Segoe UI, while the alignment, colour and size set above are kept.
                    FontFamily testFontFamily = new FontFamily(_graphicalProperties.Formatting.FontName);
                    try
                    {
                        // Families that have a regular style take the four style flags exactly as
                        // saved.
                        if (testFontFamily.IsStyleAvailable(FontStyle.Regular))
                        {
                            Label.Bold = _graphicalProperties.Formatting.Bold;
                            Label.Italic = _graphicalProperties.Formatting.Italic;
                            Label.Strikeout = _graphicalProperties.Formatting.Strikeout;
                            Label.Underline = _graphicalProperties.Formatting.Underline;
                        }
                        else
                        {
                            // A family without a regular style gets each style it supports forced
                            // on; for styles it lacks, the saved flag is used.
                            bold = testFontFamily.IsStyleAvailable(FontStyle.Bold);
                            italic = testFontFamily.IsStyleAvailable(FontStyle.Italic);
                            strike = testFontFamily.IsStyleAvailable(FontStyle.Strikeout);
                            underline = testFontFamily.IsStyleAvailable(FontStyle.Underline);
                            if (bold)
                                Label.Bold = true;
                            else
                                Label.Bold = _graphicalProperties.Formatting.Bold;
                            if (italic)
                                Label.Italic = true;
                            else
                                Label.Italic = _graphicalProperties.Formatting.Italic;
                            if (strike)
                                Label.Strikeout = true;
                            else
                                Label.Strikeout = _graphicalProperties.Formatting.Strikeout;
                            if (underline)
                                Label.Underline = true;
                            else
                                Label.Underline = _graphicalProperties.Formatting.Underline;

                        }
                    }
                    finally
                    {
                        // The FontFamily was only used to test styles, so it is disposed even when
                        // a check throws.
                        if (testFontFamily != null)
                            testFontFamily.Dispose();
                    }
                    // Set only after the style checks pass, so a failed check keeps the default
                    // font name.
                    Label.FontName = _graphicalProperties.Formatting.FontName;
                }
                catch
                {
                }

                // Set the text Size
                if (!_graphicalProperties.TextSize.IsEmpty)
                {
                    Size = _graphicalProperties.TextSize;
                }
                else
                {
                    Size = DefaultSize;
                }

                // Set the location
                if (!_graphicalProperties.TextLocation.IsEmpty)
                {
                    // An empty TextLocation leaves the location unchanged.
                    Location = _graphicalProperties.TextLocation;
                }
            }

            // Builds the first path from the size set above.
            UpdatePath();
        }

        public override object Clone()
        {
            return new TextShape(this);
        }

        public override void Dispose()
        {
            base.Dispose();
            // The properties reference is dropped after the base is disposed.
            _graphicalProperties = null;
        }
    }
}
