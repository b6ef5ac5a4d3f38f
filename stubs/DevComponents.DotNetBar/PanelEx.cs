// Stand-in for DotNetBar's PanelEx (DevComponents DotNetBar is not served by any registry): a plain
// WinForms Panel that keeps its style values, draws its style's border and its Text (Panel hides Text
// from the designer only).
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class PanelEx : Panel, System.ComponentModel.ISupportInitialize
    {
        void System.ComponentModel.ISupportInitialize.BeginInit() { }
        void System.ComponentModel.ISupportInitialize.EndInit() { }

        private readonly ItemStyle _style = new ItemStyle();

        public Color CanvasColor { get; set; }
        public eDotNetBarStyle ColorSchemeStyle { get; set; }
        private readonly ItemStyle _styleMouseDown = new ItemStyle();
        private readonly ItemStyle _styleMouseOver = new ItemStyle();
        private readonly ColorScheme _colorScheme = new ColorScheme();

        public ItemStyle Style { get { return _style; } }
        public ItemStyle StyleMouseDown { get { return _styleMouseDown; } }
        public ItemStyle StyleMouseOver { get { return _styleMouseOver; } }
        public ColorScheme ColorScheme { get { return _colorScheme; } }
        public Color DisabledBackColor { get; set; }
        public bool SuspendPaint { get; set; }
        public bool TextDockConstrained { get; set; }
        public SuperTooltipInfo SuperTooltip { get; set; }

        /// <summary>Draws the panel in its mouse-over style (true) or its normal style (false).</summary>
        public void SetMouseOver(bool mouseOver)
        {
            ItemStyle style = mouseOver ? _styleMouseOver : _style;
            if (!style.BackColor1.Color.IsEmpty) BackColor = style.BackColor1.Color;
            Invalidate();
        }

        /// <summary>Draws the style's border and shows the panel's Text centred, in the style's fore colour.</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_style.Border == eBorderType.SingleLine) ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            else if (_style.Border != eBorderType.None) ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, Border3DStyle.Etched);
            if (string.IsNullOrEmpty(Text)) return;
            Color fore = _style.ForeColor.Color.IsEmpty ? ForeColor : _style.ForeColor.Color;
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, fore, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
        }

        [System.ComponentModel.Browsable(true)]
        public override string Text { get { return base.Text; } set { base.Text = value; Invalidate(); } }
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
        public int CornerDiameter { get; set; }
        public Image BackgroundImage { get; set; }
        public int BackgroundImageAlpha { get; set; }
        public eBorderType Border { get; set; }
        public eBorderSide BorderSide { get; set; }
        public int BorderWidth { get; set; }
        public string Class { get; set; }
        public Font Font { get; set; }
        public StringAlignment LineAlignment { get; set; }
        public int MarginLeft { get; set; }
        public bool WordWrap { get; set; }
        public int BorderDashStyle { get; set; }
        public System.Drawing.Drawing2D.DashStyle BorderStyle { get; set; }
    }

    /// <summary>The colour scheme a DotNetBar control draws with; the stand-ins keep it only.</summary>
    public class ColorScheme
    {
        public int DockSiteBackColorGradientAngle { get; set; }
        public Color ItemDesignTimeBorder { get; set; }
        public Color ItemBackground { get; set; } = SystemColors.Window;
        public Color ItemText { get; set; } = SystemColors.WindowText;
    }

    public class ItemStyleColor
    {
        public Color Color { get; set; }
        public byte Alpha { get; set; }
        public eColorSchemePart ColorSchemePart { get; set; }
    }
}
