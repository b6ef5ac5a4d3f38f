// Stand-in for DotNetBar's LabelX (DevComponents DotNetBar is not served by any registry): a plain
// WinForms Label whose left padding maps onto Padding; a text in DotNetBar's markup shows without its tags.
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class LabelX : Label, System.ComponentModel.ISupportInitialize
    {
        void System.ComponentModel.ISupportInitialize.BeginInit() { }
        void System.ComponentModel.ISupportInitialize.EndInit() { }

        private readonly ElementStyle _backgroundStyle = new ElementStyle();

        public ElementStyle BackgroundStyle { get { return _backgroundStyle; } }
        public object CommandParameter { get; set; }
        public eDotNetBarStyle Style { get; set; }
        public eImagePosition ImagePosition { get; set; }
        public eBorderType BorderType { get; set; }
        public Color SingleLineColor { get; set; }

        /// <summary>Wraps the text in the label's width (the WinForms label wraps unless AutoSize).</summary>
        public bool WordWrap { get { return !AutoSize; } set { if (value) AutoSize = false; } }

        /// <summary>Horizontal alignment of the text, kept together with the vertical one.</summary>
        public StringAlignment TextAlignment
        {
            get { return _textAlignment; }
            set { _textAlignment = value; TextAlign = Align(); }
        }

        public StringAlignment TextLineAlignment
        {
            get { return _textLineAlignment; }
            set { _textLineAlignment = value; TextAlign = Align(); }
        }

        private StringAlignment _textAlignment = StringAlignment.Near;
        private StringAlignment _textLineAlignment = StringAlignment.Center;

        private ContentAlignment Align()
        {
            int col = (int)_textAlignment, row = (int)_textLineAlignment;
            return (ContentAlignment)(1 << (row * 4 + col));
        }

        private bool _showing;

        /// <summary>The text as set (markup and all); while the label paints or measures it, the text it shows.</summary>
        public override string Text
        {
            get { return _showing ? Markup.Plain(base.Text) : base.Text; }
            set { base.Text = value; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            _showing = true;
            try { base.OnPaint(e); } finally { _showing = false; }
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            _showing = true;
            try { return base.GetPreferredSize(proposedSize); } finally { _showing = false; }
        }

        /// <summary>Raised by a click on the label when its text holds a link (&lt;a href="..."&gt;).</summary>
        public event MarkupLinkClickEventHandler MarkupLinkClick;

        protected override void OnClick(System.EventArgs e)
        {
            base.OnClick(e);
            System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(Text ?? string.Empty, "<a\\s+href=\"([^\"]*)\"[^>]*>([^<]*)</a>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            if (m.Success) MarkupLinkClick?.Invoke(this, new MarkupLinkClickEventArgs(m.Groups[2].Value, m.Groups[1].Value));
        }

        public int PaddingLeft
        {
            get { return Padding.Left; }
            set { Padding = new Padding(value, Padding.Top, Padding.Right, Padding.Bottom); }
        }
    }
}
