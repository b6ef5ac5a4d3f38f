using System;

using System.Drawing;
using C1.C1Pdf;

namespace PrireNor.PM.BusinessLogic.Documentation.PDF.PDFTOC
{
    /// <summary>
    /// TOCElement class defines a Table Of Content element, used to print a TOC in
    /// a PDFDocument.
    /// </summary>
    public class TOCElement
    {
        #region Variables
        private string _elementContent;
        #endregion

        #region Properties

        /// <summary>
        /// PDF Document in which the element should be printed
        /// </summary>
        public C1PdfDocument PDFDocument
        {
            set;
            get;
        }

        /// <summary>
        /// Returns element's page number
        /// </summary>
        public int PageNumber
        {
            get;
            set;
        }

        /// <summary>
        /// Element's numbering (ie: 1.1.4)
        /// </summary>		
        public string ElementNumber
        {
            get;
            set;
        }

        /// <summary>
        /// Image (normally an icon) to be displayed in the TOC
        /// </summary>		
        public Image ElementImage
        {
            get;
            set;
        }

        /// <summary>
        /// Element content (text displayed in the TOC).
        /// </summary>
        public string ElementContent
        {
            get
            {
                return _elementContent;
            }
            set
            {
                _elementContent = value;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// TOCElement constructor.
        /// </summary>
        /// <param name="PDFDocument">PDF Document where the TOC will be rendered (to calculate MaxWidth</param>
        /// <param name="PageNumber">Page number where the element will be printer when its PrintTOCElement be executed</param>
        /// <param name="ElementContent">Element content</param>
        /// <param name="ElementNumber">Element numbering</param>
        /// <param name="ElementImage">Image to be displayed in TOC</param>		
        public TOCElement(C1PdfDocument PDFDocument, int PageNumber, string ElementContent, string ElementNumber, Image ElementImage)
        {
            this.PageNumber = PageNumber;
            this.ElementContent = ElementContent;
            this.ElementNumber = ElementNumber;
            this.ElementImage = ElementImage;
            this.PDFDocument = PDFDocument;
        }

        /// <summary>
        /// Create a default TOCElement. 
        /// </summary>
        public TOCElement() { }

        #endregion
        #region Methods

        /// <summary>
        /// Adds a bookmark to the current document and sets it as the bookmark element
        /// </summary>
        /// <param name="targetBookmark">Rectangle of target element</param>
        public void AddBookmark(RectangleF targetBookmark)
        {
            // With no document set, no target is added and the call does nothing.
            if (PDFDocument != null)
                PDFDocument.AddTarget(getLocalLinkBookmarkText(), targetBookmark);

        }

        /// <summary>
        /// Draws one TOC row at rect.Y and returns rect moved down by the row height, so the caller
        /// can chain rows. PDFDocument must be set; a missing icon is replaced by a blank bitmap,
        /// which is stored in ElementImage.
        /// </summary>
        internal RectangleF Render(Font font, RectangleF rect, RectangleF rectPage, SizeF pageMargins)
        {

            // Measure page number and element numbering widths
            SizeF sizePageNumber = this.PDFDocument.MeasureString(this.PageNumber.ToString(), font);
            SizeF sizeElementNumber = this.PDFDocument.MeasureString(this.ElementNumber, font);

            // Redimension image
            if (ElementImage == null)
            {
                // With no icon, a 2-unit-wide blank bitmap as tall as the numbering keeps the
                // content column offset and the row height consistent with rows that do have an
                // icon.
                ElementImage = new Bitmap(2, Convert.ToInt32(sizeElementNumber.Height));
            }

            //Measure block size trunking contents to draw
            SizeF sizeToRenderBlock = this.PDFDocument.MeasureString(this._elementContent, font, rect.Width - sizeElementNumber.Width - ElementImage.Width - sizePageNumber.Width - 10);
            rect.Height = sizeToRenderBlock.Height;

            //Measure full content size
            SizeF sizeContent = this.PDFDocument.MeasureString(this._elementContent, font);

            //Calculate rectangles to draw
            RectangleF rectElementNumber = new RectangleF(rect.X, rect.Y, sizeElementNumber.Width + 5, sizeElementNumber.Height);
            RectangleF rectImageElement = new RectangleF(rectElementNumber.Right, rectElementNumber.Y, ElementImage.Width, ElementImage.Height);
            // The content rectangle is narrowed by the page-number width plus 10 so that wrapped
            // text stops short of the right-aligned page number.
            RectangleF rectElementContent = new RectangleF(rectImageElement.Right + 5, rectElementNumber.Y, rect.Width - sizeElementNumber.Width - ElementImage.Width - sizePageNumber.Width - 10, sizeToRenderBlock.Height);
            // The page number is aligned to the bottom of the wrapped block, so a multi-line entry
            // shows its number on the last line, beside the dot leader.
            RectangleF rectPageNumber = new RectangleF(rect.Right - sizePageNumber.Width, rectElementNumber.Y + sizeToRenderBlock.Height - sizePageNumber.Height, sizePageNumber.Width, sizePageNumber.Height);

            //Redimension page if necessary
            float heightDocument = Math.Max(rectElementNumber.Height, rectImageElement.Height);
            heightDocument = Math.Max(heightDocument, sizeToRenderBlock.Height);
            // A row is at least 20 high, so very small fonts or an empty entry still advance the
            // cursor and get a clickable link area.
            heightDocument = Math.Max(heightDocument, 20);

            // If the row would cross the bottom margin, it moves to the top of a new page, and
            // every rectangle already computed is moved to the new Y.
            if ((rect.Y + heightDocument) > (rectPage.Bottom - Math.Abs(pageMargins.Height)))
            {
                PDFDocument.NewPage();
                rect.Y = rectPage.Top + Math.Abs(pageMargins.Height);
                rectElementNumber.Y = rect.Y;
                rectImageElement.Y = rect.Y;
                rectElementContent.Y = rect.Y;
                // The page number keeps its bottom alignment, measured from the new top.
                rectPageNumber.Y = rect.Y + sizeToRenderBlock.Height - sizePageNumber.Height;
            }

            //Draw every component
            try
            {
                // A failed DrawString is ignored so that one bad string does not stop the
                // remaining parts of the entry or the rest of the TOC.
                PDFDocument.DrawString(this.ElementNumber, font, Brushes.Black, rectElementNumber);
            }
            catch
            { }

            // DrawImage is not guarded, so an image error passes to the caller.
            PDFDocument.DrawImage(ElementImage, rectImageElement);
            try
            {
                PDFDocument.DrawString(this._elementContent, font, Brushes.Black, rectElementContent);
            }
            catch
            { }

            try
            {
                PDFDocument.DrawString(this.PageNumber.ToString(), font, Brushes.Black, rectPageNumber);
            }
            catch
            { }

            // Dot leaders are drawn only when the full unwrapped text fits on one line within the
            // block width.
            if (sizeContent.Width < sizeToRenderBlock.Width)
            {
                //Draw filler chars
                string stringFiller = ". ";
                SizeF sizeFiller = this.PDFDocument.MeasureString(stringFiller, font);
                RectangleF rectFiller = new RectangleF(rectElementContent.X + sizeContent.Width, rectElementNumber.Y, sizeFiller.Width, sizeFiller.Height);
                rectFiller.X = rectElementContent.X + sizeContent.Width;
                // Dots stop 5 units before the page number so they never touch it.
                while (rectFiller.X < (rectPageNumber.X - 5))
                {
                    try
                    {
                        PDFDocument.DrawString(stringFiller, font, Brushes.Gray, rectFiller);
                    }
                    catch { }
                    rectFiller.X += sizeFiller.Width;
                }
            }

            // Create rectangle to draw links
            RectangleF rectLink = new RectangleF(rectElementNumber.X, rectElementNumber.Y, rect.Width, heightDocument);

            //Add link
            PDFDocument.AddLink(this.getLocalLinkBookmarkText(), rectLink);

            //Move origin rectangle down by the drawn height
            rect.Offset(0, heightDocument);

            //Returns new rectangle 
            return (rect);
        }

        /// <summary>
        /// Method used to calculate the bookmark text
        /// </summary>
        /// <returns>String bookmark</returns>
        private string getLocalLinkBookmarkText()
        {
            // The link name must match the target added by AddBookmark for the same element, so
            // the pair depends on ElementNumber and ElementContent being unchanged between the two
            // calls. ElementNumber must not be null.
            return "#" + ElementNumber.Trim() + "-" + this._elementContent;
        }
        #endregion
    }
}
