/*
 * Draws the flow chart through the base renderer, then overlays a notice box near the bottom right
 * of the current page. Callers set InfoMessage and InfoAlpha, and each repaint reads them. The
 * alpha fades the border, the gradient's end colour, the icon and the text together. Both drawing
 * routines follow the same steps: measure the text, grow the text zone until every character fits,
 * place a rounded box relative to the page rectangle, then draw the border, fill, icon and text.
 */
using System;
using System.Linq;
using PrireNor.PM.UI.Controls;
using Crainiate.ERM4.Renderers;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Drawing.Imaging;
using PrireNor.PM.UI.Shapes20;
using PrireNor.PM.Resources.UI;

namespace PrireNor.PM.UI.Logic
{
    /// <summary>
    /// Process render to implement specific render from Modeler
    /// </summary>
    internal class ModelerProcessRender : DiagramRender<DiagramFlowChart>
    {
        #region Fields

        /// <summary>
        /// Used as the alpha in Color.FromArgb, which throws outside 0–255; zero or below hides the
        /// message.
        /// </summary>
        private int infoAlpha;
        /// <summary>
        /// Null or empty hides the message whatever the alpha is.
        /// </summary>
        private string infoMessage;
        #endregion

        #region Constructors

        public ModelerProcessRender(DiagramFlowChart flowChart)
            : base(flowChart)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Informative alpha
        /// </summary>
        public int InfoAlpha
        {
            get
            {
                return infoAlpha;
            }
            set
            {
                infoAlpha = value;
            }
        }

        /// <summary>
        /// Informative message
        /// </summary>
        public string InfoMessage
        {
            get
            {
                return infoMessage;
            }
            set
            {
                infoMessage = value;
            }
        }

        #endregion

        #region Overrided methods

        /// <summary>
        /// Renders the informative message after the diagram
        /// </summary>
        /// <param name="graphics">Graphic properties</param>
        protected override void OnPostRender(Graphics graphics)
        {
            // The base pass runs first so the message is painted on top of the diagram.
            base.OnPostRender(graphics);

            // Render informative message
            if (this.infoAlpha > 0 && !String.IsNullOrEmpty(this.infoMessage))
            {
                this.renderInfoMessageBottom(graphics);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Renders the informative message
        /// </summary>
        /// <param name="graphics">Graphics reference</param>
        private void renderInfoMessage(Graphics graphics)
        {
            // Measure string
            Font font = new Font("Segoe UI", 9);
            // The text is centred vertically in its zone and left-aligned, so it lines up with the
            // icon.
            StringFormat format = new StringFormat();
            format.LineAlignment = StringAlignment.Center;
            format.Alignment = StringAlignment.Near;

            // Starts at one 200-wide, 16-high row; only the width grows.
            RectangleF textZone = new RectangleF(0, 0, 200, 16);
            int charsFitted;
            int linesFilled;
            int stringLength = this.infoMessage.Length;
            // Each pass measures with the current size and widens by 10 while characters are cut
            // off; a message needing 230 pixels goes 200, 210, 220, 230 and stops.
            do
            {
                // Measure and adjust message
                graphics.MeasureString(this.infoMessage, font, textZone.Size, format, out charsFitted, out linesFilled);
                if (charsFitted < stringLength)
                {
                    textZone.Width += 10;
                }
            }
            while (charsFitted < stringLength);

            // Create rectangle
            Rectangle pageZone = this.FlowChart.CurrentPageRectangle;
            // The box's right edge lands 60 pixels inside the page's right edge (X + width = right
            // − w − 110 + w + 50), 2 pixels below its top; the extra 50 holds the icon.
            Rectangle rect = new Rectangle(pageZone.X + pageZone.Width - (int)textZone.Width - 110, pageZone.Y + 2, (int)textZone.Width + 50, 36);

            // Draw rounded rectangle
            GraphicsPath path = new GraphicsPath();
            ShapeUtil.DrawRoundedRectangle(path, rect, 8);

            // Create pen and brushes
            Pen pen = new Pen(Color.FromArgb(this.infoAlpha, 148, 148, 148), 3);
            // Runs from opaque WhiteSmoke to a grey that fades with the alpha.
            Brush back = new LinearGradientBrush(
                rect,
                Color.WhiteSmoke,
                Color.FromArgb(this.infoAlpha, 220, 220, 220),
                LinearGradientMode.ForwardDiagonal);

            // The border is stroked before the fill, so the fill paints over the inner half of the
            // 3-pixel pen.
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            graphics.DrawPath(pen, path);
            graphics.FillPath(back, path);
            path.Dispose();

            // Creat image attributes
            ColorMatrix matrix = new ColorMatrix();
            // An identity matrix except Matrix33, which scales the icon's alpha; an InfoAlpha of
            // 128 gives about 0.50.
            matrix.Matrix00 = matrix.Matrix11 = matrix.Matrix22 = matrix.Matrix44 = 1;
            matrix.Matrix33 = this.infoAlpha / 255.0f;
            ImageAttributes attr = new ImageAttributes();
            attr.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
            graphics.DrawImage(
                Images.AddToPalette16,
                new Rectangle(rect.X + 12, rect.Y + 6, 24, 24),
                0,
                0,
                24,
                24,
                GraphicsUnit.Pixel,
                attr);

            // Create brush
            Brush textBrush = new SolidBrush(Color.FromArgb(this.infoAlpha, 41, 67, 89));
            graphics.DrawString(this.infoMessage, font, textBrush, new RectangleF(rect.X + 42, rect.Y + 10, textZone.Width, textZone.Height), format);
        }

        /// <summary>
        /// Renders the informative message in the bottom zone
        /// </summary>
        /// <param name="graphics">Graphics reference</param>
        private void renderInfoMessageBottom(Graphics graphics)
        {
            // Measure string
            Font font = new Font("Segoe UI", 9);
            StringFormat format = new StringFormat();
            format.LineAlignment = StringAlignment.Center;
            format.Alignment = StringAlignment.Near;

            // Get rows
            int rowSize = font.Height;
            // Width stays fixed at 150 and the height grows one font row per pass. With a font
            // height of 15 and text needing three lines, it goes 17, 32, 47.
            RectangleF textZone = new RectangleF(0, 0, 150, rowSize + 2);
            int charsFitted = 0;
            int linesFilled = 0;
            int stringLength = this.infoMessage.Length;
            do
            {
                // Measure and adjust message
                graphics.MeasureString(this.infoMessage, font, textZone.Size, format, out charsFitted, out linesFilled);
                if (charsFitted < stringLength)
                {
                    textZone.Height += rowSize;
                }
            }
            while (charsFitted < stringLength);

            // Create rectangle
            Rectangle pageZone = this.FlowChart.CurrentPageRectangle;
            // Both size terms cancel, so the box's right edge and bottom edge each sit 30 pixels
            // inside the page however long the message is, and the box grows upward and leftward.
            Rectangle rect = new Rectangle(
                pageZone.X + pageZone.Width - (int)textZone.Width - 80,
                pageZone.Bottom - (int)textZone.Height - 50,
                (int)textZone.Width + 50,
                (int)textZone.Height + 20);

            // Draw rounded rectangle
            GraphicsPath path = new GraphicsPath();
            ShapeUtil.DrawRoundedRectangle(path, rect, 8);
            // The using blocks dispose the pen and gradient brush once the path is drawn and
            // filled.
            using (Pen pen = new Pen(Color.FromArgb(this.infoAlpha, 148, 148, 148), 3))
            using (Brush back = new LinearGradientBrush(
                rect,
                Color.WhiteSmoke,
                Color.FromArgb(this.infoAlpha, 220, 220, 220),
                LinearGradientMode.ForwardDiagonal))
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.DrawPath(pen, path);
                graphics.FillPath(back, path);
            }

            path.Dispose();

            // Creat image attributes
            ColorMatrix matrix = new ColorMatrix();
            matrix.Matrix00 = matrix.Matrix11 = matrix.Matrix22 = matrix.Matrix44 = 1;
            // Same fade as the border: the bitmap's alpha is multiplied by InfoAlpha / 255.
            matrix.Matrix33 = this.infoAlpha / 255.0f;
            ImageAttributes attr = new ImageAttributes();
            attr.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
            graphics.DrawImage(
                Images.BringText,
                new Rectangle(rect.X + 12, rect.Y + 10, 24, 24),
                0,
                0,
                24,
                24,
                GraphicsUnit.Pixel,
                attr);

            // Create brush
            using (Brush textBrush = new SolidBrush(Color.FromArgb(this.infoAlpha, 41, 67, 89)))
            {
                // The text starts 42 pixels in, to the right of the 24-pixel icon drawn at 12, and
                // uses the measured zone so it wraps exactly as measured.
                graphics.DrawString(this.infoMessage, font, textBrush, new RectangleF(rect.X + 42, rect.Y + 10, textZone.Width, textZone.Height), format);
            }
        }

        #endregion
    }
}
