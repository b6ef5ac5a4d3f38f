using System.Drawing;

namespace PrireNor.PM.BusinessLogic.Documentation.PDF.PDFTable.Cell
{
    /// <summary>
    /// Represents a header cell
    /// </summary>
    internal class HeaderCell : Cell
    {
        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="cellFont">Cell font</param>
        public HeaderCell(Font cellFont)
	    {
            _cellFont = cellFont;
	    }

        /// <summary>
        /// Renders the cell using a rectangle
        /// </summary>
        /// <param name="rectangle">Rectangle to print the cell</param>
        internal override void Render(RectangleF rectangle)
        {
            // Text is centred both ways inside the cell rectangle.
            var stringFormat = new StringFormat();
            stringFormat.Alignment = StringAlignment.Center;
            stringFormat.LineAlignment = StringAlignment.Center;

            //Render the rectangle
            PDFDocument.FillRectangle(Brushes.LightGray, rectangle);
            PDFDocument.DrawRectangle(_border, rectangle);

            //Render the text
            try
            {
                // Drawing errors are swallowed, leaving the shaded, bordered cell without text
                // rather than stopping the document.
                PDFDocument.DrawString(Text, _cellFont, Brushes.Black, rectangle, stringFormat);
            }
            catch { }

        }
    }
}
