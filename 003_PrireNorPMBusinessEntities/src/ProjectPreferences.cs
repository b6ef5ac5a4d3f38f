using System;
using System.Collections.Generic;
using System.Drawing;
using PrireNor.PM.BusinessEntities.BPMN;

namespace PrireNor.PM.BusinessEntities
{
    /// <summary>
    /// Serializable, so any field added here also has to be serializable, or saving the preferences
    /// will fail.
    /// </summary>
    [Serializable]
    public class ProjectPreferences
    {

        #region Members
        private List<OpenedElement> openedElements; //ElementId of the opened Diagrams

        /// <summary>
        /// A new preferences object reports this version for both creation and current version
        /// until a loaded value replaces it.
        /// </summary>
        private string creationVersion = "1.5.0.1";
        private string version = "1.5.0.1";
        //Page Setup, Margins Prams
        private Margins margins = new Margins();
        private string orientation;
        private string size;
        private string pageColor;
        private string header;
        private string footer;
        private Font fontHeader;
        private Font fontFooter;
        private int autoFitToPagesWidth;
        /// <summary>
        /// Starts at 1 so an unset scale leaves the drawing at its normal size; at 0 nothing would
        /// be visible.
        /// </summary>
        private float scaleFactor = 1;
        private Watermark watermark;
        private string wordPath;
        private string pdfPath;
        private string htmlPath;
        #endregion

        #region Properties


        /// <summary>
        /// Getter and Setter to see the opened diagrams
        /// </summary>
        public List<OpenedElement> OpenedElements
        {
            // Created lazily, so callers always get a list to add to, even after null has been
            // assigned through the setter.
            get
            {
                if (openedElements == null)
                {
                    openedElements = new List<OpenedElement>();
                }
                return openedElements;
            }
            set { openedElements = value; }
        }


		/// <summary>
		/// Getter and  setter to fix the new project
		/// </summary>
		public string CreationVersion 
		{
			// Unlike Version, this is kept as the version the project was created with and is not
			// overwritten when the file is saved again.
			get { return this.creationVersion; }
			set { this.creationVersion = value; }
		}

		public string Version 
		{
			get { return this.version; }
			set { this.version = value; }
		}

        /// <summary>
        /// Getter and Setter for Margins class
        /// </summary>
        public Margins Margins
        {
            // Margins start as an instance with all four values at zero; the setter accepts null,
            // and callers that read Left or Top afterwards will then throw.
            get { return this.margins; }
            set { this.margins = value; }
        }
        /// <summary>
        /// Getter and Setter for the orientation
        /// </summary>
        public string Orientation
        {
            // Orientation, size and page color are stored as free text; nothing here checks them
            // against known values.
            get { return this.orientation; }
            set { this.orientation = value; }
        }

        /// <summary>
        /// Getter and Setter for the page size
        /// </summary>
        public string Size
        {
            get { return this.size; }
            set { this.size = value; }
        }

        /// <summary>
        /// Getter and Setter for the page color
        /// </summary>
        public string PageColor
        {
            get { return this.pageColor; }
            set { this.pageColor = value; }
        }
        /// <summary>
        /// Getter and Setter for the header
        /// </summary>
        public string Header
        {
            get { return this.header; }
            set { this.header = value; }
        }

        /// <summary>
        /// Getter and Setter for the font header
        /// </summary>
        public Font FontHeader
        {
            // The Font instance is shared with whoever assigned it, so disposing it elsewhere also
            // affects these preferences.
            get { return this.fontHeader; }
            set { this.fontHeader = value; }
        }
        /// <summary>
        /// Getter and Setter for the footer
        /// </summary>
        public string Footer
        {
            get { return this.footer; }
            set { this.footer = value; }
        }
        /// <summary>
        /// Getter and Setter for the font footer
        /// </summary>
        public Font FontFooter
        {
            get { return this.fontFooter; }
            set { this.fontFooter = value; }
        }
        /// <summary>
        /// Getter and Setter for the page per width
        /// </summary>
        public int AutoFitToPagesWidth
        {
            // Zero is the default, and nothing here checks for negative values.
            get { return this.autoFitToPagesWidth; }
            set { this.autoFitToPagesWidth = value; }
        }
        /// <summary>
        /// Getter and Setter for the scale factor
        /// </summary>
        public float ScaleFactor
        {
            // Stored as given; zero or negative values are not rejected.
            get { return this.scaleFactor; }
            set { this.scaleFactor = value; }
        }

        /// <summary>
        /// Getter and Setter for the water mark
        /// </summary>
        public Watermark Watermark
        {
            // Like OpenedElements, built lazily so that callers never receive null, even after
            // null has been assigned.
            get
            {
                if (watermark == null)
                {
                    watermark = new Watermark();
                }
                return watermark;
            }
            set { this.watermark = value; }
        }
        /// <summary>
        /// Getter and Setter for the last word file exported
        /// </summary>
        public string WordPath
        {
            // These paths record the last export locations and are not checked for existence when
            // they are set or read.
            get { return this.wordPath; }
            set { this.wordPath = value; }
        }

        /// <summary>
        /// Getter and Setter for the last Pdf file exported
        /// </summary>
        public string PdfPath
        {
            get { return this.pdfPath; }
            set { this.pdfPath =value; }
        }

        /// <summary>
        /// Getter and setter for the last Html file exported
        /// </summary>
        public string HtmlPath
        {
            get { return this.htmlPath; }
            set { this.htmlPath = value; }
        }
        #endregion
    }

    /// <summary>
    /// Class for the Margins
    /// </summary>
    [Serializable]
    public class Margins
    {

        #region Members
        /// <summary>
        /// Plain integers with no unit or range check here; a new instance has all four values at
        /// zero.
        /// </summary>
        private int bottom;
        private int top;
        private int left;
        private int right;
        #endregion

        #region Properties
        /// <summary>
        /// Bottom margin property
        /// </summary>
        public int Bottom
        {
            get { return this.bottom; }
            set { this.bottom = value; }
        }
        /// <summary>
        /// top margin property
        /// </summary>
        public int Top
        {
            get { return this.top; }
            set { this.top = value; }
        }
        /// <summary>
        /// Left margin property
        /// </summary>
        public int Left
        {
            get { return this.left; }
            set { this.left = value; }
        }
        /// <summary>
        /// Right margin property
        /// </summary>
        public int Right
        {
            get { return this.right; }
            set { this.right = value; }
        }
        #endregion
    }

    /// <summary>
    /// Class for Watermark
    /// </summary>
    [Serializable]
    public class Watermark
    {

        #region Members
        private Font font;
        private string foreColor;
        private Image image;
        private string imageAlign;
        /// <summary>
        /// Tiling and show-behind are off by default, so a new watermark is drawn once, in front of
        /// the page.
        /// </summary>
        private Boolean imageTiling = false;
        /// <summary>
        /// Transparency values are stored as given, with no range enforced here.
        /// </summary>
        private int imageTransparency;
        private string imageViewMode;
        /// <summary>
        /// Page range is free text and is not parsed here.
        /// </summary>
        private string pageRange;
        private string text;
        private string textDirection;
        private int textTransparency;
        private Boolean showBehind = false;
        #endregion

        #region Properties

        /// <summary>
        /// Watermark font property
        /// </summary>
        public Font Font
        {
            get { return this.font; }
            set { this.font = value; }
        }
        /// <summary>
        /// Watermark fore color property
        /// </summary>
        public string ForeColor
        {
            get { return this.foreColor; }
            set { this.foreColor = value; }
        }
        /// <summary>
        /// Watermark image property
        /// </summary>
        public Image Image
        {
            get { return this.image; }
            set { this.image = value; }
        }

        /// <summary>
        /// Watermark image align property
        /// </summary>
        public string ImageAlign
        {
            get { return this.imageAlign; }
            set { this.imageAlign = value; }
        }

        /// <summary>
        /// Watermark image tiling property
        /// </summary>
        public Boolean ImageTiling
        {
            get { return this.imageTiling; }
            set { this.imageTiling = value; }
        }

        /// <summary>
        /// Watermark image transparency property
        /// </summary>
        public int ImageTransparency
        {
            get { return this.imageTransparency; }
            set { this.imageTransparency = value; }
        }
        /// <summary>
        /// Watermark image viewMode property
        /// </summary>
        public string ImageViewMode
        {
            get { return this.imageViewMode; }
            set { this.imageViewMode = value; }
        }
        /// <summary>
        /// Watermark pageRange property
        /// </summary>
        public string PageRange
        {
            get { return this.pageRange; }
            set { this.pageRange = value; }
        }

        /// <summary>
        /// Watermark text property
        /// </summary>
        public string Text
        {
            get { return this.text; }
            set { this.text = value; }
        }

        /// <summary>
        /// Watermark Text Direction property
        /// </summary>
        public string TextDirection
        {
            get { return this.textDirection; }
            set { this.textDirection = value; }
        }

        /// <summary>
        /// Watermark Text transparency property
        /// </summary>
        public int TextTransparency
        {
            get { return this.textTransparency; }
            set { this.textTransparency = value; }
        }

        /// <summary>
        /// Watermark show behind property
        /// </summary>
        public Boolean ShowBehind
        {
            get { return this.showBehind; }
            set { this.showBehind = value; }
        }

        #endregion
    }
}
