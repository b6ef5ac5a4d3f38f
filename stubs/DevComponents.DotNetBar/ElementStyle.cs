// Stand-in for DotNetBar's ElementStyle (DevComponents DotNetBar is not served by any registry):
// holds the style values the program sets; the stand-in controls use the back colour only.
using System.Drawing;

namespace DevComponents.DotNetBar
{
    public class ElementStyle
    {
        public Color BackColor { get; set; }
        public Color BackColor2 { get; set; }
        public int BackColorGradientAngle { get; set; }
        public int BorderBottomWidth { get; set; }
        public int BorderLeftWidth { get; set; }
        public int BorderRightWidth { get; set; }
        public int BorderTopWidth { get; set; }
        public eStyleBorderType Border { get; set; }
        public eStyleBorderType BorderBottom { get; set; }
        public eStyleBorderType BorderLeft { get; set; }
        public eStyleBorderType BorderRight { get; set; }
        public eStyleBorderType BorderTop { get; set; }
        public Color BorderColor { get; set; }
        public eColorSchemePart BorderColorSchemePart { get; set; }
        public int CornerDiameter { get; set; }
        public eCornerType CornerType { get; set; }
        public eStyleTextAlignment TextAlignment { get; set; }
        public eStyleTextAlignment TextLineAlignment { get; set; }
        public eColorSchemePart TextColorSchemePart { get; set; }
        public int PaddingBottom { get; set; }
        public int PaddingLeft { get; set; }
        public int PaddingRight { get; set; }
        public int PaddingTop { get; set; }
            public string Class { get; set; }
        public eColorSchemePart BackColorSchemePart { get; set; }
        public eColorSchemePart BackColor2SchemePart { get; set; }
        public Color BorderBottomColor { get; set; }
        public eColorSchemePart BorderBottomColorSchemePart { get; set; }
        public Color BorderRightColor { get; set; }
        public eColorSchemePart BorderRightColorSchemePart { get; set; }
        public Color BorderTopColor { get; set; }
        public eColorSchemePart BorderTopColorSchemePart { get; set; }
        public Color BorderLeftColor { get; set; }
        public eColorSchemePart BorderLeftColorSchemePart { get; set; }
        public int BorderWidth { get; set; }
        public Color TextColor { get; set; }
        public Image BackgroundImage { get; set; }
        public eStyleBackgroundImage BackgroundImagePosition { get; set; }
        public int MarginLeft { get; set; }
        public bool WordWrap { get; set; }
    }

    public enum eStyleBackgroundImage { Stretch, Tile, TopLeft, TopRight, BottomLeft, BottomRight, Center }
}
