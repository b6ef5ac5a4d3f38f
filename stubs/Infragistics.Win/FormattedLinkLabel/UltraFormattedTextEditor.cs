// Stand-in for Infragistics.Win.FormattedLinkLabel (Infragistics is not served by any registry): the
// formatted-text editor is a WinForms RichTextBox; ApplyStyle sets bold/italic/underline, font family,
// size and alignment on the selection, GetCurrentStyle reads them back. Value is the editor's text.
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Infragistics.Win.FormattedLinkLabel
{
    public enum LineAlignment { Default, Left, Center, Right, Justify }

    public class StyleInfo
    {
        public Appearance Appearance { get; } = new Appearance();
        public LineAlignment LineAlignment { get; set; }
        /// <summary>The selection's font size; Size is float.MinValue when the selection mixes sizes.</summary>
        public FontSizeInfo FontSize { get; set; } = new FontSizeInfo(float.MinValue);
    }

    public struct FontSizeInfo
    {
        public FontSizeInfo(float size) { Size = size; }
        public float Size { get; }
    }

    public class EditStateChangedEventArgs : EventArgs { }

    public delegate void EditStateChangedEventHandler(object sender, EditStateChangedEventArgs e);

    /// <summary>Elements of the editor's drawn surface, named by the creation filters the program gives it.</summary>
    public class FormattedLinkEmbeddableUIElement : UIElement { }
    public class ScrollableAreaUIElement : UIElement { internal bool HorizScrollbarVisible { get; set; } }

    public class FormattedTextEditor
    {
        private readonly UltraFormattedTextEditor _owner;

        internal FormattedTextEditor(UltraFormattedTextEditor owner) { _owner = owner; }

        public object Value { get { return _owner.Value; } set { _owner.Value = value; } }
    }

    public class FormattedTextEditInfo
    {
        private readonly UltraFormattedTextEditor _owner;

        internal FormattedTextEditInfo(UltraFormattedTextEditor owner) { _owner = owner; Editor = new FormattedTextEditor(owner); }

        public FormattedTextEditor Editor { get; }

        public void InsertValue(string value) { _owner.SelectedText = value; }

        /// <summary>Applies one CSS-like declaration ("font-weight:bold", "font-size:10pt", "text-align:left") to the selection.</summary>
        public void ApplyStyle(string style, bool paragraph)
        {
            string[] parts = style.Split(new[] { ':' }, 2);
            if (parts.Length != 2) return;
            string name = parts[0].Trim().ToLowerInvariant(), value = parts[1].Trim();
            Font f = _owner.SelectionFont ?? _owner.Font;
            switch (name)
            {
                case "font-weight": _owner.SelectionFont = new Font(f, value == "bold" ? f.Style | FontStyle.Bold : f.Style & ~FontStyle.Bold); break;
                case "font-style": _owner.SelectionFont = new Font(f, value == "italic" ? f.Style | FontStyle.Italic : f.Style & ~FontStyle.Italic); break;
                case "text-decoration": _owner.SelectionFont = new Font(f, value == "underline" ? f.Style | FontStyle.Underline : f.Style & ~FontStyle.Underline); break;
                case "font-family": _owner.SelectionFont = new Font(value, f.Size, f.Style); break;
                case "font-size":
                    float size;
                    if (float.TryParse(value.Replace("pt", string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture, out size) && size > 0) _owner.SelectionFont = new Font(f.FontFamily, size, f.Style);
                    break;
                case "text-align":
                    _owner.SelectionAlignment = value == "center" ? HorizontalAlignment.Center : value == "right" ? HorizontalAlignment.Right : HorizontalAlignment.Left;
                    break;
            }
        }

        public void ClearStyleAttributes(string[] attributes, bool paragraph)
        {
            foreach (string a in attributes)
                if (a == "text-align") _owner.SelectionAlignment = HorizontalAlignment.Left;
        }

        public StyleInfo GetCurrentStyle()
        {
            StyleInfo info = new StyleInfo();
            Font f = _owner.SelectionFont ?? _owner.Font;
            info.Appearance.FontData.Bold = f.Bold ? DefaultableBoolean.True : DefaultableBoolean.False;
            info.Appearance.FontData.Italic = f.Italic ? DefaultableBoolean.True : DefaultableBoolean.False;
            info.Appearance.FontData.Underline = f.Underline ? DefaultableBoolean.True : DefaultableBoolean.False;
            info.Appearance.FontData.Name = f.Name;
            info.Appearance.FontData.SizeInPoints = f.SizeInPoints;
            info.FontSize = new FontSizeInfo(_owner.SelectionFont == null ? float.MinValue : f.SizeInPoints);
            info.LineAlignment = _owner.SelectionAlignment == HorizontalAlignment.Center ? LineAlignment.Center
                : _owner.SelectionAlignment == HorizontalAlignment.Right ? LineAlignment.Right : LineAlignment.Left;
            return info;
        }
    }

    public class UltraFormattedTextEditor : RichTextBox, System.ComponentModel.ISupportInitialize
    {
        void System.ComponentModel.ISupportInitialize.BeginInit() { }
        void System.ComponentModel.ISupportInitialize.EndInit() { }

        public UltraFormattedTextEditor()
        {
            EditInfo = new FormattedTextEditInfo(this);
            SelectionChanged += (s, e) => EditStateChanged?.Invoke(this, new EditStateChangedEventArgs());
        }

        public FormattedTextEditInfo EditInfo { get; }
        public IUIElementCreationFilter CreationFilter { get; set; }
        public EmbeddableElementDisplayStyle DisplayStyle { get; set; }
        public Infragistics.Win.UltraWinScrollBar.ScrollBarDisplayStyle ScrollBarDisplayStyle { get; set; }
        public TextRenderingMode TextRenderingMode { get; set; }
        public object Value { get { return Text; } set { Text = value == null ? string.Empty : value.ToString(); } }

        public event EditStateChangedEventHandler EditStateChanged;
    }
}
