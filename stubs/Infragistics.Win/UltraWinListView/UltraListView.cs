// Stand-in for Infragistics.Win.UltraWinListView (Infragistics is not served by any registry): the
// list view is a WinForms ListView whose items mirror the UltraListViewItems (key, value, sub-item
// values, image); activation, double click and label edits raise the UltraListView events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinListView
{
    /// <summary>
    /// Each UltraListViewItem owns a hidden WinForms ListViewItem (Shown) whose Tag points back to
    /// it, so events and selections raised by the base ListView are mapped back to the wrapper item
    /// through that Tag. The items collection keeps its own list and the base list in the same
    /// order, inserting into both at the same index and registering any item image in the shared
    /// image list under a generated key. The selected-items collection keeps no state of its own
    /// and rebuilds its list from the base selection on each read. A selection change sets
    /// ActiveItem, which raises the cancelable ItemActivating before ItemActivated, and the base
    /// label edit events surface as ItemEnteringEditMode and ItemExitedEditMode.
    /// </summary>
    public enum UltraListViewStyle { Details, List, Icons, Tiles, Thumbnails }
    public enum SelectionType { Default, None, Single, Extended }

    public class UltraListViewItemSettings
    {
        public Appearance ActiveAppearance { get; set; }
        public DefaultableBoolean AllowEdit { get; set; }
        public Image DefaultImage { get; set; }
        public bool HideSelection { get; set; }
        public SelectionType SelectionType { get; set; }
    }

    public class UltraListViewViewSettings
    {
        public bool AllowColumnMoving { get; set; }
        public bool AllowColumnSorting { get; set; }
        public bool FullRowSelect { get; set; }
        public Size ImageSize { get; set; }
        public bool MultiColumn { get; set; }
        public int ColumnWidth { get; set; }
    }

    public class UltraListViewColumnBase
    {
        public string Key { get; set; }
        public string Text { get; set; }
        public int Width { get; set; } = 100;
        public Type DataType { get; set; }
        public Appearance HeaderAppearance { get; set; }
        public Appearance ItemAppearance { get; set; }
        public DefaultableBoolean AllowSorting { get; set; }
        public DefaultableBoolean AllowSizing { get; set; }
    }

    public class UltraListViewMainColumn : UltraListViewColumnBase { }

    public class UltraListViewSubItemColumn : UltraListViewColumnBase
    {
        public UltraListViewSubItemColumn() { }
        public UltraListViewSubItemColumn(string key) { Key = key; }
    }

    public class UltraListViewSubItemColumnsCollection : List<UltraListViewSubItemColumn>
    {
        public UltraListViewSubItemColumn Add(string key)
        {
            UltraListViewSubItemColumn c = new UltraListViewSubItemColumn(key);
            Add(c);
            return c;
        }

        public UltraListViewSubItemColumn this[string key] { get { return Find(c => c.Key == key); } }
    }

    public class UltraListViewSubItem
    {
        public object Value { get; set; }
        public Rectangle DisplayRectangle { get; set; }
        public Appearance Appearance { get; set; } = new Appearance();
    }

    public class UltraListViewItem
    {
        internal readonly ListViewItem Shown = new ListViewItem();

        /// <summary>The item's drawn element (its bounds in the list), or null while it is not shown.</summary>
        public UIElement UIElement
        {
            get { return Shown.ListView == null ? null : new UIElement { Rect = Shown.Bounds, Control = Shown.ListView }; }
        }
        private object _value;
        private readonly List<UltraListViewSubItem> _subItems = new List<UltraListViewSubItem>();

        public UltraListViewItem() { Shown.Tag = this; }
        public UltraListViewItem(object value) : this() { Value = value; }

        public UltraListViewItem(object value, object[] subItemValues) : this(value)
        {
            if (subItemValues != null)
                foreach (object v in subItemValues) { _subItems.Add(new UltraListViewSubItem { Value = v }); Shown.SubItems.Add(Convert.ToString(v)); }
        }

        public string Key { get; set; }
        public object Tag { get; set; }
        public Appearance Appearance { get; set; } = new Appearance();
        public UltraListView Control { get; internal set; }
        public int Index { get { return Control == null ? -1 : Control.Items.IndexOf(this); } }
        public string Text { get { return Convert.ToString(_value); } }
        public bool IsSelected { get { return Shown.Selected; } }
        public CheckState CheckState { get { return Shown.Checked ? CheckState.Checked : CheckState.Unchecked; } set { Shown.Checked = value == CheckState.Checked; } }
        public List<UltraListViewSubItem> SubItems { get { return _subItems; } }

        public object Value
        {
            get { return _value; }
            set { _value = value; Shown.Text = Convert.ToString(value); }
        }

        public void BeginEdit()
        {
            // ItemSettings.AllowEdit is never read in this stub, so in-place editing starts only
            // through this method, whereas the real control lets AllowEdit govern editing.
            if (Control != null) { Control.LabelEdit = true; Shown.BeginEdit(); }
        }

        public override string ToString() { return Text; }
    }

    public class UltraListViewItemsCollection : IEnumerable<UltraListViewItem>
    {
        private readonly UltraListView _owner;
        private readonly List<UltraListViewItem> _items = new List<UltraListViewItem>();

        internal UltraListViewItemsCollection(UltraListView owner) { _owner = owner; }

        public int Count { get { return _items.Count; } }
        public UltraListViewItem this[int index] { get { return _items[index]; } }
        public UltraListViewItem this[string key] { get { return _items.Find(i => i.Key == key); } }
        public UltraListViewItem[] All { get { return _items.ToArray(); } }

        public UltraListViewItem Add(string key, object value)
        {
            UltraListViewItem item = new UltraListViewItem(value) { Key = key };
            Add(item);
            return item;
        }

        public UltraListViewItem Add(UltraListViewItem item)
        {
            Insert(_items.Count, item);
            return item;
        }

        public void AddRange(UltraListViewItem[] items) { foreach (UltraListViewItem i in items) Add(i); }

        public void Insert(int index, UltraListViewItem item)
        {
            item.Control = _owner;
            _items.Insert(index, item);
            if (item.Appearance.Image is Image img) item.Shown.ImageKey = _owner.ImageKeyFor(img);
            _owner.BaseItems.Insert(index, item.Shown);
        }

        public bool Exists(string key) { return _items.Exists(i => i.Key == key); }
        public bool Contains(UltraListViewItem item) { return _items.Contains(item); }
        public int IndexOf(UltraListViewItem item) { return _items.IndexOf(item); }
        public UltraListViewItem GetItem(int index) { return _items[index]; }

        public void Remove(UltraListViewItem item)
        {
            if (_items.Remove(item)) { _owner.BaseItems.Remove(item.Shown); item.Control = null; }
        }

        public void RemoveAt(int index) { Remove(_items[index]); }

        public void Clear()
        {
            _items.Clear();
            _owner.BaseItems.Clear();
        }

        public IEnumerator<UltraListViewItem> GetEnumerator() { return _items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return _items.GetEnumerator(); }
    }

    public class UltraListViewSelectedItemsCollection : IEnumerable<UltraListViewItem>
    {
        private readonly UltraListView _owner;

        internal UltraListViewSelectedItemsCollection(UltraListView owner) { _owner = owner; }

        private List<UltraListViewItem> Current
        {
            get { List<UltraListViewItem> l = new List<UltraListViewItem>(); foreach (ListViewItem i in _owner.BaseSelected) l.Add((UltraListViewItem)i.Tag); return l; }
        }

        public int Count { get { return _owner.BaseSelected.Count; } }
        public UltraListViewItem this[int index] { get { return Current[index]; } }
        public UltraListViewItem First { get { return Count == 0 ? null : Current[0]; } }
        public void Add(UltraListViewItem item) { item.Shown.Selected = true; }
        public void Clear() { foreach (UltraListViewItem i in Current) i.Shown.Selected = false; }
        public IEnumerator<UltraListViewItem> GetEnumerator() { return Current.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return Current.GetEnumerator(); }
    }

    public class ItemActivatedEventArgs : EventArgs
    {
        public ItemActivatedEventArgs(UltraListViewItem item) { Item = item; }
        public UltraListViewItem Item { get; }
    }

    public class ItemActivatingEventArgs : CancelEventArgs
    {
        public ItemActivatingEventArgs(UltraListViewItem item) { Item = item; }
        public UltraListViewItem Item { get; }
    }

    public class ItemDoubleClickEventArgs : EventArgs
    {
        public ItemDoubleClickEventArgs(UltraListViewItem item) { Item = item; }
        public UltraListViewItem Item { get; }
    }

    public class ItemEnteringEditModeEventArgs : CancelEventArgs
    {
        public ItemEnteringEditModeEventArgs(UltraListViewItem item) { Item = item; }
        public UltraListViewItem Item { get; }
    }

    public class ItemExitedEditModeEventArgs : EventArgs
    {
        public ItemExitedEditModeEventArgs(UltraListViewItem item, bool cancelled) { Item = item; Cancelled = cancelled; }
        public UltraListViewItem Item { get; }
        public bool Cancelled { get; }
    }

    public delegate void ItemActivatedEventHandler(object sender, ItemActivatedEventArgs e);
    public delegate void ItemActivatingEventHandler(object sender, ItemActivatingEventArgs e);
    public delegate void ItemDoubleClickEventHandler(object sender, ItemDoubleClickEventArgs e);
    public delegate void ItemEnteringEditModeEventHandler(object sender, ItemEnteringEditModeEventArgs e);
    public delegate void ItemExitedEditModeEventHandler(object sender, ItemExitedEditModeEventArgs e);

    public class UltraListView : ListView, System.ComponentModel.ISupportInitialize
    {
        void System.ComponentModel.ISupportInitialize.BeginInit() { }
        void System.ComponentModel.ISupportInitialize.EndInit() { }

        private readonly UltraListViewItemsCollection _items;
        private readonly UltraListViewSelectedItemsCollection _selected;
        private readonly UltraListViewSubItemColumnsCollection _subItemColumns = new UltraListViewSubItemColumnsCollection();
        private readonly UltraListViewMainColumn _mainColumn = new UltraListViewMainColumn();
        private UltraListViewItem _active;

        public UltraListView()
        {
            _items = new UltraListViewItemsCollection(this);
            _selected = new UltraListViewSelectedItemsCollection(this);
            SmallImageList = new ImageList();
            LargeImageList = SmallImageList;
            View = UltraListViewStyle.Details;
        }

        internal ListView.ListViewItemCollection BaseItems { get { return base.Items; } }
        internal ListView.SelectedListViewItemCollection BaseSelected { get { return base.SelectedItems; } }

        public new UltraListViewItemsCollection Items { get { return _items; } }
        public new UltraListViewSelectedItemsCollection SelectedItems { get { return _selected; } }
        public UltraListViewSubItemColumnsCollection SubItemColumns { get { return _subItemColumns; } }
        public UltraListViewMainColumn MainColumn { get { return _mainColumn; } }
        public UltraListViewItemSettings ItemSettings { get; } = new UltraListViewItemSettings();
        public UltraListViewViewSettings ViewSettingsDetails { get; } = new UltraListViewViewSettings();
        public UltraListViewViewSettings ViewSettingsIcons { get; } = new UltraListViewViewSettings();
        public UltraListViewViewSettings ViewSettingsList { get; } = new UltraListViewViewSettings();
        public Infragistics.Win.UltraWinScrollBar.ScrollBarLook ScrollBarLook { get; } = new Infragistics.Win.UltraWinScrollBar.ScrollBarLook();

        public new UltraListViewStyle View
        {
            get { return base.View == System.Windows.Forms.View.Details ? UltraListViewStyle.Details : base.View == System.Windows.Forms.View.List ? UltraListViewStyle.List : UltraListViewStyle.Icons; }
            // Tiles and Thumbnails are both shown as LargeIcon and read back as Icons in this
            // stub, whereas the real control keeps and displays the style that was set.
            set { base.View = value == UltraListViewStyle.Details ? System.Windows.Forms.View.Details : value == UltraListViewStyle.List ? System.Windows.Forms.View.List : System.Windows.Forms.View.LargeIcon; }
        }

        public UltraListViewItem ActiveItem
        {
            get { return _active; }
            set
            {
                if (_active == value) return;
                ItemActivatingEventArgs e = new ItemActivatingEventArgs(value);
                ItemActivating?.Invoke(this, e);
                if (e.Cancel) return;
                _active = value;
                if (value != null) value.Shown.Focused = true;
                ItemActivated?.Invoke(this, new ItemActivatedEventArgs(value));
            }
        }

        public event ItemActivatedEventHandler ItemActivated;
        public event ItemActivatingEventHandler ItemActivating;
        public event ItemDoubleClickEventHandler ItemDoubleClick;
        public event ItemEnteringEditModeEventHandler ItemEnteringEditMode;
        public event ItemExitedEditModeEventHandler ItemExitedEditMode;

        internal string ImageKeyFor(Image image)
        {
            string key = image.GetHashCode().ToString();
            if (!SmallImageList.Images.ContainsKey(key)) SmallImageList.Images.Add(key, image);
            return key;
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // Columns are built once, when the control is created, so sub-item columns added or
            // changed afterwards never appear in this stub, unlike the real control, whose column
            // collections drive the header at any time.
            if (Columns.Count == 0)
            {
                Columns.Add(_mainColumn.Text ?? string.Empty, _mainColumn.Width);
                foreach (UltraListViewSubItemColumn c in _subItemColumns) Columns.Add(c.Text ?? c.Key, c.Width);
                HeaderStyle = ColumnHeaderStyle.Nonclickable;
            }
            HideSelection = ItemSettings.HideSelection;
            MultiSelect = ItemSettings.SelectionType == SelectionType.Extended;
            // Full row selection is always on in this stub and ViewSettingsDetails.FullRowSelect
            // is ignored, while the real control follows that setting.
            FullRowSelect = true;
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (base.SelectedItems.Count > 0) ActiveItem = (UltraListViewItem)base.SelectedItems[0].Tag;
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            if (base.SelectedItems.Count > 0) ItemDoubleClick?.Invoke(this, new ItemDoubleClickEventArgs((UltraListViewItem)base.SelectedItems[0].Tag));
        }

        protected override void OnBeforeLabelEdit(LabelEditEventArgs e)
        {
            base.OnBeforeLabelEdit(e);
            ItemEnteringEditModeEventArgs args = new ItemEnteringEditModeEventArgs((UltraListViewItem)base.Items[e.Item].Tag);
            ItemEnteringEditMode?.Invoke(this, args);
            e.CancelEdit = args.Cancel;
        }

        protected override void OnAfterLabelEdit(LabelEditEventArgs e)
        {
            base.OnAfterLabelEdit(e);
            UltraListViewItem item = (UltraListViewItem)base.Items[e.Item].Tag;
            if (e.Label != null) item.Value = e.Label;
            ItemExitedEditMode?.Invoke(this, new ItemExitedEditModeEventArgs(item, e.Label == null));
        }
    }
}
