// Stand-in for DotNetBar's items (BaseItem, LabelItem, ButtonItem, ItemContainer, ComboBoxItem,
// ColorPickerDropDown) and their collection (DevComponents DotNetBar is not served by any registry):
// components holding what the program sets; a host control (RibbonBar, Bar, ItemPanel) shows them
// as WinForms tool-strip items and raises the item's Click when one is pressed. The collection finds
// items by Name as DotNetBar's does.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class BaseItem : Component
    {
        private readonly SubItemsCollection _subItems;
        private bool _visible = true;
        private string _text;

        public BaseItem() { _subItems = new SubItemsCollection(this); }

        public string Name { get; set; }
        public ShortcutsCollection Shortcuts { get; } = new ShortcutsCollection();
        public virtual string Text { get { return _text; } set { _text = value; OnChanged(); } }
        public object Tag { get; set; }
        public bool Visible { get { return _visible; } set { _visible = value; OnChanged(); } }
        public bool Enabled { get { return _enabled; } set { _enabled = value; OnChanged(); } }
        public bool BeginGroup { get; set; }
        public bool CanCustomize { get; set; }
        public string Category { get; set; }
        public string Tooltip { get { return _tooltip; } set { _tooltip = value; OnChanged(); } }
        public string KeyTips { get; set; }
        public bool ShowSubItems { get; set; } = true;
        public eHotTrackingStyle HotTrackingStyle { get; set; }
        public SuperTooltipInfo SuperTooltip { get; set; }
        public BaseItem Parent { get; internal set; }
        public Rectangle DisplayRectangle { get; set; }
        public SubItemsCollection SubItems { get { return _subItems; } }
        private Image _image;
        private bool _enabled = true;
        private string _tooltip;

        public virtual Image Image { get { return _image; } set { _image = value; OnChanged(); } }

        public event EventHandler Click;
        public event EventHandler DoubleClick;
        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseUp;
        public event EventHandler MouseHover;
        public event EventHandler MouseLeave;

        /// <summary>Raised when a shown property changes, so the host refreshes its view.</summary>
        internal event EventHandler Changed;

        protected void OnChanged() { Changed?.Invoke(this, EventArgs.Empty); }

        /// <summary>Whether the item has a command of its own (a Click handler).</summary>
        internal bool HasClick { get { return Click != null; } }

        /// <summary>Runs the item's click as a press on it would.</summary>
        public virtual void RaiseClick() { OnClick(EventArgs.Empty); }

        protected virtual void OnClick(EventArgs e) { Click?.Invoke(this, e); }
        internal void RaiseDoubleClick() { DoubleClick?.Invoke(this, EventArgs.Empty); }
        internal void RaiseMouseDown(MouseEventArgs e) { MouseDown?.Invoke(this, e); }
        internal void RaiseMouseUp(MouseEventArgs e) { MouseUp?.Invoke(this, e); }

        /// <summary>Whether the item's sub-items popup is open.</summary>
        public bool Expanded { get; set; }

        /// <summary>Size the item takes in its host.</summary>
        public Size Size { get; set; }
        internal void RaiseMouseHover() { MouseHover?.Invoke(this, EventArgs.Empty); }
        internal void RaiseMouseLeave() { MouseLeave?.Invoke(this, EventArgs.Empty); }

        public virtual void Refresh() { OnChanged(); }
    }

    public class LabelItem : BaseItem
    {
        public Color BackColor { get; set; }
        public eBorderSide BorderSide { get; set; }
        public eBorderType BorderType { get; set; }
        public int ImageIndex { get; set; }
        public int PaddingLeft { get; set; }
    }

    public class ButtonItem : BaseItem
    {
        private bool _checked;

        public ButtonItem() { }
        public ButtonItem(string name) { Name = name; }
        public ButtonItem(string name, string text) { Name = name; Text = text; }

        public bool AutoCheckOnClick { get; set; }
        /// <summary>The control shown in the button's popup (null while none is open).</summary>
        public Control PopupControl { get; set; }
        public void ClosePopup() { PopupControl?.Hide(); PopupControl = null; }
        public bool AutoExpandOnClick { get; set; }
        public eButtonStyle ButtonStyle { get; set; }
        public ePopupAnimation PopupAnimation { get; set; }
        public eImagePosition ImagePosition { get; set; }
        public bool SuspendLayout { get; set; }
        public ShapeDescriptor Shape { get; set; }
        public Image ImageSmall { get; set; }
        public Size FixedSize { get; set; }
        public Point PopupLocation { get; set; }
        public int SubItemsExpandWidth { get; set; }
        public int ImageIndex { get; set; }

        public bool Checked
        {
            get { return _checked; }
            set { if (_checked == value) return; _checked = value; OnChanged(); CheckedChanged?.Invoke(this, EventArgs.Empty); }
        }

        public event EventHandler CheckedChanged;

        protected override void OnClick(EventArgs e)
        {
            if (AutoCheckOnClick) Checked = !Checked;
            base.OnClick(e);
        }
    }

    public enum eButtonStyle { Default, ImageAndText, TextOnlyAlways }

    public class ShortcutsCollection : CollectionBase
    {
        public eShortcut this[int index] { get { return (eShortcut)List[index]; } }
        public int Add(eShortcut shortcut) { return List.Add(shortcut); }
        public bool Contains(eShortcut shortcut) { return List.Contains(shortcut); }
    }

    public class ItemContainer : BaseItem
    {
        private readonly ElementStyle _backgroundStyle = new ElementStyle();

        public ElementStyle BackgroundStyle { get { return _backgroundStyle; } }
        public ElementStyle TitleStyle { get; } = new ElementStyle();
        public eHorizontalItemsAlignment HorizontalItemAlignment { get; set; }
        public eVerticalItemsAlignment VerticalItemAlignment { get; set; }
        public int ItemSpacing { get; set; }
        public eOrientation LayoutOrientation { get; set; }
        public Size MinimumSize { get; set; }
        public bool ResizeItemsToFit { get; set; }
    }

    /// <summary>The item a CheckBoxX shows; carries its checked state for the change event. A click toggles it.</summary>
    public class CheckBoxItem : BaseItem
    {
        private bool _checked;

        public bool Checked { get { return _checked; } set { _checked = value; OnChanged(); } }

        protected override void OnClick(EventArgs e) { Checked = !Checked; base.OnClick(e); }
    }

    /// <summary>An item hosting a WinForms control (its Control is shown in the host's strip).</summary>
    public class ControlContainerItem : BaseItem
    {
        public bool AllowItemResize { get; set; }
        public eMenuVisibility MenuVisibility { get; set; }
        public System.Windows.Forms.Control Control { get; set; }
    }

    public enum eMenuVisibility { VisibleAlways, VisibleIfRecentlyUsed }

    public class ComboBoxItem : BaseItem
    {
        private readonly ComboBox _comboBox = new DevComponents.DotNetBar.Controls.ComboBoxEx();
        private bool _fontCombo;

        public ComboBoxItem()
        {
            _comboBox.SelectedIndexChanged += (s, e) => SelectedIndexChanged?.Invoke(this, e);
            _comboBox.TextChanged += (s, e) => TextChanged?.Invoke(this, e);
            _comboBox.LostFocus += (s, e) => LostFocus?.Invoke(this, e);
        }
        public event EventHandler TextChanged;
        public event EventHandler LostFocus;

        public ComboBox ComboBoxEx { get { return _comboBox; } }
        public int ComboWidth { get; set; }
        public int DropDownHeight { get; set; }
        public int DropDownWidth { get { return _comboBox.DropDownWidth; } set { _comboBox.DropDownWidth = value; } }
        /// <summary>A font box: its list is an entry per installed font family.</summary>
        public bool FontCombo
        {
            get { return _fontCombo; }
            set { _fontCombo = value; if (value) ((DevComponents.DotNetBar.Controls.ComboBoxEx)_comboBox).LoadFonts(); }
        }

        /// <summary>The box's text: the entry chosen or typed in it.</summary>
        public override string Text { get { return _comboBox.Text; } set { _comboBox.Text = value; } }
        public int ItemHeight { get; set; }
        public bool PreventEnterBeep { get; set; }
        public ComboBox.ObjectCollection Items { get { return _comboBox.Items; } }
        public int SelectedIndex { get { return _comboBox.SelectedIndex; } set { _comboBox.SelectedIndex = value; } }
        public object SelectedItem { get { return _comboBox.SelectedItem; } set { _comboBox.SelectedItem = value; } }

        public event EventHandler SelectedIndexChanged;
    }

    public class ColorPickerDropDown : ButtonItem
    {
        private Color _selectedColor;

        public Rectangle SelectedColorImageRectangle { get; set; }

        public Color SelectedColor
        {
            get { return _selectedColor; }
            set { _selectedColor = value; SelectedColorChanged?.Invoke(this, EventArgs.Empty); }
        }

        public event EventHandler SelectedColorChanged;

        /// <summary>A press opens the colour dialog; the chosen colour becomes SelectedColor.</summary>
        protected override void OnClick(EventArgs e)
        {
            // Unlike DotNetBar, whose ColorPickerDropDown drops down a colour palette, this stub
            // runs any Click handlers first and only then opens the modal dialog. Those handlers
            // therefore still see the colour from before the new choice.
            base.OnClick(e);
            using (ColorDialog dialog = new ColorDialog { Color = _selectedColor })
                if (dialog.ShowDialog() == DialogResult.OK) SelectedColor = dialog.Color;
        }
    }

    public class SubItemsCollection : CollectionBase
    {
        private readonly BaseItem _owner;

        public SubItemsCollection() { }
        internal SubItemsCollection(BaseItem owner) { _owner = owner; }
        public void CopyTo(BaseItem[] array, int index) { List.CopyTo(array, index); }

        internal event EventHandler Changed;

        public BaseItem this[int index] { get { return (BaseItem)List[index]; } }
        public BaseItem this[string name] { get { int i = IndexOf(name); return i >= 0 ? (BaseItem)List[i] : null; } }

        public int Add(BaseItem item) { return List.Add(item); }

        public void AddRange(BaseItem[] items)
        {
            foreach (BaseItem item in items) List.Add(item);
        }

        public void Insert(int index, BaseItem item) { List.Insert(index, item); }
        public bool Contains(string name) { return IndexOf(name) >= 0; }
        public bool Contains(BaseItem item) { return List.Contains(item); }
        public int IndexOf(BaseItem item) { return List.IndexOf(item); }
        public void Remove(BaseItem item) { List.Remove(item); }

        public void Remove(string name)
        {
            int i = IndexOf(name);
            if (i >= 0) List.RemoveAt(i);
        }

        public int IndexOf(string name)
        {
            for (int i = 0; i < List.Count; i++)
                if (((BaseItem)List[i]).Name == name) return i;
            return -1;
        }

        protected override void OnInsertComplete(int index, object value)
        {
            ((BaseItem)value).Parent = _owner;
            Changed?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnRemoveComplete(int index, object value) { Changed?.Invoke(this, EventArgs.Empty); }
        protected override void OnClearComplete() { Changed?.Invoke(this, EventArgs.Empty); }
    }
}
