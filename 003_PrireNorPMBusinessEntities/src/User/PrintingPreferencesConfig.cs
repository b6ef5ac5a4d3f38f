using System;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.User {
    [Serializable]
    public class PrintingPreferences : CloneableObject<PrintingPreferences> {

        /// <summary>
        /// Starts at 1 so the scale is valid even before the setter runs.
        /// </summary>
        private float _scaleFactor = 1f;

        /// <summary>
        /// Margins and Watermark are created here so neither is null after construction. The fonts
        /// and text properties stay null until they are set.
        /// </summary>
        public PrintingPreferences() {
            AutoFitToPagesWidth = 0;
            Margins = new PrintMargin();
            ScaleFactor = 1f;
            Watermark = new PrintWatermark();
        }

        /// <summary>
        /// Gets or sets the auto fit to pages width value
        /// </summary>
        [XmlAttribute(AttributeName = "AutoFitToPagesWidth")]
        public Int32 AutoFitToPagesWidth {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the print footer font
        /// </summary>
        [XmlElement(ElementName = "FontFooter")]
        public SerializableFont FontFooter {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the print header font
        /// </summary>
        [XmlElement(ElementName = "FontHeader")]
        public SerializableFont FontHeader {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the print footer text
        /// </summary>
        [XmlElement(ElementName = "Footer")]
        public String Footer {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the print content header text
        /// </summary>
        [XmlElement(ElementName = "Header")]
        public String Header {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the print content margins
        /// </summary>
        [XmlElement(ElementName = "Margins")]
        public PrintMargin Margins {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the print orientation
        /// </summary>
        [XmlAttribute(AttributeName = "Orientation")]
        public String Orientation {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the print view page color
        /// </summary>
        [XmlAttribute(AttributeName = "PageColor")]
        public String PageColor {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the print scale factor
        /// </summary>
        [XmlAttribute(AttributeName = "ScaleFactor")]
        /// 
        /// A Factor can be set in the range [0.01f,10f]

        public float ScaleFactor {
            get { return _scaleFactor; }
            // Out-of-range values are clamped, not rejected. For example, 25 becomes 10 and 0
            // becomes 0.01, so deserialized XML can never hold a scale outside [0.01, 10].
            set {
                if (value > 10.0f) {
                    value = 10.0f;
                } else
                    if (value < 0.01f) {
                        value = 0.01f;
                    }
                _scaleFactor = value;
            }
        }

        /// <summary>
        /// Gets or sets the print page size
        /// </summary>
        [XmlAttribute(AttributeName = "Size")]
        public String Size {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the print watermark properties
        /// </summary>
        [XmlElement(ElementName = "Watermark")]
        public PrintWatermark Watermark {
            get;
            set;
        }
    }

    /// <summary>
    /// Margins are plain integers with no range checks, and each one is written as an XML
    /// attribute.
    /// </summary>
    public class PrintMargin : CloneableObject<PrintMargin> {

        /// <summary>
        /// Gets or sets the print margin bottom
        /// </summary>
        [XmlAttribute(AttributeName = "Bottom")]
        public Int32 Bottom {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the print margin top
        /// </summary>
        [XmlAttribute(AttributeName = "Top")]
        public Int32 Top {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the print margin left
        /// </summary>
        [XmlAttribute(AttributeName = "Left")]
        public Int32 Left {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the print margin right
        /// </summary>
        [XmlAttribute(AttributeName = "Right")]
        public Int32 Right {
            get;
            set;
        }
    }

    /// <summary>
    /// The transparency values are not range-checked here, and the text and font are null until
    /// they are set.
    /// </summary>
    public class PrintWatermark : CloneableObject<PrintWatermark> {

        /// <summary>
        /// Gets or sets the text font
        /// </summary>
        [XmlElement(ElementName = "Font")]
        public SerializableFont Font {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the text fore color
        /// </summary>
        [XmlAttribute(AttributeName = "ForeColor")]
        public String ForeColor {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the image align
        /// </summary>
        [XmlAttribute(AttributeName = "ImageAlign")]
        public String ImageAlign {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the image tiling mode
        /// </summary>
        [XmlAttribute(AttributeName = "ImageTiling")]
        public Boolean ImageTiling {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the image transparency
        /// </summary>
        [XmlAttribute(AttributeName = "ImageTransparency")]
        public Int32 ImageTransparency {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the image view mode
        /// </summary>
        [XmlAttribute(AttributeName = "ImageViewMode")]
        public String ImageViewMode {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the page range
        /// </summary>
        [XmlAttribute(AttributeName = "PageRange")]
        public String PageRange {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the text value
        /// </summary>
        [XmlElement(ElementName = "Text")]
        public String Text {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the text direction
        /// </summary>
        [XmlAttribute(AttributeName = "TextDirection")]
        public String TextDirection {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the text transparency
        /// </summary>
        [XmlAttribute(AttributeName = "TextTransparency")]
        public Int32 TextTransparency {
            get;
            set;
        }


        /// <summary>
        /// Gets or sets the show watermark position (behind/over)
        /// </summary>
        [XmlAttribute(AttributeName = "ShowBehind")]
        public Boolean ShowBehind {
            get;
            set;
        }
    }
}
