// Stand-in for Aspose.Cells.Rendering (Aspose.Cells is not served by any registry). Rendering a sheet
// to an image is Aspose's engine: ToImage throws NotSupportedException.
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Aspose.Cells.Rendering
{
    public class ImageOrPrintOptions
    {
        public ImageFormat ImageFormat { get; set; }

        public int Quality { get; set; }

        public bool OnePagePerSheet { get; set; }
    }

    public class SheetRender
    {
        public SheetRender(Worksheet worksheet, ImageOrPrintOptions options)
        {
        }

        public Image ToImage(int pageIndex)
        {
            throw new NotSupportedException("Aspose.Cells stand-in: rendering a sheet needs Aspose's rendering engine.");
        }
    }
}
