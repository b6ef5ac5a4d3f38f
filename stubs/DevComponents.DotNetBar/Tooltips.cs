// Stand-in for DotNetBar's SuperTooltip and BalloonTip (DevComponents DotNetBar is not served by any
// registry): they hand their texts (without DotNetBar's markup) to a WinForms ToolTip, so a hover shows them.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class SuperTooltipInfo
    {
        public SuperTooltipInfo() { }

        public SuperTooltipInfo(string headerText, string footerText, string bodyText, Image bodyImage, Image footerImage, eTooltipColor color,
                                bool headerVisible, bool footerVisible, Size customSize)
            : this(headerText, footerText, bodyText, bodyImage, footerImage, color)
        {
            HeaderVisible = headerVisible; FooterVisible = footerVisible; CustomSize = customSize;
        }

        public bool HeaderVisible { get; set; } = true;
        public bool FooterVisible { get; set; } = true;
        public Size CustomSize { get; set; }

        public SuperTooltipInfo(string headerText, string footerText, string bodyText, Image bodyImage, Image footerImage, eTooltipColor color)
        {
            HeaderText = headerText; FooterText = footerText; BodyText = bodyText; BodyImage = bodyImage; FooterImage = footerImage; Color = color;
        }

        public string HeaderText { get; set; }
        public string FooterText { get; set; }
        public string BodyText { get; set; }
        public Image BodyImage { get; set; }
        public Image FooterImage { get; set; }
        public eTooltipColor Color { get; set; }
    }

    public delegate void SuperTooltipEventHandler(object sender, SuperTooltipEventArgs e);

    public class SuperTooltipEventArgs : CancelEventArgs
    {
        public SuperTooltipEventArgs(object source, SuperTooltipInfo info, Point location) { Source = source; TooltipInfo = info; Location = location; }
        public object Source { get; }
        public SuperTooltipInfo TooltipInfo { get; set; }
        public Point Location { get; set; }
    }

    public class SuperTooltip : Component
    {
        private readonly ToolTip _toolTip = new ToolTip();
        private readonly Dictionary<object, SuperTooltipInfo> _infos = new Dictionary<object, SuperTooltipInfo>();

        public SuperTooltip() { }
        public SuperTooltip(IContainer container) { container?.Add(this); }

        public Font DefaultFont { get; set; }
        public SuperTooltipInfo DefaultTooltipSettings { get; set; }
        public string LicenseKey { get; set; }

        public event SuperTooltipEventHandler BeforeTooltipDisplay;

        private Control _shownOn;

        public bool IsTooltipVisible { get { return _shownOn != null; } }

        /// <summary>Shows the control's tooltip now, below the control.</summary>
        public void ShowTooltip(object control)
        {
            Control c = control as Control;
            SuperTooltipInfo info = GetSuperTooltip(control);
            if (c == null || info == null) return;
            _toolTip.Show(Join(info), c, 0, c.Height);
            _shownOn = c;
        }

        public void HideTooltip()
        {
            if (_shownOn != null) _toolTip.Hide(_shownOn);
            _shownOn = null;
        }

        public SuperTooltipInfo GetSuperTooltip(object control)
        {
            SuperTooltipInfo info;
            return _infos.TryGetValue(control, out info) ? info : null;
        }

        public void SetSuperTooltip(object control, SuperTooltipInfo info)
        {
            if (info == null) _infos.Remove(control); else _infos[control] = info;
            if (control is Control c)
            {
                c.MouseHover -= OnHover;
                c.MouseHover += OnHover;
                _toolTip.SetToolTip(c, info == null ? null : Join(info));
            }
        }

        private void OnHover(object sender, EventArgs e)
        {
            SuperTooltipInfo info = GetSuperTooltip(sender);
            SuperTooltipEventArgs args = new SuperTooltipEventArgs(sender, info, Cursor.Position);
            BeforeTooltipDisplay?.Invoke(this, args);
            _toolTip.SetToolTip((Control)sender, args.Cancel || args.TooltipInfo == null ? null : Join(args.TooltipInfo));
        }

        private static string Join(SuperTooltipInfo info)
        {
            return Markup.Plain(string.Join(Environment.NewLine, new[] { info.HeaderText, info.BodyText, info.FooterText }.WhereNotEmpty()));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _toolTip.Dispose();
            base.Dispose(disposing);
        }
    }

    internal static class StringListExtensions
    {
        public static IEnumerable<string> WhereNotEmpty(this IEnumerable<string> items)
        {
            foreach (string s in items) if (!string.IsNullOrEmpty(s)) yield return s;
        }
    }

    public class BalloonTip : Component
    {
        private readonly ToolTip _toolTip = new ToolTip { IsBalloon = true };
        private readonly Dictionary<Control, string> _captions = new Dictionary<Control, string>();

        public BalloonTip() { }
        public BalloonTip(IContainer container) { container?.Add(this); }

        public int DefaultBalloonWidth { get; set; }
        public eBallonStyle Style { get; set; }
        public bool AlertAnimation { get; set; }
        public int AutoCloseTimeOut { get; set; }
        public Image CaptionImage { get; set; }

        public void SetBalloonCaption(Control control, string caption)
        {
            _captions[control] = caption;
            _toolTip.ToolTipTitle = caption;
        }

        public void SetBalloonText(Control control, string text) { _toolTip.SetToolTip(control, text); }

        public void RemoveAll()
        {
            _captions.Clear();
            _toolTip.RemoveAll();
        }
    }
}
