/*
 * Table cell that sizes and draws its text as HTML. Its height is measured at the cell's width,
 * and the border is drawn first. Any exception while drawing the HTML is swallowed, which leaves
 * just the bordered cell.
 */
using System.Drawing;

namespace PrireNor.PM.BusinessLogic.Documentation.PDF.PDFTable.Cell
{
    /// <summary>
    /// A cell whose text is HTML, drawn as HTML.
    /// </summary>
    internal class HTMLCell : Cell
    {
        internal override float GetCellHeight()
        {
            return PDFDocument.MeasureStringHtml(Text, _cellFont, Width).Height;
        }

        internal override void Render(RectangleF rectangle)
        {
            PDFDocument.DrawRectangle(_border, rectangle);
            try
            {
                PDFDocument.DrawStringHtml(Text, _cellFont, Brushes.Black, rectangle);
            }
            catch
            {
            }
        }
    }
}
