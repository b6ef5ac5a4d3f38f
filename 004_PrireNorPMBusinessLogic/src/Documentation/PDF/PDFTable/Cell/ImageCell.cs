using System.Drawing;
using C1.C1Pdf;

namespace PrireNor.PM.BusinessLogic.Documentation.PDF.PDFTable.Cell
{
    /// <summary>
    /// A cell showing an image scaled to the cell width.
    /// </summary>
    internal class ImageCell : Cell
    {
        public Image Image { get; set; }

        internal override float GetCellHeight()
        {
            // The image keeps its proportions at the cell width; with no image the cell is empty.
            if (Image == null || Image.Width == 0)
                return 0f;
            return Image.Height * Width / Image.Width;
        }

        internal override void Render(RectangleF rectangle)
        {
            PDFDocument.DrawRectangle(_border, rectangle);
            if (Image != null)
            {
                PDFDocument.DrawImage(Image, rectangle, ContentAlignment.MiddleCenter, ImageSizeModeEnum.Scale);
            }
        }
    }
}
