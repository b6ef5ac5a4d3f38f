// Stand-in for how DotNetBar's item hosts (RibbonBar, Bar, ItemPanel) show their items (DevComponents
// DotNetBar is not served by any registry): each host keeps a WinForms ToolStrip whose buttons mirror
// the items (text, image, checked, visible; containers are laid out flat) and raise the item's events.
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

        public void Rebuild()
        {
            Items.Clear();
            foreach (BaseItem item in _items) Add(item);
        }

        private void Add(BaseItem item)
        {
            if (item is ItemContainer)
            {
                item.SubItems.Changed -= OnChildChanged;
                item.SubItems.Changed += OnChildChanged;
                foreach (BaseItem child in item.SubItems) Add(child);
                return;
            }
            ToolStripItem shown;
            if (item is ComboBoxItem combo) shown = new ToolStripControlHost(combo.ComboBoxEx);
            else if (item is ControlContainerItem host && host.Control != null) shown = new ToolStripControlHost(host.Control);
            else if (item is LabelItem) shown = new ToolStripLabel();
            else shown = new ToolStripButton();
            Mirror(item, shown);
            item.Changed += (s, e) => Mirror(item, shown);
            shown.Click += (s, e) => item.RaiseClick();
            shown.DoubleClick += (s, e) => item.RaiseDoubleClick();
            shown.MouseDown += (s, e) => item.RaiseMouseDown(e);
            shown.MouseUp += (s, e) => item.RaiseMouseUp(e);
            shown.MouseHover += (s, e) => item.RaiseMouseHover();
            shown.MouseLeave += (s, e) => item.RaiseMouseLeave();
            Items.Add(shown);
        }

        private void OnChildChanged(object sender, EventArgs e) { Rebuild(); }

        private static void Mirror(BaseItem item, ToolStripItem shown)
        {
            shown.Name = item.Name;
            if (!(shown is ToolStripControlHost)) shown.Text = item.Text;
            shown.Image = item.Image;
            shown.ToolTipText = item.Tooltip;
            shown.Visible = item.Visible;
            shown.Enabled = item.Enabled;
            if (shown is ToolStripButton button && item is ButtonItem b) button.Checked = b.Checked;
        }
    }
}
