// Stand-in for Infragistics.Win.UltraWinEditors' editors (UltraTextEditor, UltraComboEditor,
// UltraNumericEditor, UltraDateTimeEditor, UltraOptionSet; Infragistics is not served by any registry):
// WinForms' TextBox, ComboBox, NumericUpDown, DateTimePicker and a panel of radio buttons, with the
// value lists and appearance members the program uses.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinEditors
{
    public class UltraTextEditor : TextBox, System.ComponentModel.ISupportInitialize
    {
        void System.ComponentModel.ISupportInitialize.BeginInit() { }
        void System.ComponentModel.ISupportInitialize.EndInit() { }

        private Appearance _appearance = new Appearance();

        public Appearance Appearance { get { return _appearance; } set { _appearance = value ?? new Appearance(); _appearance.ApplyTo(this); } }
        public EmbeddableElementDisplayStyle DisplayStyle { get; set; }
        public string NullText { get; set; }
        public TextRenderingMode TextRenderingMode { get; set; }
        public bool AlwaysInEditMode { get; set; }
        public EditorButtonsCollection ButtonsRight { get; } = new EditorButtonsCollection();
        public object Value { get { return Text; } set { Text = value == null ? string.Empty : value.ToString(); } }
    }

    public class EditorButtonsCollection : CollectionBase
    {
        public object this[int index] { get { return List[index]; } }
        public int Add(object button) { return List.Add(button); }
    }

    /// <summary>UltraComboEditor: a WinForms ComboBox over a value list; Value is the selected item's DataValue.</summary>
    public class UltraComboEditor : ComboBox, System.ComponentModel.ISupportInitialize
    {
        void System.ComponentModel.ISupportInitialize.BeginInit() { }
        void System.ComponentModel.ISupportInitialize.EndInit() { }

        private readonly ValueListItemsCollection _items = new ValueListItemsCollection();

        public UltraComboEditor()
        {
            _items.Changed += (s, e) => SyncItems();
            base.SelectedIndexChanged += (s, e) => { SelectionChanged?.Invoke(this, EventArgs.Empty); ValueChanged?.Invoke(this, EventArgs.Empty); };
        }

        public new ValueListItemsCollection Items { get { return _items; } }
        public EmbeddableElementDisplayStyle DisplayStyle { get; set; }
        public new DropDownStyle DropDownStyle
        {
            get { return base.DropDownStyle == ComboBoxStyle.DropDownList ? DropDownStyle.DropDownList : DropDownStyle.DropDown; }
            set { base.DropDownStyle = value == DropDownStyle.DropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown; }
        }
        public int MaxDropDownItems2 { get; set; }
        public bool ReadOnly { get { return !Enabled; } set { Enabled = !value; } }
        public string NullText { get; set; }
        public Appearance Appearance { get; set; } = new Appearance();

        public new ValueListItem SelectedItem
        {
            get { int i = SelectedIndex; return i >= 0 && i < _items.Count ? _items[i] : null; }
            set { SelectedIndex = value == null ? -1 : _items.IndexOf(value); }
        }

        public object Value
        {
            get { ValueListItem item = SelectedItem; return item == null ? null : item.DataValue; }
            set
            {
                for (int i = 0; i < _items.Count; i++)
                    if (Equals(_items[i].DataValue, value)) { SelectedIndex = i; return; }
                SelectedIndex = -1;
            }
        }

        public event EventHandler SelectionChanged;
        public event EventHandler ValueChanged;

        private void SyncItems()
        {
            base.Items.Clear();
            foreach (ValueListItem item in _items) base.Items.Add(item);
        }
    }

    public enum NumericType { Integer, Double, Decimal }

    public class ValidationErrorEventArgs : EventArgs
    {
        public ValidationErrorEventArgs(string errorMessage) { ErrorMessage = errorMessage; }
        public string ErrorMessage { get; set; }
        public bool RetainFocus { get; set; }
    }

    public class UltraNumericEditorBase : NumericUpDown
    {
        public delegate void ValidationErrorEventHandler(object sender, ValidationErrorEventArgs e);
    }

    /// <summary>UltraNumericEditor: a WinForms NumericUpDown whose Value is a double or an int.</summary>
    public class UltraNumericEditor : UltraNumericEditorBase
    {
        private NumericType _numericType = NumericType.Integer;

        public UltraNumericEditor()
        {
            Minimum = decimal.MinValue;
            Maximum = decimal.MaxValue;
        }

        public EmbeddableElementDisplayStyle DisplayStyle { get; set; }
        public Infragistics.Win.UltraWinMaskedEdit.MaskMode MaskDisplayMode { get; set; }
        public string MaskInput { get; set; }
        public string NullText { get; set; }
        public bool Nullable { get; set; }
        public char PromptChar { get; set; }
        public ButtonDisplayStyle SpinButtonDisplayStyle { get; set; }
        public object MinValue { get { return Minimum; } set { Minimum = Convert.ToDecimal(value, CultureInfo.InvariantCulture); } }
        public object MaxValue { get { return Maximum; } set { Maximum = Convert.ToDecimal(value, CultureInfo.InvariantCulture); } }

        public NumericType NumericType
        {
            get { return _numericType; }
            set { _numericType = value; DecimalPlaces = value == NumericType.Integer ? 0 : 2; }
        }

        public new object Value
        {
            get { return _numericType == NumericType.Integer ? (object)(int)base.Value : (double)base.Value; }
            set
            {
                try { base.Value = Convert.ToDecimal(value, CultureInfo.InvariantCulture); }
                catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is ArgumentOutOfRangeException)
                {
                    ValidationError?.Invoke(this, new ValidationErrorEventArgs(ex.Message));
                }
            }
        }

        public event ValidationErrorEventHandler ValidationError;
    }

    public class UltraDateTimeEditor : DateTimePicker, System.ComponentModel.ISupportInitialize
    {
        void System.ComponentModel.ISupportInitialize.BeginInit() { }
        void System.ComponentModel.ISupportInitialize.EndInit() { }

        public UIElementButtonStyle ButtonStyle { get; set; }
        public EmbeddableElementDisplayStyle DisplayStyle { get; set; }
        public IFormatProvider FormatProvider { get; set; }
        /// <summary>The input mask; its {date} token stands for the short date pattern of the editor's culture.</summary>
        public string MaskInput { get { return CustomFormat; } set { Format = DateTimePickerFormat.Custom; CustomFormat = value.Replace("{date}", ((FormatProvider as CultureInfo) ?? CultureInfo.CurrentCulture).DateTimeFormat.ShortDatePattern); } }
        public ButtonAlignment SpinButtonAlignment { get; set; }
        public new object Value { get { return base.Value; } set { if (value is DateTime d) base.Value = d; } }
        public DateTime DateTime { get { return base.Value; } set { base.Value = value; } }

        /// <summary>Back to today's date, as a fresh editor shows.</summary>
        public void ResetValue() { base.Value = DateTime.Today; }
    }

    /// <summary>UltraOptionSet: a panel of radio buttons, one per value-list item (or data source row).</summary>
    public class UltraOptionSet : FlowLayoutPanel, System.ComponentModel.ISupportInitialize
    {
        void System.ComponentModel.ISupportInitialize.BeginInit() { }
        void System.ComponentModel.ISupportInitialize.EndInit() { }

        private readonly ValueListItemsCollection _items = new ValueListItemsCollection();
        private object _dataSource;
        private int _checkedIndex = -1;

        public UltraOptionSet()
        {
            FlowDirection = FlowDirection.TopDown;
            _items.Changed += (s, e) => Rebuild();
        }

        public ValueListItemsCollection Items { get { return _items; } }
        public Appearance Appearance { get; set; } = new Appearance();
        public new UIElementBorderStyle BorderStyle { get; set; }
        public GlyphStyle GlyphStyle { get; set; }
        public Point ItemOrigin { get; set; }
        public int ItemSpacingHorizontal { get; set; }
        public int ItemSpacingVertical { get; set; }
        public string DisplayMember { get; set; }
        public string ValueMember { get; set; }

        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                _dataSource = value;
                _items.Clear();
                if (value is IEnumerable list)
                    foreach (object row in list)
                        _items.Add(Member(row, ValueMember) ?? row, Convert.ToString(Member(row, DisplayMember) ?? row));
            }
        }

        public int CheckedIndex
        {
            get { return _checkedIndex; }
            set
            {
                if (_checkedIndex == value) return;
                _checkedIndex = value;
                for (int i = 0; i < Controls.Count; i++) ((RadioButton)Controls[i]).Checked = i == value;
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public ValueListItem CheckedItem
        {
            get { return _checkedIndex >= 0 && _checkedIndex < _items.Count ? _items[_checkedIndex] : null; }
            set { CheckedIndex = value == null ? -1 : _items.IndexOf(value); }
        }

        public object Value
        {
            get { return CheckedItem == null ? null : CheckedItem.DataValue; }
            set { for (int i = 0; i < _items.Count; i++) if (Equals(_items[i].DataValue, value)) { CheckedIndex = i; return; } }
        }

        public event EventHandler ValueChanged;

        private static object Member(object row, string member)
        {
            if (string.IsNullOrEmpty(member) || row == null) return null;
            PropertyDescriptor p = TypeDescriptor.GetProperties(row)[member];
            return p == null ? null : p.GetValue(row);
        }

        private void Rebuild()
        {
            Controls.Clear();
            for (int i = 0; i < _items.Count; i++)
            {
                int index = i;
                RadioButton b = new RadioButton { Text = _items[i].Text, AutoSize = true, Checked = i == _checkedIndex };
                b.CheckedChanged += (s, e) => { if (b.Checked) CheckedIndex = index; };
                Controls.Add(b);
            }
        }
    }
}
