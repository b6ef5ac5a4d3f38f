// Stand-in for DotNetBar's ribbon and docking (RibbonControl, RibbonTabItem, RibbonPanel,
// Office2007RibbonForm, DockSite, DockContainerItem, PanelDockContainer, Document(Dock|Bar)Container;
// DevComponents DotNetBar is not served by any registry): WinForms panels and a form; a tab item
// selected shows its panel, a dock container item shows its control.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class Office2007RibbonForm : Form
    {
    }

    public class RibbonPanel : Panel, System.ComponentModel.ISupportInitialize
    {
        void System.ComponentModel.ISupportInitialize.BeginInit() { }
        void System.ComponentModel.ISupportInitialize.EndInit() { }

    }

    public class RibbonTabItem : BaseItem
    {
        public RibbonPanel Panel { get; set; }

        /// <summary>Shows this tab's panel and hides its siblings'.</summary>
        public void Select()
        {
            if (Panel == null) return;
            if (Panel.Parent != null)
                foreach (Control c in Panel.Parent.Controls) if (c is RibbonPanel) c.Visible = c == Panel;
            Panel.Visible = true;
        }

        /// <summary>A click on the tab selects it.</summary>
        public override void RaiseClick() { Select(); base.RaiseClick(); }
    }

    public class PanelDockContainer : PanelEx
    {
    }

    public class DockContainerItem : BaseItem
    {
        private bool _selected;

        public Control Control { get; set; }

        public bool Selected
        {
            get { return _selected; }
            set { _selected = value; if (Control != null) { Control.Visible = value; if (value) Control.BringToFront(); } }
        }
    }

    public class DockSite : Panel, System.ComponentModel.ISupportInitialize
    {
        void System.ComponentModel.ISupportInitialize.BeginInit() { }
        void System.ComponentModel.ISupportInitialize.EndInit() { }

    }

    public class DocumentBaseContainer
    {
    }

    public class DocumentBarContainer : DocumentBaseContainer
    {
        public DocumentBarContainer() { }
        public DocumentBarContainer(Bar bar) { Bar = bar; }
        public Bar Bar { get; set; }
    }

    public class DocumentDockContainer : DocumentBaseContainer
    {
        public List<DocumentBaseContainer> Documents { get; } = new List<DocumentBaseContainer>();
    }
}

namespace DevComponents.DotNetBar
{
    /// <summary>The ribbon: its quick-access toolbar items are shown in a strip; Expanded folds the ribbon to that strip.</summary>
    public class RibbonControl : Control, System.ComponentModel.ISupportInitialize
    {
        void System.ComponentModel.ISupportInitialize.BeginInit() { }
        void System.ComponentModel.ISupportInitialize.EndInit() { }

        private readonly SubItemsCollection _quickToolbarItems = new SubItemsCollection();
        private readonly SubItemsCollection _items = new SubItemsCollection();
        private readonly ItemStrip _qat;
        private bool _expanded = true;

        public RibbonControl()
        {
            _qat = new ItemStrip(_quickToolbarItems, false) { Dock = DockStyle.Top };
            Controls.Add(_qat);
            // The tab items, in a strip under the quick-access toolbar; the ribbon's panels fill the rest.
            Controls.Add(new ItemStrip(_items, false) { Dock = DockStyle.Top });
            Dock = DockStyle.Top;
        }

        public SubItemsCollection Items { get { return _items; } }

        public SubItemsCollection QuickToolbarItems { get { return _quickToolbarItems; } }
        public string QatLayout { get; set; }
        public bool QatPositionedBelowRibbon { get; set; }

        public bool Expanded
        {
            get { return _expanded; }
            set { _expanded = value; foreach (Control c in Controls) if (c != _qat) c.Visible = value; }
        }
    }

    /// <summary>The quick-access toolbar's customize entry (a plain item here).</summary>
    public class QatCustomizeItem : BaseItem
    {
    }

    /// <summary>Holds the bars of a form and their saved layout (kept as text).</summary>
    public class DotNetBarManager : System.ComponentModel.Component
    {
        public DotNetBarManager() { }
        public DotNetBarManager(System.ComponentModel.IContainer container) { container?.Add(this); }

        public List<Bar> Bars { get; } = new List<Bar>();
        public string LayoutDefinition { get; set; }
        public bool SuspendLayout { get; set; }
    }
}

namespace DevComponents.DotNetBar.Controls
{
    /// <summary>A warning strip: its text shown next to a warning icon.</summary>
    public class WarningBox : Label, System.ComponentModel.ISupportInitialize
    {
        void System.ComponentModel.ISupportInitialize.BeginInit() { }
        void System.ComponentModel.ISupportInitialize.EndInit() { }

        public WarningBox()
        {
            Image = SystemIcons.Warning.ToBitmap();
            ImageAlign = ContentAlignment.MiddleLeft;
            TextAlign = ContentAlignment.MiddleLeft;
            Padding = new Padding(20, 0, 0, 0);
            BackColor = Color.LightYellow;
        }

        public bool OptionsButtonVisible { get; set; }
    }
}

namespace DevComponents.DotNetBar
{
    /// <summary>
    /// Applies DotNetBar's predefined Office 2007 colour table to a form and its DotNetBar controls;
    /// the stand-in controls draw with the system colours, so there is nothing to apply.
    /// </summary>
    public static class RibbonPredefinedColorSchemes
    {
        public static void ApplyOffice2007ColorTable(System.Windows.Forms.Control control)
        {
        }
    }
}
