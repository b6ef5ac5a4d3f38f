// Stand-in for DotNetBar's Controls editors (TextBoxX, CheckBoxX, ComboBoxEx, MaskedTextBoxAdv;
// DevComponents DotNetBar is not served by any registry): WinForms' own TextBox, CheckBox/RadioButton
// look, ComboBox and MaskedTextBox with the extra members the program sets.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar.Controls
{
    /// <summary>
    /// Subclasses of the WinForms TextBox, CheckBox, ComboBox and MaskedTextBox that carry
    /// DotNetBar's extra style members. The watermark, border and custom-button settings are only
    /// stored and never drawn, unlike DotNetBar, whose text box paints its watermark while empty.
    /// ButtonCustomClick is raised only by PerformButtonCustomClick.
    /// </summary>
    public class TextBoxX : TextBox, System.ComponentModel.ISupportInitialize
    {
        void System.ComponentModel.ISupportInitialize.BeginInit() { }
        void System.ComponentModel.ISupportInitialize.EndInit() { }

        private readonly ElementStyle _border = new ElementStyle();
        private readonly InputButtonSettings _buttonCustom = new InputButtonSettings();
        private readonly InputButtonSettings _buttonCustom2 = new InputButtonSettings();

        public ElementStyle Border { get { return _border; } }
        public InputButtonSettings ButtonCustom { get { return _buttonCustom; } }
        public InputButtonSettings ButtonCustom2 { get { return _buttonCustom2; } }
        public eWatermarkBehavior WatermarkBehavior { get; set; }
        public string WatermarkText { get; set; }
        public Color WatermarkColor { get; set; }

        public event EventHandler ButtonCustomClick;

        public void PerformButtonCustomClick() { ButtonCustomClick?.Invoke(this, EventArgs.Empty); }
    }

    /// <summary>A text box's optional in-line button; kept, not drawn.</summary>
    public class InputButtonSettings
    {
        public bool Visible { get; set; }
        public string Text { get; set; }
        public Image Image { get; set; }
        public string Tooltip { get; set; }
        public int DisplayPosition { get; set; }
    }

    public delegate void CheckBoxXChangeEventHandler(object sender, CheckBoxXChangeEventArgs e);

    public class CheckBoxXChangeEventArgs : EventArgs
    {
        public CheckBoxXChangeEventArgs(CheckBoxItem itemChanging, CheckBoxItem itemChanged) { ItemChanging = itemChanging; ItemChanged = itemChanged; }
        public CheckBoxItem ItemChanging { get; }
        public CheckBoxItem ItemChanged { get; }
    }

    /// <summary>
    /// CheckBoxX: a WinForms CheckBox; with CheckBoxStyle RadioButton it unchecks the other radio-style
    /// CheckBoxX of the same parent when checked, as DotNetBar's does.
    /// </summary>
    public class CheckBoxX : CheckBox, System.ComponentModel.ISupportInitialize
    {
        void System.ComponentModel.ISupportInitialize.BeginInit() { }
        void System.ComponentModel.ISupportInitialize.EndInit() { }

        private readonly ElementStyle _backgroundStyle = new ElementStyle();

        public CheckBoxX()
        {
            CheckedChanged += (s, e) =>
            {
                if (Checked && CheckBoxStyle == eCheckBoxStyle.RadioButton && Parent != null)
                    foreach (Control c in Parent.Controls)
                        if (c != this && c is CheckBoxX other && other.CheckBoxStyle == eCheckBoxStyle.RadioButton) other.Checked = false;
                CheckBoxItem item = new CheckBoxItem { Name = Name, Text = Text, Checked = Checked, Tag = Tag };
                CheckedChangedEx?.Invoke(this, new CheckBoxXChangeEventArgs(item, item));
            };
        }

        public ElementStyle BackgroundStyle { get { return _backgroundStyle; } }
        public eCheckBoxPosition CheckBoxPosition { get; set; }

        private eCheckBoxStyle _style;
        public eCheckBoxStyle CheckBoxStyle
        {
            get { return _style; }
            // A radio style keeps the square check-box look, where DotNetBar draws a round radio
            // button; only the unchecking of radio-style siblings is imitated.
            set { _style = value; Appearance = Appearance.Normal; }
        }

        public object CheckValue { get; set; }
        public bool FocusCuesEnabled { get; set; } = true;
        public object CommandParameter { get; set; }
        public eDotNetBarStyle Style { get; set; }
        public Color TextColor { get { return ForeColor; } set { ForeColor = value; } }

        public event CheckBoxXChangeEventHandler CheckedChangedEx;
    }

    public class ComboBoxEx : ComboBox, System.ComponentModel.ISupportInitialize
    {
        void System.ComponentModel.ISupportInitialize.BeginInit() { }
        void System.ComponentModel.ISupportInitialize.EndInit() { }

        /// <summary>Fills the list with an entry per installed font family (its Text and FontName the family's name).</summary>
        public void LoadFonts()
        {
            Items.Clear();
            foreach (FontFamily family in FontFamily.Families) Items.Add(new DevComponents.Editors.ComboItem(family.Name) { FontName = family.Name });
        }

        /// <summary>Draws an entry as its text: the program sets an owner-drawn mode and leaves the drawing to the box.</summary>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0) TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), e.Font, e.Bounds, e.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }

        public eDotNetBarStyle Style { get; set; }
        public string WatermarkText { get; set; }
    }

    public class MaskedTextBoxAdv : MaskedTextBox, System.ComponentModel.ISupportInitialize
    {
        void System.ComponentModel.ISupportInitialize.BeginInit() { }
        void System.ComponentModel.ISupportInitialize.EndInit() { }

        private readonly ElementStyle _backgroundStyle = new ElementStyle();

        public ElementStyle BackgroundStyle { get { return _backgroundStyle; } }
        public eDotNetBarStyle Style { get; set; }
    }
}
