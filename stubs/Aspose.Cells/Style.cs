// Stand-in for Aspose.Cells' cell formatting (Style, borders, fonts) and LoadFormat (Aspose.Cells is not
// served by any registry). A style only holds the values set on it.
using System.Collections.Generic;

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

    public class Border
    {
        public CellBorderType LineStyle { get; set; }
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
    }

    public class Font
    {
        public bool IsBold { get; set; }
    }

    public partial class Style
    {
        public BorderCollection Borders { get; } = new BorderCollection();

        public Font Font { get; } = new Font();

        /// <summary>The built-in number format (0 General, 14 date, ...).</summary>
        public int Number { get; set; }

        public bool IsTextWrapped { get; set; }
    }
}
