// Stand-in for DevExpress XtraBars and the look-and-feel settings of DevExpress.Utils (not served by
// any registry): the bar controller and look-and-feel keep the skin the program picks; the ribbon is
// a WinForms ToolStrip holding pages of groups of item links, whose Visible shows or hides the button.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.LookAndFeel
{
    public enum LookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, WindowsXP, Skin }

    public class UserLookAndFeel
    {
        public string SkinName { get; set; }
        public LookAndFeelStyle Style { get; set; }
        public bool UseDefaultLookAndFeel { get; set; } = true;
    }
}

namespace DevExpress.Utils { internal static class NamespaceHolder { } }

namespace DevExpress.XtraBars
{
    public class BarProperties
    {
        public bool AllowLinkLighting { get; set; } = true;
    }

    public class BarAndDockingController : Component, ISupportInitialize
    {
        public BarAndDockingController() { }
        public BarAndDockingController(IContainer container) { container?.Add(this); }

        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel();
        public string PaintStyleName { get; set; }
        public BarProperties PropertiesBar { get; } = new BarProperties();

        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>A command of a bar or ribbon; a click runs ItemClick.</summary>
    public class BarItem
    {
        public BarItem(string caption) { Caption = caption; }

        public string Caption { get; set; }
        public event EventHandler ItemClick;
        internal void PerformClick() { ItemClick?.Invoke(this, EventArgs.Empty); }
    }

    /// <summary>One showing of a BarItem in a group; hiding it hides the button.</summary>
    public class BarItemLink
    {
        internal readonly ToolStripButton Shown;

        public BarItemLink(BarItem item)
        {
            Item = item;
            Shown = new ToolStripButton(item.Caption);
            Shown.Click += (s, e) => item.PerformClick();
        }

        public BarItem Item { get; }
        public bool Visible { get { return Shown.Available; } set { Shown.Available = value; } }
    }
}

namespace DevExpress.XtraBars.Ribbon
{
    public enum ShowPageHeadersMode { Default, Show, Hide, ShowOnMultiplePages }

    public class RibbonPageGroup
    {
        public RibbonPageGroup(string text) { Text = text; }

        public string Text { get; set; }
        public List<DevExpress.XtraBars.BarItemLink> ItemLinks { get; } = new List<DevExpress.XtraBars.BarItemLink>();

        private bool _visible = true;
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; foreach (DevExpress.XtraBars.BarItemLink l in ItemLinks) l.Shown.Available = value; }
        }
    }

    public class RibbonPage
    {
        public RibbonPage(string text) { Text = text; }

        public string Text { get; set; }
        public List<RibbonPageGroup> Groups { get; } = new List<RibbonPageGroup>();
    }

    /// <summary>The ribbon: a ToolStrip showing the first page's groups, separated.</summary>
    public class RibbonControl : ToolStrip
    {
        public RibbonControl() { Dock = DockStyle.Top; GripStyle = ToolStripGripStyle.Hidden; }

        public List<RibbonPage> Pages { get; } = new List<RibbonPage>();
        public DevExpress.XtraBars.BarAndDockingController Controller { get; set; }
        public ShowPageHeadersMode ShowPageHeadersMode { get; set; }
        public bool ShowToolbarCustomizeItem { get; set; } = true;

        public void Rebuild()
        {
            Items.Clear();
            if (Pages.Count == 0) return;
            foreach (RibbonPageGroup g in Pages[0].Groups)
            {
                if (Items.Count > 0) Items.Add(new ToolStripSeparator());
                foreach (DevExpress.XtraBars.BarItemLink l in g.ItemLinks) Items.Add(l.Shown);
            }
        }
    }

    /// <summary>A form hosting a ribbon at its top.</summary>
    public class RibbonForm : Form
    {
        public bool AllowFormSkin { get; set; }
        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel();
    }
}
