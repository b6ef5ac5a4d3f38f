// Stand-in for Aspose.Cells' cell formatting (Style, fill, alignment, borders, fonts) and LoadFormat
// (Aspose.Cells is not served by any registry). A style only holds the values set on it; a cell keeps a
// copy of the style set on it.
using System.Collections.Generic;
using System.Drawing;

namespace Aspose.Cells
{
    public enum LoadFormat
    {
        Unknown,
        Excel97To2003,
        Xlsx,
        Ods,
        SpreadsheetML,
        Xlsb
    }

    public enum BorderType
    {
        TopBorder,
        BottomBorder,
        LeftBorder,
        RightBorder
    }

    public enum CellBorderType
    {
        None,
        Thin
    }

    /// <summary>The fill pattern of a cell.</summary>
    public enum BackgroundType
    {
        None,
        Solid
    }

    public enum TextAlignmentType
    {
        General,
        Center,
        Right,
        Top
    }

    public class Border
    {
        public CellBorderType LineStyle { get; set; }

        public Color Color { get; set; }
    }

    public class BorderCollection
    {
        private readonly Dictionary<BorderType, Border> _borders = new Dictionary<BorderType, Border>();

        public Border this[BorderType borderType]
        {
            get
            {
                Border border;
                if (!_borders.TryGetValue(borderType, out border))
                    _borders[borderType] = border = new Border();
                return border;
            }
        }

        internal void CopyTo(BorderCollection other)
        {
            foreach (KeyValuePair<BorderType, Border> pair in _borders)
            {
                other[pair.Key].LineStyle = pair.Value.LineStyle;
                other[pair.Key].Color = pair.Value.Color;
            }
        }
    }

    public class Font
    {
        public bool IsBold { get; set; }

        public string Name { get; set; }

        /// <summary>The size in points.</summary>
        public int Size { get; set; }

        public Color Color { get; set; }
    }

    public partial class Style
    {
        public BorderCollection Borders { get; } = new BorderCollection();

        public Font Font { get; } = new Font();

        /// <summary>The built-in number format (0 General, 14 date, ...).</summary>
        public int Number { get; set; }

        public bool IsTextWrapped { get; set; }

        /// <summary>The fill pattern; the fill colour is ForegroundColor.</summary>
        public BackgroundType Pattern { get; set; }

        public Color ForegroundColor { get; set; }

        public TextAlignmentType HorizontalAlignment { get; set; }

        public TextAlignmentType VerticalAlignment { get; set; }

        public bool ShrinkToFit { get; set; }

        /// <summary>Sets the line and colour of one border.</summary>
        public void SetBorder(BorderType borderType, CellBorderType lineStyle, Color color)
        {
            Borders[borderType].LineStyle = lineStyle;
            Borders[borderType].Color = color;
        }

        /// <summary>A copy of every value set on the style (the number formats, fill, alignment, font and borders).</summary>
        internal Style Copy()
        {
            var copy = new Style
            {
                Number = Number, IsTextWrapped = IsTextWrapped, Custom = Custom, CultureCustom = CultureCustom,
                Pattern = Pattern, ForegroundColor = ForegroundColor, HorizontalAlignment = HorizontalAlignment,
                VerticalAlignment = VerticalAlignment, ShrinkToFit = ShrinkToFit
            };
            copy.Font.IsBold = Font.IsBold;
            copy.Font.Name = Font.Name;
            copy.Font.Size = Font.Size;
            copy.Font.Color = Font.Color;
            Borders.CopyTo(copy.Borders);
            return copy;
        }
    }
}
