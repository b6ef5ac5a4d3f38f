using System;
using System.Collections.Generic;
using System.Drawing;
using C1.C1Pdf;

namespace PrireNor.PM.BusinessLogic.Documentation.PDF.PDFTable
{
    /// <summary>
    /// A PDF table: a header row and the body rows, drawn row by row from the cursor down. A row that
    /// would cross the bottom margin starts a new page, where the header row is drawn again.
    /// </summary>
    public class Table
    {
        public Table()
        {
            Rows = new List<Row>();
        }

        public C1PdfDocument PDFDocument { get; set; }

        public Row HeaderRow { get; set; }

        public List<Row> Rows { get; private set; }

        /// <summary>
        /// Draws the table at the top of pageRectangle and returns the space left below it.
        /// </summary>
        internal RectangleF Render(RectangleF pageRectangle, RectangleF fullPageRectangle, SizeF pageMargins)
        {
            RectangleF cursor = pageRectangle;
            if (HeaderRow != null)
            {
                cursor = RenderRow(HeaderRow, cursor, fullPageRectangle, pageMargins, false);
            }
            foreach (Row row in Rows)
            {
                cursor = RenderRow(row, cursor, fullPageRectangle, pageMargins, true);
            }
            return cursor;
        }

        private RectangleF RenderRow(Row row, RectangleF cursor, RectangleF fullPageRectangle, SizeF pageMargins, bool repeatHeader)
        {
            float bottomLimit = fullPageRectangle.Bottom - Math.Abs(pageMargins.Height);
            if (cursor.Y + row.RowHeight > bottomLimit)
            {
                PDFDocument.NewPage();
                cursor.Y = fullPageRectangle.Top + Math.Abs(pageMargins.Height);
                cursor.Height = bottomLimit - cursor.Y;
                if (repeatHeader && HeaderRow != null)
                {
                    cursor = RenderRow(HeaderRow, cursor, fullPageRectangle, pageMargins, false);
                }
            }

            row.Render(new RectangleF(cursor.X, cursor.Y, cursor.Width, row.RowHeight));
            cursor.Y += row.RowHeight;
            cursor.Height -= row.RowHeight;
            return cursor;
        }
    }
}
