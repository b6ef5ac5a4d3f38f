// Stand-in for DotNetBar's ribbon and docking (RibbonControl, RibbonTabItem, RibbonPanel,
// Office2007RibbonForm, DockSite, DockContainerItem, PanelDockContainer, Document(Dock|Bar)Container;
// DevComponents DotNetBar is not served by any registry): WinForms panels and a form; a tab item
// selected shows its panel, a dock container item shows its control, an empty dock site is hidden.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>
    /// The ribbon's form. Maximized, it also covers the screen's working area when loaded, as the platform
    /// may leave it at its normal size (X with no window manager; Mono tells the state only later).
    /// </summary>
    public class Office2007RibbonForm : Form
    {
        private bool _maximized;

        public new FormWindowState WindowState
        {
            get { return base.WindowState; }
            set { _maximized = value == FormWindowState.Maximized; base.WindowState = value; }
        }

        protected override void OnLoad(EventArgs e)
        {
            Rectangle screen = Screen.FromControl(this).WorkingArea;
            if (_maximized && Bounds != screen) Bounds = screen;
            base.OnLoad(e);
        }
    }

    public class RibbonPanel : Panel, System.ComponentModel.ISupportInitialize
    {
        void System.ComponentModel.ISupportInitialize.BeginInit() { }
        void System.ComponentModel.ISupportInitialize.EndInit() { }

    }

    public class RibbonTabItem : BaseItem
    {
        private bool _checked;

        public RibbonPanel Panel { get; set; }

        /// <summary>Whether this is the ribbon's selected tab.</summary>
        public bool Checked { get { return _checked; } private set { _checked = value; OnChanged(); } }

        /// <summary>Shows this tab's panel and hides its siblings', and marks this tab the selected one.</summary>
        public void Select()
        {
            if (Panel == null) return;
            if (Panel.Parent != null)
                foreach (Control c in Panel.Parent.Controls) if (c is RibbonPanel) c.Visible = c == Panel;
            Panel.Visible = true;
            if (Panel.Parent is RibbonControl ribbon)
                foreach (BaseItem item in ribbon.Items) if (item is RibbonTabItem tab) tab.Checked = tab == this;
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

    /// <summary>A dock site: shown while it holds a window, so an empty one takes no room.</summary>
    public class DockSite : Panel, System.ComponentModel.ISupportInitialize
    {
        void System.ComponentModel.ISupportInitialize.BeginInit() { }
        void System.ComponentModel.ISupportInitialize.EndInit() { }

        private bool _shown = true;

        public DockSite() { base.SetVisibleCore(false); }

        protected override void SetVisibleCore(bool value) { _shown = value; base.SetVisibleCore(value && Controls.Count > 0); }
        protected override void OnControlAdded(ControlEventArgs e) { base.OnControlAdded(e); base.SetVisibleCore(_shown); }
        protected override void OnControlRemoved(ControlEventArgs e) { base.OnControlRemoved(e); base.SetVisibleCore(_shown && Controls.Count > 0); }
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
            // The tab items, in a strip under the quick-access toolbar (whose first item is the start
            // button); the ribbon's panels fill the rest.
            Controls.Add(new ItemStrip(_items, false) { Dock = DockStyle.Top });
            _qat = new ItemStrip(_quickToolbarItems, false) { Dock = DockStyle.Top };
            Controls.Add(_qat);
            Dock = DockStyle.Top;
        }

        /// <summary>A panel added goes to the front, so that docking gives it the room under the strips.</summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control is RibbonPanel) e.Control.BringToFront();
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

        /// <summary>
        /// An item's shortcut keys, pressed anywhere in the ribbon's window (its form previews the keys),
        /// run the item as a click does, whichever tab shows; a text box keeps its own keys.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            Form form = FindForm();
            if (form == null) return;
            form.KeyDown -= OnFormKeyDown;
            form.KeyDown += OnFormKeyDown;
        }

        private void OnFormKeyDown(object sender, KeyEventArgs e)
        {
            Control focused = (Control)sender;
            while (focused is ContainerControl && ((ContainerControl)focused).ActiveControl != null) focused = ((ContainerControl)focused).ActiveControl;
            if (e.Handled || focused is TextBoxBase) return;
            foreach (RibbonBar bar in Bars(this))
            {
                if (!bar.Enabled) continue;
                BaseItem item = WithShortcut(bar.Items, (eShortcut)e.KeyData);
                if (item == null) continue;
                e.Handled = true;
                item.RaiseClick();
                return;
            }
        }

        private static IEnumerable<RibbonBar> Bars(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                if (c is RibbonBar) yield return (RibbonBar)c;
                foreach (RibbonBar bar in Bars(c)) yield return bar;
            }
        }

        private static BaseItem WithShortcut(SubItemsCollection items, eShortcut key)
        {
            foreach (BaseItem item in items)
            {
                if (!item.Visible || !item.Enabled) continue;
                if (item.Shortcuts.Contains(key)) return item;
                BaseItem sub = WithShortcut(item.SubItems, key);
                if (sub != null) return sub;
            }
            return null;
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
    /// <summary>A warning strip: its text (DotNetBar's markup, shown as a label shows it) next to a warning icon.</summary>
    public class WarningBox : LabelX, System.ComponentModel.ISupportInitialize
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
