// Stand-in for Infragistics.Win's appearance object, value lists, element types and the enumerations
// the program names (Infragistics is not served by any registry). An Appearance holds the colours,
// image and alignment the program sets; the WinForms-based stand-in controls apply back colour, fore
// colour and image where they have them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win
{
    public class Appearance
    {
        public Appearance() { }
        public Appearance(string key) { Key = key; }

        public string Key { get; set; }
        public Color BackColor { get; set; }
        public Color BackColor2 { get; set; }
        public Color BackColorDisabled { get; set; }
        public GradientAlignment BackGradientAlignment { get; set; }
        public GradientStyle BackGradientStyle { get; set; }
        public BackHatchStyle BackHatchStyle { get; set; }
        public Alpha BackColorAlpha { get; set; }
        public Alpha BorderAlpha { get; set; }
        public Color BorderColor { get; set; }
        public Color BorderColor2 { get; set; }
        public Color BorderColor3DBase { get; set; }
        public Color ForeColor { get; set; }
        public Color ForeColorDisabled { get; set; }
        public object Image { get; set; }
        public Alpha ImageAlpha { get; set; }
        public object ImageBackground { get; set; }
        public HAlign ImageHAlign { get; set; }
        public VAlign ImageVAlign { get; set; }
        public HAlign TextHAlign { get; set; }
        public VAlign TextVAlign { get; set; }
        public string TextHAlignAsString { get { return TextHAlign.ToString(); } set { TextHAlign = (HAlign)Enum.Parse(typeof(HAlign), value); } }
        public string TextVAlignAsString { get { return TextVAlign.ToString(); } set { TextVAlign = (VAlign)Enum.Parse(typeof(VAlign), value); } }
        public TextTrimming TextTrimming { get; set; }
        public FontData FontData { get; } = new FontData();
        public DefaultableBoolean ThemedElementAlpha { get; set; }
        public Cursor Cursor { get; set; }
        public ImageBackgroundStyle ImageBackgroundStyle { get; set; }
        public ImageBackgroundStretchMargins ImageBackgroundStretchMargins { get; set; }

        /// <summary>Clears every value set, back to the defaults.</summary>
        public void Reset()
        {
            // Unlike Infragistics' Reset, which returns every property to its default, this leaves
            // the alpha settings, FontData, ThemedElementAlpha and ImageBackgroundStretchMargins
            // as they were.
            BackColor = BackColor2 = BackColorDisabled = BorderColor = BorderColor2 = BorderColor3DBase = ForeColor = ForeColorDisabled = Color.Empty;
            BackGradientStyle = GradientStyle.Default; BackGradientAlignment = GradientAlignment.Default; BackHatchStyle = BackHatchStyle.Default;
            Image = null; ImageBackground = null; TextHAlign = HAlign.Default; TextVAlign = VAlign.Default; ImageHAlign = HAlign.Default; ImageVAlign = VAlign.Default;
            TextTrimming = TextTrimming.Default; Cursor = null; ImageBackgroundStyle = ImageBackgroundStyle.Default;
        }

        /// <summary>Applies the colours and image set here to a WinForms control.</summary>
        internal void ApplyTo(Control control)
        {
            // Only the back colour, the fore colour and a bold font reach the control, where an
            // Infragistics control draws every setting. The image, alignments, gradients, borders,
            // alpha and the other font settings are stored but never shown. An empty colour leaves
            // the control's own colour in place, and Bold set to False does not remove a bold font
            // the control already has.
            if (!BackColor.IsEmpty) control.BackColor = BackColor;
            if (!ForeColor.IsEmpty) control.ForeColor = ForeColor;
            if (FontData.Bold == DefaultableBoolean.True) control.Font = new Font(control.Font, FontStyle.Bold);
        }
    }

    public class FontData
    {
        public DefaultableBoolean Bold { get; set; }
        public DefaultableBoolean Italic { get; set; }
        public DefaultableBoolean Underline { get; set; }
        public string Name { get; set; }
        public float SizeInPoints { get; set; }
    }

    public class AppearancesCollection : List<Appearance>
    {
        public Appearance Add(string key)
        {
            Appearance a = new Appearance(key);
            Add(a);
            return a;
        }

        public Appearance this[string key] { get { return Find(a => a.Key == key); } }
    }

    public enum DefaultableBoolean { Default, True, False }
    public enum ImageBackgroundStyle { Default, Centered, Stretched, Tiled }

    /// <summary>Margins of an image background that stay unstretched.</summary>
    public struct ImageBackgroundStretchMargins
    {
        public ImageBackgroundStretchMargins(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public int Left { get; }
        public int Top { get; }
        public int Right { get; }
        public int Bottom { get; }
    }
    public enum DropDownStyle { Default, DropDown, DropDownList }
    public enum EmbeddableElementDisplayStyle { Default, Standard, Office2000, OfficeXP, Office2003, VisualStudio2005, Office2007, WindowsVista, ScenicRibbon, BlendedBorders, Custom }
    public enum HAlign { Default, Left, Center, Right }
    public enum VAlign { Default, Top, Middle, Bottom }
    public enum GradientStyle { Default, None, Vertical, Horizontal, HorizontalBottomLeftCenter, VerticalWithGlassBottom50 }
    public enum GradientAlignment { Default, Element, Client, Container, Form }
    public enum BackHatchStyle { Default, None }
    public enum ButtonDisplayStyle { Always, OnMouseEnter, OnMouseEnterOrFocus, Never, OnFocus }
    public enum ButtonAlignment { Left, Right }
    public enum EditCheckStyle { Default, Standard }
    public enum GlyphStyle { Default, Standard, RadioButton, Rounded }
    public enum HeaderStyle { Default, Standard, XPThemed, WindowsXPCommand }
    public enum TextRenderingMode { Default, GDI, GDIPlus, GdiPlus = GDIPlus }
    public enum TextTrimming { Default, None, Character, Word, EllipsisCharacter, EllipsisWord, EllipsisPath }
    public enum ToolTipImage { Default, None, Info, Information = Info, Error, Warning, Custom }
    public enum UIElementBorderStyle { Default, None, Solid, Dotted, InsetSoft, Rounded4, Inset, Raised }
    public enum Alpha { Default, Opaque, Transparent, UseAlphaLevel }
    public enum Office2007ColorScheme { Blue, Black, Silver }

    public class ValueListItem
    {
        public ValueListItem() { }
        public ValueListItem(object dataValue) { DataValue = dataValue; }
        public ValueListItem(object dataValue, string displayText) { DataValue = dataValue; DisplayText = displayText; }

        public object DataValue { get; set; }
        public string DisplayText { get; set; }
        public object Tag { get; set; }
        public Appearance Appearance { get; set; } = new Appearance();
        public string Text { get { return DisplayText ?? (DataValue == null ? string.Empty : DataValue.ToString()); } }

        public override string ToString() { return Text; }
    }

    public class ValueListItemsCollection : CollectionBase
    {
        internal event EventHandler Changed;

        public ValueListItem this[int index] { get { return (ValueListItem)List[index]; } }
        public ValueListItem GetItem(int index) { return (ValueListItem)List[index]; }

        public new IEnumerator<ValueListItem> GetEnumerator()
        {
            foreach (ValueListItem item in List) yield return item;
        }

        public ValueListItem Add(object dataValue) { return Add(dataValue, null); }

        public ValueListItem Add(object dataValue, string displayText)
        {
            ValueListItem item = dataValue as ValueListItem ?? new ValueListItem(dataValue, displayText);
            List.Add(item);
            return item;
        }

        public ValueListItem Add(ValueListItem item) { List.Add(item); return item; }
        public void AddRange(ValueListItem[] items) { foreach (ValueListItem i in items) List.Add(i); }
        public void Insert(int index, ValueListItem item) { List.Insert(index, item); }
        public void Remove(ValueListItem item) { List.Remove(item); }
        public bool Contains(ValueListItem item) { return List.Contains(item); }
        public int IndexOf(ValueListItem item) { return List.IndexOf(item); }

        public ValueListItem[] All
        {
            get { ValueListItem[] a = new ValueListItem[List.Count]; List.CopyTo(a, 0); return a; }
        }

        protected override void OnInsertComplete(int index, object value) { Changed?.Invoke(this, EventArgs.Empty); }
        protected override void OnRemoveComplete(int index, object value) { Changed?.Invoke(this, EventArgs.Empty); }
        protected override void OnClearComplete() { Changed?.Invoke(this, EventArgs.Empty); }
    }

    public class ValueList
    {
        public ValueListItemsCollection ValueListItems { get; } = new ValueListItemsCollection();
    }

    /// <summary>An element of an Infragistics control's drawn surface.</summary>
    public class UIElement
    {
        public Rectangle Rect { get; set; }
        public UIElement Parent { get; set; }
        public List<UIElement> ChildElements { get; } = new List<UIElement>();
        public Control Control { get; set; }

        /// <summary>The first element below this one of the given type, or null.</summary>
        public UIElement GetDescendant(Type type)
        {
            foreach (UIElement child in ChildElements)
            {
                if (type.IsInstanceOfType(child)) return child;
                UIElement found = child.GetDescendant(type);
                if (found != null) return found;
            }
            return null;
        }
    }

    public interface IUIElementCreationFilter
    {
        void AfterCreateChildElements(UIElement parent);
        bool BeforeCreateChildElements(UIElement parent);
    }
}

namespace Infragistics.Win.Layout
{
    public enum DefaultableFlowLayoutAlignment { Default, Near, Center, Far }
}

namespace Infragistics.Win.UltraWinMaskedEdit
{
    public enum MaskMode { Raw, IncludeLiterals, IncludePromptChars, IncludeBoth }
}

namespace Infragistics.Win.UltraWinScrollBar
{
    public enum ScrollBarDisplayStyle { Automatic, Always, Never }
    public enum ScrollBarViewStyle { Default, Standard, Office2007 }

    public class ScrollBarLook
    {
        public ScrollBarViewStyle ViewStyle { get; set; }
    }
}

namespace Infragistics.Win.AppStyling.Runtime
{
    /// <summary>Style settings for one control; the stand-in styler keeps them only.</summary>
    public class InboxControlStyleSettings
    {
        public InboxControlStyleSettings(string styleSetName, Infragistics.Win.DefaultableBoolean enabled) { StyleSetName = styleSetName; Enabled = enabled; }
        public string StyleSetName { get; }
        public Infragistics.Win.DefaultableBoolean Enabled { get; }
    }

    public class InboxControlStyler : Component, ISupportInitialize
    {
        public InboxControlStyler() { }
        public InboxControlStyler(IContainer container) { container?.Add(this); }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }

        /// <summary>
        /// Does nothing here, so the settings are dropped, whereas the Infragistics styler applies
        /// the named style set to the control.
        /// </summary>
        public void SetStyleSettings(Control control, InboxControlStyleSettings settings) { }
    }
}

namespace Infragistics.Shared { internal static class NamespaceHolder { } }
namespace Infragistics.Win.Resources { internal static class NamespaceHolder { } }
