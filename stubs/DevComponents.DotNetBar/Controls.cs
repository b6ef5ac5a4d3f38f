// Stand-in for DotNetBar's containers and forms (RibbonBar, Bar, TabControl, SuperTabControl,
// ExpandablePanel, Office2007Form, ColorPickerButton; DevComponents DotNetBar is not served by any
// registry): WinForms' own controls. Item hosts show their items through a ToolStrip; the tab
// controls show one attached panel at a time and switch on a tab click.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class RibbonBar : Control, System.ComponentModel.ISupportInitialize
    {
        void System.ComponentModel.ISupportInitialize.BeginInit() { }
        void System.ComponentModel.ISupportInitialize.EndInit() { }

        private readonly SubItemsCollection _items = new SubItemsCollection();
        /// <summary>
        /// These styles are stored but never used in painting, unlike DotNetBar, which draws the
        /// bar's background and title from them.
        /// </summary>
        private readonly ElementStyle _backgroundStyle = new ElementStyle();
        private readonly ElementStyle _backgroundMouseOverStyle = new ElementStyle();
        private readonly ElementStyle _titleStyle = new ElementStyle();
        private readonly ElementStyle _titleStyleMouseOver = new ElementStyle();
        private readonly ItemStrip _strip;

        public RibbonBar()
        {
            _strip = new ItemStrip(_items, false);
            _strip.LayoutCompleted += (s, e) => FitWidth();
            Controls.Add(_strip);
        }

        /// <summary>
        /// The bar takes the width its shown items need when they flow in rows within its height, as
        /// DotNetBar's ribbon bars size themselves to their items; a bar docked across its parent keeps the
        /// parent's width.
        /// </summary>
        private void FitWidth()
        {
            if (LayoutOrientation == eOrientation.Vertical || _strip.Height <= 0 || Dock == DockStyle.Top || Dock == DockStyle.Bottom || Dock == DockStyle.Fill) return;
            int height = _strip.DisplayRectangle.Height, widest = 0, all = 0;
            foreach (ToolStripItem item in _strip.Items)
                if (item.Available) { int w = item.GetPreferredSize(Size.Empty).Width + item.Margin.Horizontal; widest = Math.Max(widest, w); all += w; }
            int width = widest;
            while (width < all && RowsHeight(width) > height) width += 8;
            width = Math.Min(width, all) + _strip.Width - _strip.DisplayRectangle.Width;
            if (width != Width) Width = width;
        }

        /// <summary>The height the shown items take flowed in rows of the width given.</summary>
        private int RowsHeight(int width)
        {
            int x = 0, row = 0, rows = 0;
            foreach (ToolStripItem item in _strip.Items)
            {
                if (!item.Available) continue;
                Size size = item.GetPreferredSize(Size.Empty);
                int w = size.Width + item.Margin.Horizontal;
                if (x > 0 && width - x < w) { rows += row; x = 0; row = 0; }
                x += w;
                row = Math.Max(row, size.Height + item.Margin.Vertical);
            }
            return rows + row;
        }

        public SubItemsCollection Items { get { return _items; } }
        public ElementStyle BackgroundStyle { get { return _backgroundStyle; } }
        public ElementStyle BackgroundMouseOverStyle { get { return _backgroundMouseOverStyle; } }
        public ElementStyle TitleStyle { get { return _titleStyle; } }
        public ElementStyle TitleStyleMouseOver { get { return _titleStyleMouseOver; } }
        /// <summary>
        /// AutoOverflowEnabled, ItemSpacing, the item alignments and Style are only stored and
        /// change nothing in this stub's layout or look, unlike DotNetBar.
        /// </summary>
        public bool AutoOverflowEnabled { get; set; }
        public bool CanCustomize { get; set; }
        public bool ContainerControlProcessDialogKey { get; set; }
        public eHorizontalItemsAlignment HorizontalItemAlignment { get; set; }
        public eVerticalItemsAlignment VerticalItemAlignment { get; set; }
        public int ItemSpacing { get; set; }
        public eOrientation LayoutOrientation
        {
            get { return _strip.LayoutStyle == ToolStripLayoutStyle.VerticalStackWithOverflow ? eOrientation.Vertical : eOrientation.Horizontal; }
            set { _strip.LayoutStyle = value == eOrientation.Vertical ? ToolStripLayoutStyle.VerticalStackWithOverflow : ToolStripLayoutStyle.Flow; }
        }
        public string LicenseKey { get; set; }
        public bool ShowToolTips { get { return _strip.ShowItemToolTips; } set { _strip.ShowItemToolTips = value; } }
        public eDotNetBarStyle Style { get; set; }
        public SuperTooltipInfo SuperTooltip { get; set; }

        public void RecalcLayout() { _strip.Rebuild(); }
    }

    public class Bar : Control, System.ComponentModel.ISupportInitialize
    {
        void System.ComponentModel.ISupportInitialize.BeginInit() { }
        void System.ComponentModel.ISupportInitialize.EndInit() { }

        private readonly SubItemsCollection _items = new SubItemsCollection();
        private readonly ItemStrip _strip;

        public Bar()
        {
            _strip = new ItemStrip(_items, false);
            Controls.Add(_strip);
        }

        public SubItemsCollection Items { get { return _items; } }
        /// <summary>The item of the bar with the name given (null when none).</summary>
        public BaseItem GetItem(string name) { foreach (BaseItem item in _items) if (item.Name == name) return item; return null; }
        /// <summary>
        /// BarState, AntiAlias, AutoHide, CloseSingleTab, GrabHandleStyle and Stretch are stored
        /// only; the bar never collapses or auto-hides as a DotNetBar Bar does.
        /// </summary>
        public eBarState BarState { get; set; } = eBarState.Expanded;
        public bool AntiAlias { get; set; }
        public bool AutoHide { get; set; }
        public bool CloseSingleTab { get; set; }
        /// <summary>The dock site holding the bar (its parent control).</summary>
        public Control DockedSite { get { return Parent; } }

        public int VisibleItemCount
        {
            get { int n = 0; foreach (BaseItem item in _items) if (item.Visible) n++; return n; }
        }
        public eGrabHandleStyle GrabHandleStyle { get; set; }
        public bool Stretch { get; set; }
        public eDotNetBarStyle Style { get; set; }

        public void RecalcLayout() { _strip.Rebuild(); }

        /// <summary>A bar shown puts its item strip behind the window docked in it (the strip's window, made last, lay over it).</summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible) _strip.SendToBack();
        }
    }

    public class ColorPickerButton : ButtonX
    {
        private Color _selectedColor;

        public Rectangle SelectedColorImageRectangle { get; set; }
        public eDotNetBarStyle Style { get; set; }

        public Color SelectedColor
        {
            get { return _selectedColor; }
            set { _selectedColor = value; SelectedColorChanged?.Invoke(this, EventArgs.Empty); }
        }

        public event EventHandler SelectedColorChanged;

        /// <summary>
        /// A click opens the WinForms color dialog, where DotNetBar's ColorPickerButton drops down
        /// a color palette.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            using (ColorDialog dialog = new ColorDialog { Color = _selectedColor })
                if (dialog.ShowDialog(this) == DialogResult.OK) SelectedColor = dialog.Color;
        }
    }

    /// <summary>Office2007Form: a plain WinForms Form.</summary>
    public class Office2007Form : Form
    {
    }

    public delegate void ExpandChangeEventHandler(object sender, ExpandedChangeEventArgs e);

    public class ExpandedChangeEventArgs : EventArgs
    {
        public ExpandedChangeEventArgs(eEventSource source, bool newExpandedValue) { EventSource = source; NewExpandedValue = newExpandedValue; }
        public eEventSource EventSource { get; }
        public bool NewExpandedValue { get; }
    }

    public enum eEventSource { Code, Mouse, Keyboard }

    /// <summary>ExpandablePanel: a panel with a title bar whose click folds the panel to the title.</summary>
    public class ExpandablePanel : PanelEx
    {
        private readonly ItemStyle _titleStyle = new ItemStyle();
        private readonly Label _title = new Label { Dock = DockStyle.Top, Height = 24, TextAlign = ContentAlignment.MiddleLeft };
        private bool _expanded = true;
        private int _expandedHeight;

        public ExpandablePanel()
        {
            Controls.Add(_title);
            _title.Click += (s, e) => Expanded = !Expanded;
        }

        /// <summary>The title stays the last child, so it docks first along the top and the panel's content goes below it.</summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control != _title) _title.SendToBack();
        }

        public ItemStyle TitleStyle { get { return _titleStyle; } }
        public string TitleText { get { return _title.Text; } set { _title.Text = value; } }

        public bool Expanded
        {
            get { return _expanded; }
            set
            {
                if (_expanded == value) return;
                // Every change reports eEventSource.Code, even one made by a click on the title,
                // where DotNetBar reports the mouse as the source.
                ExpandedChanging?.Invoke(this, new ExpandedChangeEventArgs(eEventSource.Code, value));
                _expanded = value;
                if (!value) { _expandedHeight = Height; Height = _title.Height; }
                else if (_expandedHeight > 0) Height = _expandedHeight;
                ExpandedChanged?.Invoke(this, new ExpandedChangeEventArgs(eEventSource.Code, value));
            }
        }

        public event ExpandChangeEventHandler ExpandedChanging;
        public event ExpandChangeEventHandler ExpandedChanged;
    }

    // ---- tab control -------------------------------------------------------------------------

    public class TabItem : Component
    {
        public TabItem() { }
        public TabItem(IContainer container) { container?.Add(this); }

        public string Name { get; set; }
        /// <summary>
        /// Changing Text after the tab is added leaves its header button's caption as it was, since
        /// only adding or removing tabs and setting Visible rebuild the header; DotNetBar updates
        /// the tab at once.
        /// </summary>
        public string Text { get; set; }
        public object Tag { get; set; }
        private bool _visible = true;
        /// <summary>Whether the tab shows in its control's header (a hidden selected tab gives way to the first shown one).</summary>
        public bool Visible { get { return _visible; } set { _visible = value; Owner?.OnTabsChanged(); } }
        public Color BackColor { get; set; }
        public Color BackColor2 { get; set; }
        public eTabItemColor PredefinedColor { get; set; }
        public Image Image { get; set; }
        public Control AttachedControl { get; set; }
        internal TabControl Owner { get; set; }
    }

    public class TabsCollection : CollectionBase
    {
        private readonly TabControl _owner;

        internal TabsCollection(TabControl owner) { _owner = owner; }

        public TabItem this[int index] { get { return (TabItem)List[index]; } }
        public TabItem this[string name] { get { foreach (TabItem t in List) if (t.Name == name) return t; return null; } }
        public int Add(TabItem tab) { return List.Add(tab); }
        public void Remove(TabItem tab) { List.Remove(tab); }
        public int IndexOf(TabItem tab) { return List.IndexOf(tab); }
        public bool Contains(TabItem tab) { return List.Contains(tab); }

        protected override void OnInsertComplete(int index, object value)
        {
            ((TabItem)value).Owner = _owner;
            _owner.OnTabsChanged();
        }

        protected override void OnRemoveComplete(int index, object value) { _owner.OnTabsChanged(); }
        protected override void OnClearComplete() { _owner.OnTabsChanged(); }
    }

    public class TabStripTabChangedEventArgs : EventArgs
    {
        public TabStripTabChangedEventArgs(TabItem oldTab, TabItem newTab, eEventSource source) { OldTab = oldTab; NewTab = newTab; EventSource = source; }
        public TabItem OldTab { get; }
        public TabItem NewTab { get; }
        public eEventSource EventSource { get; }
    }

    public class TabStrip : Control, System.ComponentModel.ISupportInitialize
    {
        void System.ComponentModel.ISupportInitialize.BeginInit() { }
        void System.ComponentModel.ISupportInitialize.EndInit() { }

        public delegate void SelectedTabChangedEventHandler(object sender, TabStripTabChangedEventArgs e);
    }

    /// <summary>TabControl: a header strip of buttons over the attached panel of the selected tab.</summary>
    public class TabControl : Control, System.ComponentModel.ISupportInitialize
    {
        void System.ComponentModel.ISupportInitialize.BeginInit() { }
        void System.ComponentModel.ISupportInitialize.EndInit() { }

        private readonly TabsCollection _tabs;
        private readonly ToolStrip _header = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden };
        private TabItem _selected;

        public TabControl()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            _tabs = new TabsCollection(this);
            Controls.Add(_header);
        }

        public TabsCollection Tabs { get { return _tabs; } }
        /// <summary>
        /// CanReorderTabs is stored only: header buttons cannot be dragged to reorder tabs as in
        /// DotNetBar.
        /// </summary>
        public bool CanReorderTabs { get; set; }
        public Font SelectedTabFont { get; set; }
        public eTabStripStyle Style { get; set; }
        public eTabLayoutType TabLayoutType { get; set; }
        public bool TabsVisible { get { return _header.Visible; } set { _header.Visible = value; } }

        public TabItem SelectedTab
        {
            get { return _selected; }
            set
            {
                if (_selected == value) return;
                TabItem old = _selected;
                _selected = value;
                ShowSelected();
                // Header clicks also report eEventSource.Code here, unlike DotNetBar, which
                // reports the mouse.
                SelectedTabChanged?.Invoke(this, new TabStripTabChangedEventArgs(old, value, eEventSource.Code));
            }
        }

        public int SelectedTabIndex
        {
            get { return _selected == null ? -1 : _tabs.IndexOf(_selected); }
            set { SelectedTab = value >= 0 && value < _tabs.Count ? _tabs[value] : null; }
        }

        public event TabStrip.SelectedTabChangedEventHandler SelectedTabChanged;

        internal void OnTabsChanged()
        {
            _header.Items.Clear();
            foreach (TabItem tab in _tabs)
            {
                TabItem t = tab;
                ToolStripButton b = new ToolStripButton(t.Text) { Visible = t.Visible };
                b.Click += (s, e) => SelectedTab = t;
                _header.Items.Add(b);
            }
            if (_selected == null && _tabs.Count > 0) _selected = _tabs[0];
            if (_selected != null && !_selected.Visible) foreach (TabItem tab in _tabs) if (tab.Visible) { SelectedTab = tab; return; }
            ShowSelected();
        }

        private void ShowSelected()
        {
            foreach (TabItem tab in _tabs)
                if (tab.AttachedControl != null)
                {
                    tab.AttachedControl.Dock = DockStyle.Fill;
                    tab.AttachedControl.Visible = tab == _selected;
                    if (tab == _selected) tab.AttachedControl.BringToFront();
                }
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            OnTabsChanged();
        }
    }

    public class TabControlPanel : PanelEx
    {
        public TabItem TabItem { get; set; }
    }

    // ---- super tab control -------------------------------------------------------------------

    /// <summary>The strip a SuperTabControl draws its tabs on; its ContainerControl is the control.</summary>
    public class SuperTabStripItem : BaseItem
    {
        public Control ContainerControl { get; internal set; }
    }

    /// <summary>The strip of tab buttons of a SuperTabControl.</summary>
    public class SuperTabStrip : ToolStrip, System.ComponentModel.ISupportInitialize
    {
        void System.ComponentModel.ISupportInitialize.BeginInit() { }
        void System.ComponentModel.ISupportInitialize.EndInit() { }

        internal SuperTabStrip() { Dock = DockStyle.Top; GripStyle = ToolStripGripStyle.Hidden; }
        public Font SelectedTabFont { get; set; }
        /// <summary>The tab at the point of the strip (null when none).</summary>
        public BaseItem HitTest(int x, int y) { ToolStripItem item = GetItemAt(x, y); return item == null ? null : item.Tag as BaseItem; }
        public ColorScheme ColorScheme { get; } = new ColorScheme();
    }

    /// <summary>A tab of a SuperTabControl: an item with the panel it shows.</summary>
    public class SuperTabItem : BaseItem
    {
        public Control AttachedControl { get; set; }
        public bool GlobalItem { get; set; }
        public SuperTabStripItem TabStripItem { get; internal set; }

        /// <summary>The font the tab's text is drawn in.</summary>
        public Font GetTabFont()
        {
            SuperTabStrip strip = TabStripItem == null ? null : TabStripItem.ContainerControl as SuperTabStrip;
            return strip == null ? SystemFonts.DefaultFont : strip.SelectedTabFont ?? strip.Font;
        }

        /// <summary>Measures the tab again after its text changed.</summary>
        public void RecalcSize()
        {
            SuperTabStrip strip = TabStripItem == null ? null : TabStripItem.ContainerControl as SuperTabStrip;
            if (strip == null) return;
            Size size = TextRenderer.MeasureText(Text ?? string.Empty, GetTabFont());
            DisplayRectangle = new Rectangle(DisplayRectangle.Location, new Size(size.Width + 16, Math.Max(size.Height + 6, 22)));
        }
    }

    public class SuperTabControlPanel : PanelEx
    {
        public SuperTabItem TabItem { get; set; }
    }

    public class SuperTabControlBoxItem : BaseItem
    {
    }

    /// <summary>The tab strip's box of buttons (menu, close); the designer code lists them in SubItems.</summary>
    public class SuperTabControlBox : BaseItem
    {
        public SuperTabControlBoxItem CloseBox { get; } = new SuperTabControlBoxItem { Name = "CloseBox" };
        public SuperTabControlBoxItem MenuBox { get; } = new SuperTabControlBoxItem { Name = "MenuBox" };
    }

    /// <summary>SuperTabControl: a strip of tab buttons over the attached panel of the selected tab.</summary>
    public class SuperTabControl : Control, System.ComponentModel.ISupportInitialize
    {
        void System.ComponentModel.ISupportInitialize.BeginInit() { }
        void System.ComponentModel.ISupportInitialize.EndInit() { }

        private readonly SuperTabStrip _strip = new SuperTabStrip();
        private readonly SuperTabStripItem _stripItem = new SuperTabStripItem();
        private readonly SubItemsCollection _tabs = new SubItemsCollection();
        private SuperTabItem _selected;

        public SuperTabControl()
        {
            _stripItem.ContainerControl = _strip;
            Controls.Add(_strip);
            _tabs.Changed += (s, e) => Rebuild();
        }

        public SubItemsCollection Tabs { get { return _tabs; } }
        public SuperTabStrip TabStrip { get { return _strip; } }
        /// <summary>
        /// The close and menu boxes are never drawn or clickable in this stub; DotNetBar shows them
        /// on the tab strip.
        /// </summary>
        public SuperTabControlBox ControlBox { get; } = new SuperTabControlBox();
        /// <summary>
        /// ReorderTabsEnabled is stored only; tabs cannot be dragged to a new place.
        /// </summary>
        public bool ReorderTabsEnabled { get; set; }
        public bool TabsVisible { get { return _strip.Visible; } set { _strip.Visible = value; } }
        /// <summary>
        /// The font is only stored and used for measuring: the strip's buttons are never drawn in
        /// it and show no selected state, where DotNetBar draws the selected tab in this font.
        /// </summary>
        public Font SelectedTabFont { get { return _strip.SelectedTabFont; } set { _strip.SelectedTabFont = value; } }

        public SuperTabItem SelectedTab
        {
            get { return _selected; }
            set { _selected = value; ShowSelected(); }
        }

        public int SelectedTabIndex
        {
            get { return _selected == null ? -1 : _tabs.IndexOf(_selected); }
            set { SelectedTab = value >= 0 && value < _tabs.Count ? _tabs[value] as SuperTabItem : null; }
        }

        private void Rebuild()
        {
            _strip.Items.Clear();
            // Tab text is read only here, when the tab collection changes or the control is
            // created, so a later change of a tab's Text is not shown until then, unlike
            // DotNetBar.
            foreach (BaseItem item in _tabs)
            {
                SuperTabItem tab = item as SuperTabItem;
                if (tab == null) continue;
                tab.TabStripItem = _stripItem;
                ToolStripButton b = new ToolStripButton(tab.Text) { Visible = tab.Visible };
                b.Click += (s, e) => SelectedTab = tab;
                b.Tag = tab;
                _strip.Items.Add(b);
            }
            if (_selected == null && _tabs.Count > 0) _selected = _tabs[0] as SuperTabItem;
            ShowSelected();
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            Rebuild();
        }

        private void ShowSelected()
        {
            foreach (BaseItem item in _tabs)
                if (item is SuperTabItem tab && tab.AttachedControl != null)
                {
                    tab.AttachedControl.Dock = DockStyle.Fill;
                    tab.AttachedControl.Visible = tab == _selected;
                    if (tab == _selected) tab.AttachedControl.BringToFront();
                }
        }
    }

    // ---- markup labels -----------------------------------------------------------------------

    public delegate void MarkupLinkClickEventHandler(object sender, MarkupLinkClickEventArgs e);

    public class MarkupLinkClickEventArgs : EventArgs
    {
        public MarkupLinkClickEventArgs(string name, string href) { Name = name; HRef = href; }
        public string Name { get; }
        public string HRef { get; }
    }
}

namespace DevComponents.DotNetBar.Ribbon
{
    /// <summary>RibbonClientPanel: a PanelEx with the mouse styles the program sets.</summary>
    public class RibbonClientPanel : DevComponents.DotNetBar.Controls.GroupPanel
    {
    }
}

namespace DevComponents.DotNetBar.Rendering { internal static class NamespaceHolder { } }
namespace DevComponents.AdvTree { internal static class NamespaceHolder { } }
namespace DevComponents.Tree { internal static class NamespaceHolder { } }
namespace DevComponents { internal static class NamespaceHolder { } }
