// Stand-in for ComponentOne's C1Pdf engine (C1.C1Pdf.C1PdfDocument and the types its callers name).
// Pages and drawing calls are recorded, text is measured with GDI+; no PDF file is produced.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;

namespace C1.C1Pdf
{
    public enum ImageQualityEnum { Low, Medium, Default, High }

    public enum ImageSizeModeEnum { Clip, Stretch, Scale, Tile }

    /// <summary>
    /// One page: its size and the drawing calls made on it, in order.
    /// </summary>
    public class PdfPage
    {
        public PdfPage(SizeF size, bool landscape)
        {
            Size = size;
            Landscape = landscape;
            Operations = new List<string>();
        }

        public SizeF Size { get; set; }

        public bool Landscape { get; set; }

        public List<string> Operations { get; private set; }
    }

    public class C1PdfDocument : IDisposable
    {
        private const float PointsPerInch = 72f;
        private readonly List<PdfPage> _pages = new List<PdfPage>();
        private readonly Dictionary<string, RectangleF> _targets = new Dictionary<string, RectangleF>();
        private PaperKind _paperKind = PaperKind.Letter;
        private bool _landscape;
        private int _currentPage;

        public C1PdfDocument()
        {
            NewPage();
        }

        public List<PdfPage> Pages
        {
            get { return _pages; }
        }

        public int CurrentPage
        {
            get { return _currentPage; }
            set
            {
                if (value < 0 || value >= _pages.Count) throw new ArgumentOutOfRangeException("value");
                _currentPage = value;
            }
        }

        public ImageQualityEnum ImageQuality { get; set; }

        public PaperKind PaperKind
        {
            get { return _paperKind; }
            set { _paperKind = value; ApplyPageSize(); }
        }

        /// <summary>
        /// Orientation of the current page and of the pages added after it.
        /// </summary>
        public bool Landscape
        {
            get { return _landscape; }
            set { _landscape = value; ApplyPageSize(); }
        }

        /// <summary>
        /// The current page's rectangle in points, origin top-left.
        /// </summary>
        public RectangleF PageRectangle
        {
            get { return new RectangleF(PointF.Empty, _pages[_currentPage].Size); }
        }

        public void NewPage()
        {
            _pages.Add(new PdfPage(GetPageSize(), _landscape));
            _currentPage = _pages.Count - 1;
        }

        public SizeF MeasureString(string text, Font font)
        {
            return MeasureString(text, font, float.MaxValue);
        }

        public SizeF MeasureString(string text, Font font, float width)
        {
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.PageUnit = GraphicsUnit.Point;
                return graphics.MeasureString(text ?? string.Empty, font ?? SystemFonts.DefaultFont,
                    width >= int.MaxValue ? int.MaxValue : (int)Math.Ceiling(width));
            }
        }

        /// <summary>
        /// HTML text is measured as its plain text.
        /// </summary>
        public SizeF MeasureStringHtml(string html, Font font, float width)
        {
            return MeasureString(StripTags(html), font, width);
        }

        /// <summary>
        /// Font, brush and format are never applied in this stub: each drawing call only appends
        /// its kind, rectangle and text to the current page's Operations, where C1Pdf paints onto
        /// the page.
        /// </summary>
        public void DrawString(string text, Font font, Brush brush, PointF point)
        {
            Record("text", text, new RectangleF(point, MeasureString(text, font)));
        }

        public void DrawString(string text, Font font, Brush brush, RectangleF rectangle)
        {
            Record("text", text, rectangle);
        }

        public void DrawString(string text, Font font, Brush brush, RectangleF rectangle, StringFormat format)
        {
            Record("text", text, rectangle);
        }

        public void DrawStringHtml(string html, Font font, Brush brush, RectangleF rectangle)
        {
            Record("html", html, rectangle);
        }

        public void DrawImage(Image image, RectangleF rectangle)
        {
            Record("image", null, rectangle);
        }

        /// <summary>
        /// The image and alignment are ignored and only the size mode is recorded, where C1Pdf
        /// draws the image into the rectangle.
        /// </summary>
        public void DrawImage(Image image, RectangleF rectangle, ContentAlignment alignment, ImageSizeModeEnum sizeMode)
        {
            Record("image", sizeMode.ToString(), rectangle);
        }

        public void DrawRectangle(Pen pen, RectangleF rectangle)
        {
            Record("rectangle", null, rectangle);
        }

        public void FillRectangle(Brush brush, RectangleF rectangle)
        {
            Record("fill", null, rectangle);
        }

        /// <summary>
        /// AddLink and AddTarget only record the call; no clickable link or named destination is
        /// made, unlike C1Pdf.
        /// </summary>
        public void AddLink(string target, RectangleF rectangle)
        {
            Record("link", target, rectangle);
        }

        public void AddTarget(string name, RectangleF rectangle)
        {
            _targets[name] = rectangle;
            Record("target", name, rectangle);
        }

        /// <summary>
        /// The stand-in has no PDF writer.
        /// </summary>
        public void Save(string fileName)
        {
            throw new NotSupportedException("No PDF engine: C1Pdf is not installed (stand-in).");
        }

        public void Dispose()
        {
        }

        private void Record(string kind, string text, RectangleF rectangle)
        {
            _pages[_currentPage].Operations.Add(string.Format("{0} {1} {2}", kind, rectangle, text));
        }

        private void ApplyPageSize()
        {
            if (_pages.Count > 0)
            {
                _pages[_currentPage].Size = GetPageSize();
                _pages[_currentPage].Landscape = _landscape;
            }
        }

        private SizeF GetPageSize()
        {
            // Inches of the two paper kinds the program sets; others take Letter.
            SizeF size = _paperKind == PaperKind.A4 ? new SizeF(8.27f, 11.69f) : new SizeF(8.5f, 11f);
            size = new SizeF(size.Width * PointsPerInch, size.Height * PointsPerInch);
            return _landscape ? new SizeF(size.Height, size.Width) : size;
        }

        private static string StripTags(string html)
        {
            return html == null ? string.Empty : System.Text.RegularExpressions.Regex.Replace(html, "<[^>]*>", string.Empty);
        }
    }
}
