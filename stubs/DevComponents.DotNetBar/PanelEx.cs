// Stand-in for DotNetBar's PanelEx (DevComponents DotNetBar is not served by any registry): a plain
// WinForms Panel that keeps its style values and its Text (Panel hides Text from the designer only).
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class PanelEx : Panel
    {
        private readonly ItemStyle _style = new ItemStyle();

        public Color CanvasColor { get; set; }
        public eDotNetBarStyle ColorSchemeStyle { get; set; }
        public ItemStyle Style { get { return _style; } }
    }

    /// <summary>PanelEx's style: colours given as colour plus alpha or scheme part.</summary>
    public class ItemStyle
    {
        private readonly ItemStyleColor _backColor1 = new ItemStyleColor();
        private readonly ItemStyleColor _backColor2 = new ItemStyleColor();
        private readonly ItemStyleColor _borderColor = new ItemStyleColor();
        private readonly ItemStyleColor _foreColor = new ItemStyleColor();

        public StringAlignment Alignment { get; set; }
        public ItemStyleColor BackColor1 { get { return _backColor1; } }
        public ItemStyleColor BackColor2 { get { return _backColor2; } }
        public ItemStyleColor BorderColor { get { return _borderColor; } }
        public ItemStyleColor ForeColor { get { return _foreColor; } }
        public eBackgroundImagePosition BackgroundImagePosition { get; set; }
        public eCornerType CornerType { get; set; }
        public int GradientAngle { get; set; }
    }

    public class ItemStyleColor
    {
        public Color Color { get; set; }
        public byte Alpha { get; set; }
        public eColorSchemePart ColorSchemePart { get; set; }
    }
}
