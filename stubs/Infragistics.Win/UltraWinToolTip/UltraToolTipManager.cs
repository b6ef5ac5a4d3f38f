// Stand-in for Infragistics.Win.UltraWinToolTip (Infragistics is not served by any registry): the
// manager hands each control's tool-tip title and text to a WinForms ToolTip, so a hover shows them.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolTip
{
    /// <summary>
    /// Joins a control's title and text on two lines and sets them on one WinForms ToolTip owned by
    /// the manager. The image, text style, appearances and ContainingControl are stored but never
    /// drawn.
    /// </summary>
    public enum ToolTipTextStyle { Default, Normal, Formatted }

    public class UltraToolTipInfo : IDisposable
    {
        public void Dispose() { }

        public UltraToolTipInfo() { }

        public UltraToolTipInfo(string toolTipText, ToolTipImage toolTipImage, string toolTipTitle, DefaultableBoolean enabled)
        {
            ToolTipText = toolTipText; ToolTipImage = toolTipImage; ToolTipTitle = toolTipTitle; Enabled = enabled;
        }

        public string ToolTipText { get; set; }
        public string ToolTipTitle { get; set; }
        public ToolTipImage ToolTipImage { get; set; }
        public ToolTipTextStyle ToolTipTextStyle { get; set; }
        public DefaultableBoolean Enabled { get; set; }
        public Appearance Appearance { get; set; } = new Appearance();
        public Appearance ToolTipTitleAppearance { get; set; } = new Appearance();
    }

    public class UltraToolTipManager : Component
    {
        private readonly ToolTip _toolTip = new ToolTip();

        public UltraToolTipManager() { }
        public UltraToolTipManager(IContainer container) { container?.Add(this); }

        public Control ContainingControl { get; set; }

        public void SetUltraToolTip(Control control, UltraToolTipInfo info)
        {
            if (info == null || info.Enabled == DefaultableBoolean.False) { _toolTip.SetToolTip(control, null); return; }
            string text = string.IsNullOrEmpty(info.ToolTipTitle) ? info.ToolTipText : info.ToolTipTitle + System.Environment.NewLine + info.ToolTipText;
            _toolTip.SetToolTip(control, text);
        }

        public string GetToolTipText(Control control) { return _toolTip.GetToolTip(control); }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _toolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}
