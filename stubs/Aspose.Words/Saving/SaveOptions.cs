// Stand-in for Aspose.Words.Saving (Aspose.Words is not served by any registry). PDF and image output
// need Aspose's layout and rendering engine, which this stand-in does not have: saving with these
// options throws NotSupportedException.
namespace Aspose.Words.Saving
{
    public enum PdfCompliance
    {
        Pdf17,
        PdfA1a,
        PdfA1b
    }

    public abstract class SaveOptions
    {
        public abstract SaveFormat SaveFormat { get; set; }

        public int JpegQuality { get; set; }

        public bool UseHighQualityRendering { get; set; }
    }

    public class PdfSaveOptions : SaveOptions
    {
        /// <summary>Always Pdf; setting another format throws, as in the component.</summary>
        public override SaveFormat SaveFormat
        {
            get { return SaveFormat.Pdf; }
            set { if (value != SaveFormat.Pdf) throw new System.ArgumentException("PdfSaveOptions only saves Pdf."); }
        }

        public PdfCompliance Compliance { get; set; }
    }

    public class ImageSaveOptions : SaveOptions
    {
        private SaveFormat _saveFormat;

        public ImageSaveOptions(SaveFormat saveFormat)
        {
            _saveFormat = saveFormat;
        }

        public override SaveFormat SaveFormat { get { return _saveFormat; } set { _saveFormat = value; } }

        public int PageIndex { get; set; }

        public int PageCount { get; set; }
    }
}
