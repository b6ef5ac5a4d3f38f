// Stand-in for how DotNetBar's item hosts (RibbonBar, Bar, ItemPanel) show their items (DevComponents
// DotNetBar is not served by any registry): each host keeps a WinForms ToolStrip whose buttons mirror
// the items (text and tooltip without DotNetBar's markup, image, checked, visible; containers are laid
// out flat, an item's sub-items open as its menu) and raise the item's events.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    internal sealed class ItemStrip : ToolStrip
    {
        private readonly SubItemsCollection _items;

        public ItemStrip(SubItemsCollection items, bool vertical)
        {
            _items = items;
            GripStyle = ToolStripGripStyle.Hidden;
            Dock = DockStyle.Fill;
            LayoutStyle = vertical ? ToolStripLayoutStyle.VerticalStackWithOverflow : ToolStripLayoutStyle.Flow;
            _items.Changed += (s, e) => Rebuild();
        }

        private bool _inLayout, _resized;

        /// <summary>
        /// Lays the items out again when the host resized the strip while they were laid out (a ribbon bar
        /// takes the width its items need), as a layout asked for during one is dropped.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            _inLayout = true;
            try { do { _resized = false; base.OnLayout(e); } while (_resized); }
            finally { _inLayout = false; }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (_inLayout) _resized = true;
        }

        /// <summary>
        /// A press on a split button's arrow opens or closes its menu and is no press of the item (Mono's split
        /// button finds its arrow on the strip's first row only: its arrow's bounds start at 0, the press is the strip's).
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs mea)
        {
            ToolStripSplitButton split = GetItemAt(mea.Location) as ToolStripSplitButton;
            if (split == null || mea.X < split.Bounds.Right - split.DropDownButtonWidth) { base.OnMouseDown(mea); return; }
            if (split.DropDown.Visible) split.HideDropDown(); else split.ShowDropDown();
        }

        public void Rebuild()
        {
            Items.Clear();
            foreach (BaseItem item in _items) Add(Items, item, false);
        }

        private void Add(ToolStripItemCollection into, BaseItem item, bool menu)
        {
            item.SubItems.Changed -= OnChildChanged;
            item.SubItems.Changed += OnChildChanged;
            if (item is ItemContainer)
            {
                foreach (BaseItem child in item.SubItems) Add(into, child, menu);
                return;
            }
            ToolStripItem shown;
            if (item is ComboBoxItem combo) shown = new ToolStripControlHost(combo.ComboBoxEx);
            else if (item is ControlContainerItem host && host.Control != null) shown = new ToolStripControlHost(host.Control);
            else if (item is LabelItem) shown = new ToolStripLabel();
            else if (item.SubItems.Count > 0)
            {
                // An item with sub-items opens them as a menu (a sub-menu within a menu); one with a
                // command of its own is a split button, its arrow opening the menu.
                ToolStripDropDownItem drop = menu ? new ToolStripMenuItem() : item.HasClick ? new ToolStripSplitButton() : (ToolStripDropDownItem)new ToolStripDropDownButton();
                foreach (BaseItem child in item.SubItems) Add(drop.DropDownItems, child, true);
                shown = drop;
            }
            else if (menu) shown = new ToolStripMenuItem();
            else shown = new ToolStripButton();
            Mirror(item, shown);
            item.Changed += (s, e) => Mirror(item, shown);
            if (shown is ToolStripSplitButton split) split.ButtonClick += (s, e) => item.RaiseClick();
            else shown.Click += (s, e) => item.RaiseClick();
            shown.DoubleClick += (s, e) => item.RaiseDoubleClick();
            // A menu item whose press is released before its MouseDown returns (a drag started from it, ended
            // by the drop) gets no click to close its menu, so the menu closes here.
            shown.MouseDown += (s, e) => { item.RaiseMouseDown(e); if (menu && Control.MouseButtons == MouseButtons.None) (shown.Owner as ToolStripDropDown)?.Close(); };
            shown.MouseUp += (s, e) => item.RaiseMouseUp(e);
            shown.MouseHover += (s, e) => item.RaiseMouseHover();
            shown.MouseLeave += (s, e) => item.RaiseMouseLeave();
            into.Add(shown);
        }

        private void OnChildChanged(object sender, EventArgs e) { Rebuild(); }

        private static void Mirror(BaseItem item, ToolStripItem shown)
        {
            shown.Name = item.Name;
            if (!(shown is ToolStripControlHost)) shown.Text = Markup.Plain(item.Text);
            shown.Image = item.Image;
            shown.ToolTipText = Markup.Plain(item.Tooltip);
            shown.Visible = item.Visible;
            shown.Enabled = item.Enabled;
            bool check = item is ButtonItem b ? b.Checked : item is CheckBoxItem c ? c.Checked : item is RibbonTabItem t && t.Checked;
            if (shown is ToolStripButton button) button.Checked = check;
            if (shown is ToolStripMenuItem entry) entry.Checked = check;
        }
    }
}
