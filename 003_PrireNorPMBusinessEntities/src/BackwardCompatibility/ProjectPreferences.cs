/*
 * Keeps a project's legacy page and export preferences and maps the printing part of them to and
 * from PrintingPreferences and PrintWatermark. The printing part covers margins, header and footer
 * with fonts, orientation, size, page color, scale and watermark.
 * ProjectPreferences.CreatePrintingPreferences copies the page fields and hands the watermark to
 * Watermark.CreatePrintWatermark; CreateFromPrintingPreferences and
 * Watermark.CreateFromPrintWatermark run the reverse path. Fonts cross between System.Drawing.Font
 * and Common.SerializableFont through casts. The export paths, ImproveFontHTML, OpenedElements and
 * the watermark's Image and ImagePath are not part of either mapping.
 */
namespace PrireNor.PM.BusinessEntities.BackwardCompatibility
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Xml.Serialization;
    using User;

    [Serializable]
    public class ProjectPreferences
    {
        #region Properties
        /// <summary>
        /// Assigned only in the constructor, so it is never null on a constructed instance; callers
        /// add to this list rather than replacing it.
        /// </summary>
        public List<OpenedElement> OpenedElements { get; private set; }

        /// <summary>
        /// The setter ignores null or empty strings, so such an assignment keeps the current value,
        /// which starts at the default shown here.
        /// </summary>
        private string _creationVersion = "2.5.1.1";
        public string CreationVersion
        {
            get 
            {
                return this._creationVersion;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    this._creationVersion = value;
                }
            }
        }

        /// <summary>
        /// Same rule as CreationVersion: null or empty input is ignored.
        /// </summary>
        private string _version = "2.5.1.1";
        public string Version
        {
            get 
            {
                return _version;
            }
            set 
            {
                if (!string.IsNullOrEmpty(value))
                {
                    this._version = value;
                }
            }
        }

        /// <summary>
        /// Starts as a Margins with all four sides 0. The getter recreates it if it was set to
        /// null, so reading Margins never yields null.
        /// </summary>
        Margins _margins = new Margins();

        public Margins Margins
        {
            get
            {
                if (_margins == null)
                {
                    _margins = new Margins();
                }
                return _margins;
            }
            set { _margins = value; }
        }

        /// <summary>
        /// Orientation, Size and PageColor are free strings; no set of allowed values is checked
        /// here, and both conversions copy them unchanged.
        /// </summary>
        string _orientation;
        public string Orientation
        {
            get { return _orientation; }
            set { _orientation = value; }
        }
        string _size;
        public string Size
        {
            get { return _size; }
            set { _size = value; }
        }
        string _pageColor;
        public string PageColor
        {
            get { return _pageColor; }
            set { _pageColor = value; }
        }
        string _header;
        public string Header
        {
            get { return _header; }
            set { _header = value; }
        }
        /// <summary>
        /// FontHeader and FontFooter start null; no default font is created for them.
        /// </summary>
        Font _fontHeader;
        public Font FontHeader
        {
            get { return _fontHeader; }
            set { _fontHeader = value; }
        }
        string _footer;
        public string Footer
        {
            get { return _footer; }
            set { _footer = value; }
        }
        Font _fontFooter;
        public Font FontFooter
        {
            get { return _fontFooter; }
            set { _fontFooter = value; }
        }
        /// <summary>
        /// A plain int defaulting to 0 with no range check; both conversions pass it through
        /// unchanged.
        /// </summary>
        int _autoFitToPagesWidth;
        public int AutoFitToPagesWidth
        {
            get { return _autoFitToPagesWidth; }
            set { _autoFitToPagesWidth = value; }
        }
        /// <summary>
        /// Defaults to 1; no range check, so 0 or negative values are stored and passed on as they
        /// are.
        /// </summary>
        float _scaleFactor = 1;
        public float ScaleFactor
        {
            get { return _scaleFactor; }
            set { _scaleFactor = value; }
        }
        /// <summary>
        /// Created on first read, so Watermark is never null when read; CreatePrintingPreferences
        /// relies on that when it calls CreatePrintWatermark.
        /// </summary>
        Watermark _watermark;
        public Watermark Watermark
        {
            get
            {
                if (_watermark == null)
                {
                    _watermark = new Watermark();
                }
                return _watermark;
            }
            set { _watermark = value; }
        }

        /// <summary>
        /// WordPath, PdfPath and HtmlPath are stored only here; neither conversion reads or writes
        /// them.
        /// </summary>
        string _wordPath;
        public string WordPath
        {
            get { return _wordPath; }
            set { _wordPath = value; }
        }
        string _pdfPath;
        public string PdfPath
        {
            get { return _pdfPath; }
            set { _pdfPath = value; }
        }
        string _htmlPath;
        public string HtmlPath
        {
            get { return _htmlPath; }
            set { _htmlPath = value; }
        }

        /// <summary>
        /// Defaults to true and, like the paths, is not carried by either conversion.
        /// </summary>
        bool _improveFontHTML = true;
        public bool ImproveFontHTML
        {
            get { return _improveFontHTML; }
            set { _improveFontHTML = value; }
        }
        #endregion

        public ProjectPreferences()
        {
            this.OpenedElements = new List<OpenedElement>();
        }

        /// <summary>
        /// The Margins entry is a nested object initializer. It sets Top, Left, Right and Bottom on
        /// the Margins object the new PrintingPreferences already holds instead of assigning a new
        /// one, so that object must exist after construction or a NullReferenceException follows.
        /// </summary>
        public PrintingPreferences CreatePrintingPreferences()
        {
            var printingPreferences = new PrintingPreferences
                {
                    AutoFitToPagesWidth = this.AutoFitToPagesWidth,
                    FontFooter = (Common.SerializableFont)this.FontFooter,
                    FontHeader = (Common.SerializableFont)this.FontHeader,
                    Footer = this.Footer,
                    Header = this.Header,
                    Margins = { Top = Margins.Top, Left = Margins.Left, Right = Margins.Right, Bottom = Margins.Bottom },
                    Orientation = this.Orientation,
                    PageColor = this.PageColor,
                    ScaleFactor = this.ScaleFactor,
                    Size = this.Size,
                    Watermark = Watermark.CreatePrintWatermark()
                };
            return printingPreferences;
        }

        /// <summary>
        /// printPreferences, its Margins and its Watermark must not be null, since all three are
        /// read directly. Margins again fills the sides of the object the new ProjectPreferences
        /// created in its field initializer, and the watermark is rebuilt through
        /// Watermark.CreateFromPrintWatermark.
        /// </summary>
        public static ProjectPreferences CreateFromPrintingPreferences(PrintingPreferences printPreferences)
        {
            var projPrefs = new ProjectPreferences
                {
                    AutoFitToPagesWidth = printPreferences.AutoFitToPagesWidth,
                    FontFooter = (Font)printPreferences.FontFooter,
                    FontHeader = (Font)printPreferences.FontHeader,
                    Footer = printPreferences.Footer,
                    Header = printPreferences.Header,
                    Margins = { Top = printPreferences.Margins.Top, Left = printPreferences.Margins.Left, Right = printPreferences.Margins.Right, Bottom = printPreferences.Margins.Bottom },
                    Orientation = printPreferences.Orientation,
                    PageColor = printPreferences.PageColor,
                    ScaleFactor = printPreferences.ScaleFactor,
                    Size = printPreferences.Size,
                    Watermark = Watermark.CreateFromPrintWatermark(printPreferences.Watermark)
                };
            return projPrefs;
        }
    }

    /// <summary>
    /// Page margins as four integer sides, each 0 until set; no range is checked.
    /// </summary>
    [Serializable]
    public class Margins
    {
        public Margins() { }

        int _bottom;
        public int Bottom
        {
            get
            {
                return _bottom;
            }
            set
            {
                _bottom = value;
            }
        }
        int _top;
        public int Top
        {
            get
            {
                return _top;
            }
            set
            {
                _top = value;
            }
        }
        int _left;
        public int Left
        {
            get
            {
                return _left;
            }
            set
            {
                _left = value;
            }
        }
        int _right;
        public int Right
        {
            get
            {
                return _right;
            }
            set
            {
                _right = value;
            }
        }
    }

    /// <summary>
    /// Legacy watermark settings; Font and Image are System.Drawing types, the rest are plain
    /// strings, ints and bools.
    /// </summary>
    [Serializable]
    public class Watermark
    {
        Font _font;
        public Font Font
        {
            get { return _font; }
            set { _font = value; }
        }
        string _foreColor;
        public string ForeColor
        {
            get { return _foreColor; }
            set { _foreColor = value; }
        }
        Image _image;
        public Image Image
        {
            get { return _image; }
            set { _image = value; }
        }
        string _imageAlign;
        public string ImageAlign
        {
            get { return _imageAlign; }
            set { _imageAlign = value; }
        }
        bool _imageTiling;
        public bool ImageTiling
        {
            get { return _imageTiling; }
            set { _imageTiling = value; }
        }
        /// <summary>
        /// ImageTransparency and TextTransparency are plain ints with no range check here; the
        /// conversions copy them unchanged.
        /// </summary>
        int _imageTransparency;
        public int ImageTransparency
        {
            get { return _imageTransparency; }
            set { _imageTransparency = value; }
        }
        string _imageViewMode;
        public string ImageViewMode
        {
            get { return _imageViewMode; }
            set { _imageViewMode = value; }
        }
        string _pageRange;
        public string PageRange
        {
            get { return _pageRange; }
            set { _pageRange = value; }
        }
        string _text;
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }
        string _textDirection;
        public string TextDirection
        {
            get { return _textDirection; }
            set { _textDirection = value; }
        }
        int _textTransparency;
        public int TextTransparency
        {
            get { return _textTransparency; }
            set { _textTransparency = value; }
        }
        bool _showBehind;
        public bool ShowBehind
        {
            get { return _showBehind; }
            set { _showBehind = value; }
        }
        /// <summary>
        /// ImagePath and Image are not copied by either conversion below.
        /// </summary>
        string _imagePath;
        public string ImagePath
        {
            get { return _imagePath; }
            set { _imagePath = value; }
        }

        /// <summary>
        /// Copies font, color, image alignment, tiling, transparency, view mode, page range,
        /// layering and text fields to a new PrintWatermark. Font is cast to SerializableFont;
        /// every other value is copied as it is.
        /// </summary>
        public PrintWatermark CreatePrintWatermark()
        {
            var printWatermark = new PrintWatermark
                {
                    Font = (Common.SerializableFont)Font,
                    ForeColor = ForeColor,
                    ImageAlign = ImageAlign,
                    ImageTiling = ImageTiling,
                    ImageTransparency = ImageTransparency,
                    ImageViewMode = ImageViewMode,
                    PageRange = PageRange,
                    ShowBehind = ShowBehind,
                    Text = Text,
                    TextDirection = TextDirection,
                    TextTransparency = TextTransparency
                };
            return printWatermark;
        }

        /// <summary>
        /// printWatermart must not be null. Reads back the same fields that CreatePrintWatermark
        /// writes; Image and ImagePath stay null on the result.
        /// </summary>
        public static Watermark CreateFromPrintWatermark(PrintWatermark printWatermart)
        {
            var watermark = new Watermark
                {
                    Font = (Font)printWatermart.Font,
                    ForeColor = printWatermart.ForeColor,
                    ImageAlign = printWatermart.ImageAlign,
                    ImageTiling = printWatermart.ImageTiling,
                    ImageTransparency = printWatermart.ImageTransparency,
                    ImageViewMode = printWatermart.ImageViewMode,
                    PageRange = printWatermart.PageRange,
                    ShowBehind = printWatermart.ShowBehind,
                    Text = printWatermart.Text,
                    TextDirection = printWatermart.TextDirection,
                    TextTransparency = printWatermart.TextTransparency
                };
            return watermark;
        }
    }
}
