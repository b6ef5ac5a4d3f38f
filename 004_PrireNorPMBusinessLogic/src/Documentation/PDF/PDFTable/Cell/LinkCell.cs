using System.Drawing;

namespace PrireNor.PM.BusinessLogic.Documentation.PDF.PDFTable.Cell
{
    /// <summary>
    /// Class defining a cell with link
    /// </summary>
    internal class LinkCell : Cell
    {
        /// <summary>
        /// Gets or sets the display text.
        /// </summary>
        /// <value>The display text.</value>
        public string DisplayText
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LinkCell"/> class.
        /// </summary>
        public LinkCell()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LinkCell"/> class.
        /// </summary>
        /// <param name="cellFont">The cell font.</param>
        public LinkCell(Font cellFont)
        {
            // Se le adiciona el estilo link al font
            this._cellFont = new Font(cellFont, FontStyle.Underline);
        }

        /// <summary>
        /// Gets the height of the cell.
        /// </summary>
        /// <returns></returns>
        internal override float GetCellHeight()
        {
            // Height is measured with the underlined font at the cell width, so the wrapped link
            // text decides the row height.
            return PDFDocument.MeasureString(DisplayText, this._cellFont, this.Width).Height;
        }

        /// <summary>
        /// Renders the specified rectangle.
        /// </summary>
        /// <param name="rectangle">The rectangle.</param>
        internal override void Render(RectangleF rectangle)
        {
            // Dibujar el rectangulo
            this.PDFDocument.DrawRectangle(this._border, rectangle);

            // Agregar elementos
            this.PDFDocument.AddLink(this.Text, rectangle);
            // A failure while drawing the display text is swallowed, so the border and the
            // clickable area are kept even when the text cannot be drawn.
            try
            {
                // The link target comes from Text and the visible label from DisplayText, so the
                // two can differ.
                this.PDFDocument.DrawString(this.DisplayText, this._cellFont, Brushes.Blue, rectangle);
            }
            catch
            {
            }
        }
    }
}
