// Stand-in for Infragistics.Win.UltraWinToolbars (Infragistics is not served by any registry): the
// manager keeps its tools by key; a popup-menu tool is shown as a WinForms ContextMenuStrip whose
// entries (caption, image, checked, visible, group separators) come from the shared tools, and a
// click raises the manager's ToolClick with the tool.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
    /// <summary>
    /// Tools enter the manager's collection, which stamps them with the manager. A popup's AddTool
    /// looks its key up through that manager, so the popup must be added first. A popup holds
    /// clones that share the root tool's SharedProps; a state button's clone copies Checked once
    /// and then keeps its own. Each show builds a new ContextMenuStrip: hidden tools are skipped,
    /// and IsFirstInGroup adds a separator only after an earlier item. A click flips a state button
    /// before ToolClick is raised. Style, ShowFullMenusDelay, ImageListSmall, DockWithinContainer,
    /// AllowTearaway and Shortcut are only stored.
    /// </summary>
    public enum ToolbarStyle { Default, Office2000, OfficeXP, Office2003, VisualStudio2005, WindowsXP, Office2007, ExplorerBarToolbar }
    public enum ToolDisplayStyle { Default, ImageOnlyOnToolbars, ImageAndText, TextOnlyAlways, DefaultForToolType }
    public enum StateButtonMenuDisplayStyle { DisplayCheckmark, DisplayToolImage }

    public class AppearancesSmall
    {
        public Appearance Appearance { get; set; } = new Appearance();
    }

    public class SharedProps
    {
        public string Caption { get; set; }
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;
        public Shortcut Shortcut { get; set; }
        public string ToolTipText { get; set; }
        public ToolDisplayStyle DisplayStyle { get; set; }
        public AppearancesSmall AppearancesSmall { get; } = new AppearancesSmall();
    }

    public class InstanceProps
    {
        public bool IsFirstInGroup { get; set; }
    }

    public abstract class ToolBase
    {
        protected ToolBase(string key) { Key = key; }

        public string Key { get; }
        public object Tag { get; set; }
        public SharedProps SharedProps { get; internal set; } = new SharedProps();
        public InstanceProps InstanceProps { get; } = new InstanceProps();
        public UltraToolbarsManager ToolbarsManager { get; internal set; }

        internal abstract ToolBase CloneInstance();
    }

    public class ButtonTool : ToolBase
    {
        public ButtonTool(string key) : base(key) { }
        internal override ToolBase CloneInstance() { return new ButtonTool(Key) { SharedProps = SharedProps, Tag = Tag, ToolbarsManager = ToolbarsManager }; }
    }

    public class StateButtonTool : ToolBase
    {
        private readonly bool[] _checked = new bool[1];

        public StateButtonTool(string key) : base(key) { }

        public bool Checked { get { return _checked[0]; } set { _checked[0] = value; } }
        public StateButtonMenuDisplayStyle MenuDisplayStyle { get; set; }

        internal override ToolBase CloneInstance()
        {
            StateButtonTool t = new StateButtonTool(Key) { SharedProps = SharedProps, Tag = Tag, ToolbarsManager = ToolbarsManager, MenuDisplayStyle = MenuDisplayStyle };
            t.Checked = Checked;
            return t;
        }
    }

    public class PopupMenuSettings
    {
        public DefaultableBoolean ShowToolTips { get; set; }
    }

    public class PopupMenuTool : ToolBase
    {
        public PopupMenuTool(string key) : base(key) { Tools = new ToolsCollection(this); }

        public bool AllowTearaway { get; set; }
        public PopupMenuSettings Settings { get; } = new PopupMenuSettings();
        public ToolsCollection Tools { get; }

        internal override ToolBase CloneInstance() { return this; }

        public void Dispose() { Tools.Clear(); }
    }

    /// <summary>A manager's or a popup's tools, found by key.</summary>
    public class ToolsCollection : IEnumerable
    {
        private readonly List<ToolBase> _tools = new List<ToolBase>();
        private readonly UltraToolbarsManager _manager;
        private readonly PopupMenuTool _popup;

        internal ToolsCollection(UltraToolbarsManager manager) { _manager = manager; }
        internal ToolsCollection(PopupMenuTool popup) { _popup = popup; }

        public int Count { get { return _tools.Count; } }
        public ToolBase this[int index] { get { return _tools[index]; } }
        public ToolBase this[string key] { get { return _tools.Find(t => t.Key == key); } }
        public bool Exists(string key) { return _tools.Exists(t => t.Key == key); }

        public ToolBase Add(ToolBase tool)
        {
            ToolBase shown = _popup != null ? tool.CloneInstance() : tool;
            if (_manager != null) tool.ToolbarsManager = _manager;
            _tools.Add(shown);
            return shown;
        }

        public void AddRange(ToolBase[] tools) { foreach (ToolBase t in tools) Add(t); }

        /// <summary>Adds to a popup the tool of this key already held by the popup's manager.</summary>
        public ToolBase AddTool(string key)
        {
            UltraToolbarsManager manager = _popup == null ? _manager : _popup.ToolbarsManager;
            ToolBase root = manager == null ? null : manager.Tools[key];
            if (root == null) throw new ArgumentException("Key not found: " + key);
            return Add(root);
        }

        public void Remove(ToolBase tool) { _tools.Remove(tool); }
        public void Clear() { _tools.Clear(); }
        public IEnumerator GetEnumerator() { return _tools.GetEnumerator(); }
    }

    public class ToolClickEventArgs : EventArgs
    {
        public ToolClickEventArgs(ToolBase tool, ListToolItem listToolItem) { Tool = tool; ListToolItem = listToolItem; }
        public ToolBase Tool { get; }
        public ListToolItem ListToolItem { get; }
    }

    public class ListToolItem { }

    public delegate void ToolClickEventHandler(object sender, ToolClickEventArgs e);

    public class UltraToolbarsManager : Component
    {
        private readonly Dictionary<Control, string> _contextMenus = new Dictionary<Control, string>();

        public UltraToolbarsManager() { Tools = new ToolsCollection(this); }
        public UltraToolbarsManager(IContainer container) : this() { container?.Add(this); }

        public ToolsCollection Tools { get; }
        public ToolbarStyle Style { get; set; }
        public bool ShowToolTips { get; set; }
        public int ShowFullMenusDelay { get; set; }
        public object ImageListSmall { get; set; }
        public Control DockWithinContainer { get; set; }

        public event ToolClickEventHandler ToolClick;

        /// <summary>Builds the popup of this key as a context menu and shows it at the mouse.</summary>
        public void ShowPopup(string key, Control owner)
        {
            ContextMenuStrip menu = BuildMenu(key);
            if (menu == null) return;
            if (owner != null) menu.Show(owner, owner.PointToClient(Cursor.Position)); else menu.Show(Cursor.Position);
        }

        public void ShowPopup(string key) { ShowPopup(key, null); }

        public void SetContextMenuUltra(Component component, string key)
        {
            Control control = component as Control;
            if (control == null) return;
            if (string.IsNullOrEmpty(key))
            {
                _contextMenus.Remove(control);
                control.MouseUp -= OnContextMouseUp;
                return;
            }
            _contextMenus[control] = key;
            control.MouseUp -= OnContextMouseUp;
            control.MouseUp += OnContextMouseUp;
        }

        private void OnContextMouseUp(object sender, MouseEventArgs e)
        {
            string key;
            if (e.Button == MouseButtons.Right && _contextMenus.TryGetValue((Control)sender, out key)) ShowPopup(key, (Control)sender);
        }

        internal ContextMenuStrip BuildMenu(string key)
        {
            PopupMenuTool popup = Tools[key] as PopupMenuTool;
            if (popup == null) return null;
            ContextMenuStrip menu = new ContextMenuStrip { ShowItemToolTips = ShowToolTips };
            foreach (ToolBase tool in popup.Tools)
            {
                if (!tool.SharedProps.Visible) continue;
                if (tool.InstanceProps.IsFirstInGroup && menu.Items.Count > 0) menu.Items.Add(new ToolStripSeparator());
                // A popup tool among the entries becomes a plain item here, not a submenu as in
                // Infragistics.
                ToolStripMenuItem item = new ToolStripMenuItem(tool.SharedProps.Caption, tool.SharedProps.AppearancesSmall.Appearance.Image as Image)
                {
                    Enabled = tool.SharedProps.Enabled,
                    ToolTipText = tool.SharedProps.ToolTipText,
                    Checked = tool is StateButtonTool s && s.Checked
                };
                ToolBase clicked = tool;
                item.Click += (sender, e) =>
                {
                    if (clicked is StateButtonTool state) state.Checked = !state.Checked;
                    ToolClick?.Invoke(this, new ToolClickEventArgs(clicked, null));
                };
                menu.Items.Add(item);
            }
            return menu;
        }
    }
}
