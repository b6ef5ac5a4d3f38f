/*
 * Builds a table of contents inside a C1PdfDocument. Elements are collected with AddTOCElement,
 * and Render draws a centred title and then each element on a new page. It then moves the pages
 * from that first table-of-contents page onward so they follow the first page. One RectangleF is
 * passed through every rendering call, and each call returns it moved below what it drew.
 * PDFDocument must be set before Render or the break helpers run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using C1.C1Pdf;


namespace PrireNor.PM.BusinessLogic.Documentation.PDF.PDFTOC
{
    public class TOCPDF
    {
        #region Internal Members
        /// <summary>
        /// Elements are drawn in the order they were added.
        /// </summary>
        private List<TOCElement> _tocBookmarks;
        #endregion

        #region Properties
        public C1PdfDocument PDFDocument { get; set; }
        public string TOCTitle { get; set; }
        #endregion

        #region Constructors
        public TOCPDF()
        {
            this.TOCTitle = String.Empty;
            _tocBookmarks = new List<TOCElement>();
        }
        #endregion

        #region Public Methods
        public void AddTOCElement(TOCElement tocElement)
        {
            _tocBookmarks.Add(tocElement);
        }
        #endregion

        #region Internal Methods
        internal void Render(System.Drawing.Font font, RectangleF pageRectangle, SizeF pageMargins)
        {
            //Create a new page
            InsertPageBreak(ref pageRectangle, pageMargins);

            // Index of the page just created, where the table of contents starts.
            int pageIndex = this.PDFDocument.CurrentPage;


            System.Drawing.StringFormat stringFormat = new StringFormat();
            stringFormat.Alignment = StringAlignment.Center;
            stringFormat.LineAlignment = StringAlignment.Center;
            RectangleF rectPage = this.PDFDocument.PageRectangle;

            pageRectangle = this.RenderParagraph(this.TOCTitle, font, stringFormat, pageRectangle, rectPage, pageMargins);
            this.InsertLineBreak(ref pageRectangle, font, pageMargins);

            foreach (TOCElement tocElement in _tocBookmarks)
            {
                pageRectangle = tocElement.Render(font, pageRectangle, rectPage, pageMargins);
            }



            // The two pages at index 1 are removed first; if both sat before pageIndex,
            // subtracting 2 keeps it pointing at the first table-of-contents page.
            this.PDFDocument.Pages.Remove(this.PDFDocument.Pages[1]);
            this.PDFDocument.Pages.Remove(this.PDFDocument.Pages[1]);
            pageIndex = pageIndex - 2;

            // Example: with 10 pages left and pageIndex 7, intRange is 3, so pages 7 to 9 are
            // copied out, removed and reinserted at index 1.
            int intRange = this.PDFDocument.Pages.Count - pageIndex;
            C1.C1Pdf.PdfPage[] pages = new PdfPage[intRange];
            this.PDFDocument.Pages.CopyTo(pageIndex, pages, 0, intRange);
            this.PDFDocument.Pages.RemoveRange(pageIndex, intRange);
            this.PDFDocument.Pages.InsertRange(1, pages);

        }
        #endregion

        #region Private Methods
        public void InsertLineBreak(ref RectangleF pageRectangle, Font font, SizeF pageMargins)
        {
            RectangleF rectPage = this.PDFDocument.PageRectangle;
            pageRectangle = this.RenderParagraph(Environment.NewLine, font, pageRectangle, rectPage, pageMargins);
        }

        public  void InsertPageBreak(ref RectangleF pageRectangle, SizeF pageMargins)
        {
            // Moves the rectangle so its Y equals the margin height: Y 500 with margin 36 gives
            // lastYCoordenate 464, and the offset leaves Y at 36.
            float lastYCoordenate = pageRectangle.Y - Math.Abs(pageMargins.Height);
            pageRectangle.Offset(0, -lastYCoordenate);
            this.PDFDocument.NewPage();
        }

        private RectangleF RenderParagraph(string text, Font font, RectangleF rect, RectangleF rectPage, SizeF pageMargins)
        {
            return RenderParagraph(text, font, new StringFormat(), rect, rectPage, pageMargins);
        }
        private RectangleF RenderParagraph(string text, Font font, StringFormat format, RectangleF rect, RectangleF rectPage, SizeF pageMargins)
        {
            if (text == null)
            {
                text = string.Empty;
            }
            // Height is measured at the rectangle's fixed width, so wrapped text gets its full
            // height.
            rect.Height = this.PDFDocument.MeasureString(text, font, rect.Width).Height;
            // If the paragraph would pass the bottom margin, it is drawn at the top margin of a
            // new page instead.
            if (rect.Bottom > rectPage.Bottom - Math.Abs(pageMargins.Height))
            {
                this.PDFDocument.NewPage();
                rect.Y = rectPage.Top + Math.Abs(pageMargins.Height);
            }

            try
            {
                this.PDFDocument.DrawString(text, font, Brushes.Black, rect, format);
            }
            catch { }
            // The returned rectangle starts just below this paragraph, ready for the next one.
            rect.Offset(0, rect.Height); return rect;
        }
        #endregion
    }
}
