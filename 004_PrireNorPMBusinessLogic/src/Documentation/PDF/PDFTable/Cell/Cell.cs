using System.Drawing;
using C1.C1Pdf;
using PrireNor.PM.BusinessEntities.Documentation;

namespace PrireNor.PM.BusinessLogic.Documentation.PDF.PDFTable.Cell
{
    /// <summary>
    /// A plain text cell of a PDF table: a bordered rectangle with its text wrapped to the cell width.
    /// Subclasses change what is measured and drawn.
    /// </summary>
    public class Cell
    {
        protected Font _cellFont;
        protected Pen _border = Pens.Black;

        public Cell()
        {
        }

        public Cell(Font cellFont)
        {
            _cellFont = cellFont;
        }

        public C1PdfDocument PDFDocument { get; set; }

        public string Text { get; set; }

        public float Width { get; set; }

        public float Height { get; set; }

        public ExtendedAttributeType ExtendedAttributeType { get; set; }

        /// <summary>
        /// Height the text needs at the cell width.
        /// </summary>
        internal virtual float GetCellHeight()
        {
            return PDFDocument.MeasureString(Text, _cellFont, Width).Height;
        }

        internal virtual void Render(RectangleF rectangle)
        {
            PDFDocument.DrawRectangle(_border, rectangle);
            // As in the other cells, a failed text draw keeps the bordered cell.
            try
            {
                PDFDocument.DrawString(Text, _cellFont, Brushes.Black, rectangle);
            }
            catch
            {
            }
        }
    }
}
