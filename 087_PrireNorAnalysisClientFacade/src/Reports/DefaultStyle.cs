/*
 * Builds the Aspose.Cells styles for report cells: a data style with a solid gainsboro fill, right
 * alignment and regular Calibri 10, and a title style with a solid light blue fill, centered text
 * and bold Calibri 10. Both are vertically centered with thin black borders on all four sides.
 * Each getter runs the three helpers in order: fill and alignment, then font, then borders.
 */
using System.Drawing;

using Aspose.Cells;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    using Prirenor.Injection.Attributes;

    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.InstancePerDependency)]
    class DefaultStyle : ICellStyle
    {
        /// <summary>
        /// Hold only the most recently built style; each getter overwrites them and never reuses
        /// them.
        /// </summary>
        private Style _titleStyle;
        private Style _dataStyle;

        private Style SetBasicStyle(BackgroundType backgroundType, Color foregroundColor, TextAlignmentType horizontal, TextAlignmentType vertical, bool shrinkToFit)
        {
            return new Style
            {
                Pattern = backgroundType,
                ForegroundColor = foregroundColor,
                HorizontalAlignment = horizontal,
                VerticalAlignment = vertical,
                ShrinkToFit = shrinkToFit
            };
        }

        /// <summary>
        /// Mutates and returns the same Style instance, so callers reassign the result in a chain.
        /// </summary>
        private Style SetFontStyle(string fontName, int fontSize, bool bold, Color fontColor, Style style)
        {
            style.Font.Name = fontName;
            style.Font.Size = fontSize;
            style.Font.IsBold = bold;
            style.Font.Color = fontColor;
            
            return style;
        }

        private static Style SetBorderStyle(Color borderColor, CellBorderType borderType, Style style)
        {
            // The same border type and color go on all four sides.
            style.SetBorder(BorderType.BottomBorder, borderType, borderColor);
            style.SetBorder(BorderType.LeftBorder, borderType, borderColor);
            style.SetBorder(BorderType.RightBorder, borderType, borderColor);
            style.SetBorder(BorderType.TopBorder, borderType, borderColor);
           
            return style;
        }

        /// <summary>
        /// Every call returns a new instance, so a caller changing one returned style does not
        /// affect later ones.
        /// </summary>
        public Style GetDataStyle()
        {
            _dataStyle = SetBasicStyle(BackgroundType.Solid, Color.Gainsboro,TextAlignmentType.Right, TextAlignmentType.Center, false);
            _dataStyle = SetFontStyle("Calibri", 10, false, Color.Black, _dataStyle);
            _dataStyle = SetBorderStyle(Color.Black, CellBorderType.Thin, _dataStyle);
            return _dataStyle;
        }

        

        public Style GetTitleStyle()
        {
            _titleStyle = SetBasicStyle(BackgroundType.Solid, Color.LightBlue, TextAlignmentType.Center, TextAlignmentType.Center, false);
            _titleStyle = SetFontStyle("Calibri", 10, true, Color.Black, _titleStyle);
            _titleStyle = SetBorderStyle(Color.Black,CellBorderType.Thin, _titleStyle);
            return _titleStyle;
        }
    }
}
