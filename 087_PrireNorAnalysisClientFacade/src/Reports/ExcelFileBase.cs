/*
 * Provides the shared base for report classes that build Aspose.Cells workbooks. The constructor
 * licenses the document-generation component first, then builds one header style and one data
 * style, which subclasses read through TitleStyle and DataStyle. The SetCellContent overloads
 * write a value and apply a style in one step, addressing a cell either by sheet address or by row
 * and column index. GetQueryResolver picks, on each call, which of the two injected facades
 * resolves a query name.
 */
using System.Drawing;
using Aspose.Cells;
using Prirenor.UtilCommon.Licenses;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal abstract class ExcelFileBase
    {
        /// <summary>
        /// Built once in the constructor and reused for every header cell: light blue fill, centred
        /// bold 10pt Calibri, thin black borders.
        /// </summary>
        private readonly Style _titleStyle;
        /// <summary>
        /// Built once in the constructor and reused for every data cell: grey fill, right-aligned,
        /// not bold, with the same font and borders as the title style.
        /// </summary>
        private readonly Style _dataStyle;
        private readonly Transactional.IQueryResolverFacade _facade;
        private readonly Transactional.EmbeddedProcesses.IEmbeddedProcessesQueryResolverFacade _embeddedProcessesQueryResolverFacade;

        protected ExcelFileBase(Transactional.IQueryResolverFacade facade, Transactional.EmbeddedProcesses.IEmbeddedProcessesQueryResolverFacade embeddedProcessesQueryResolverFacade)
        {
            // The licence is applied before any Style object is created, so every Aspose.Cells
            // call in this class and its subclasses comes after the licence is set.
            LicenseManager.Instance.LicenseDocumentGeneratorComponent();

            _facade = facade;
            _embeddedProcessesQueryResolverFacade = embeddedProcessesQueryResolverFacade;
            // The last argument, shrinkToFit, is false, so text that is too long overflows the
            // cell instead of being shrunk.
            _titleStyle = Setstyle(BackgroundType.Solid, Color.LightBlue, TextAlignmentType.Center, TextAlignmentType.Center,
                "Calibri", 10, true, Color.Black, Color.Black, CellBorderType.Thin, false);
            _dataStyle = Setstyle(BackgroundType.Solid, Color.Gainsboro,
                TextAlignmentType.Right, TextAlignmentType.Center, "Calibri", 10, false, Color.Black, Color.Black,
                CellBorderType.Thin, false);
        }

        protected Style TitleStyle
        {
            get { return _titleStyle; }
        }

        protected Style DataStyle
        {
            get { return _dataStyle; }
        }

        protected Transactional.IQueryResolverFacade Facade
        {
            get { return _facade; }
        }

        /// <summary>
        /// Addresses the cell by a sheet address such as "B3". PutValue comes before SetStyle, so
        /// the style is applied to a cell that already holds the value.
        /// </summary>
        protected void SetCellContent(Worksheet sheet, string position, object value, Style style)
        {
            Cell cell = sheet.Cells[position];
            cell.PutValue(value);
            cell.SetStyle(style);
        }

        /// <summary>
        /// Addresses the cell by its zero-based column index within an existing row, so that data
        /// rows can be filled in a loop.
        /// </summary>
        protected void SetCellContent(Row row, int position, object value, Style style)
        {
            Cell cell = row[position];
            cell.PutValue(value);
            cell.SetStyle(style);
        }

        /// <summary>
        /// Sets one width per zero-based column index in array order. For example, {20, 12} sets
        /// column A to 20 and column B to 12, and leaves all later columns unchanged; an empty
        /// array changes nothing.
        /// </summary>
        protected void SetColumnsWidth(Worksheet sheet, int[] widths)
        {
            for (var i = 0; i < widths.Length; i++)
            {
                sheet.Cells.Columns[i].Width = widths[i];
            }
        }

        /// <summary>
        /// The key logic selector decides which facade resolves the name. Only Enabled uses the
        /// embedded-processes facade; every other value falls back to the standard facade.
        /// </summary>
        protected IQueryResolver GetQueryResolver(string name)
        {
            // The selector is read again on every call rather than cached, so its current value
            // decides each lookup.
            var keyFacade = ReportsKeyFacade.ReportsKeyLogicSelector.GetEmbeddedProcessKeyLogic();
            switch (keyFacade)
            {
                case ReportsKeyFacade.EReportsEmbeddedProcessKeyType.Enabled:
                    return _embeddedProcessesQueryResolverFacade.GetInstance(name);
                default:
                    return _facade.GetInstance(name);
            }
        }

        /// <summary>
        /// Builds a fresh Style from the given fill, alignment and font settings, then gives all
        /// four borders the same colour and line style. No diagonal border is set.
        /// </summary>
        private Style Setstyle(BackgroundType backgroundType, Color foregroundColor,
            TextAlignmentType horizontal, TextAlignmentType vertical, string fontName, int fontSize, bool bold,
            Color fontColor, Color borderColor, CellBorderType borderType, bool shrinkToFit)
        {
            var newStyle = new Style
            {
                Pattern = backgroundType,
                ForegroundColor = foregroundColor,
                HorizontalAlignment = horizontal,
                VerticalAlignment = vertical,
                Font =
                {
                    Name = fontName,
                    Size = fontSize,
                    IsBold = bold,
                    Color = fontColor
                }
            };
            newStyle.Borders[BorderType.LeftBorder].Color = borderColor;
            newStyle.Borders[BorderType.LeftBorder].LineStyle = borderType;
            newStyle.Borders[BorderType.RightBorder].Color = borderColor;
            newStyle.Borders[BorderType.RightBorder].LineStyle = borderType;
            newStyle.Borders[BorderType.BottomBorder].Color = borderColor;
            newStyle.Borders[BorderType.BottomBorder].LineStyle = borderType;
            newStyle.Borders[BorderType.TopBorder].Color = borderColor;
            newStyle.Borders[BorderType.TopBorder].LineStyle = borderType;
            newStyle.ShrinkToFit = shrinkToFit;
            return newStyle;
        }
    }
}
