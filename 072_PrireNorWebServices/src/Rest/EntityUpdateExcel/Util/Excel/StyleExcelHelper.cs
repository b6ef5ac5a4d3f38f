/*
 * Aspose.Cells helpers that format and constrain generated worksheets. They lock, hide and protect
 * columns and sheets, set the workbook's default font, and apply header styles and alternating row
 * styles. They also add drop-down list and decimal-range validations, and read date and time
 * format patterns from application settings. The header and body styles start from the style of
 * row 0 when that row exists, and ApplyStyle then writes the whole style over the target range.
 */
using Aspose.Cells;
using Prirenor.Settings;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Security.Cryptography;
using Range = Aspose.Cells.Range;

namespace PrireNor.Web.Services.Rest.EntityUpdateExcel.Util.Excel
{
    public class StyleExcelHelper
    {
        /// <summary>
        /// Column indices are zero-based. The listed columns stay read-only once the sheet is
        /// protected, and every other column in 0–255 stays editable.
        /// </summary>
        internal static void BlockColumns(Worksheet sheet, List<int> columns)
        {
            Style style;
            StyleFlag flag;

            // Desbloquear todas las columnas de la hoja
            for (int i = 0; i <= 255; i++)
            {
                // Only the Locked property is applied through the flag, so the column's other
                // formatting is kept. This first pass must come before the locking pass, or
                // columns that are not listed would still be locked by default once the sheet is
                // protected.
                style = sheet.Cells.Columns[(byte)i].Style;
                style.IsLocked = false;
                flag = new StyleFlag();
                flag.Locked = true;
                sheet.Cells.Columns[(byte)i].ApplyStyle(style, flag);
            }

            // Bloquear las columnas indicadas
            foreach (var column in columns)
            {
                style = sheet.Cells.Columns[column].Style;
                style.IsLocked = true;
                flag = new StyleFlag();
                flag.Locked = true;
                sheet.Cells.Columns[column].ApplyStyle(style, flag);
            }

            // Protection makes the Locked flag take effect. Without this call, the locked columns
            // could still be edited.
            sheet.Protect(ProtectionType.Contents);
        }

        /// <summary>
        /// Hides the sheet, stops its content from being edited and sets a protection password on
        /// it.
        /// </summary>
        internal static void SetProtectionAndHiddenWorksheet(Worksheet sheetConfiguration)
        {
            sheetConfiguration.IsVisible = false;
            sheetConfiguration.Protection.AllowEditingContent = false;
            sheetConfiguration.Protection.Password = "654321";
        }

        internal static void HiddenColumns(Worksheet sheet, List<int> columns)
        {
            // Indices are zero-based column numbers; each listed column is hidden.
            columns.ForEach(column =>
            {
                sheet.Cells.HideColumn(column);
            });
        }

        /// <summary>
        /// Cells with no style of their own pick up this default: Calibri 10, wrapped text and
        /// vertical centering.
        /// </summary>
        internal static void SetGlobalStyle(Workbook workbook)
        {
            Style bodyStyle = workbook.CreateStyle();
            bodyStyle.Font.Name = "Calibri";
            bodyStyle.Font.Size = 10;
            bodyStyle.IsTextWrapped = true;
            bodyStyle.VerticalAlignment = TextAlignmentType.Center;
            workbook.DefaultStyle = bodyStyle;
        }

        /// <summary>
        /// Widens totalColumns columns starting at startColumn, then applies the highlighted header
        /// style to those columns in row firstRow only. For example, startColumn 2 with
        /// totalColumns 3 covers columns 2–4 of that row.
        /// </summary>
        internal static void SytleToHeaderHorizontal(Worksheet sheet, int totalColumns, int startColumn = 0, int firstRow = 0, int width = 45)
        {
            for (int i = startColumn; i < startColumn + totalColumns; i++)
            {
                sheet.Cells.Columns[i].Width = width;
            }

            StyleExcelHelper.ApplyStyle(StyleExcelHelper.GetHeaderStyle(sheet.Cells), sheet.Cells.CreateRange(firstRow, startColumn, 1, totalColumns));
        }

        /// <summary>
        /// Styles a single column: rows 0 to totalRows − 1 of column startColumn.
        /// </summary>
        internal static void SytleToHeaderVertical(Worksheet sheet, int totalRows, int startColumn = 0)
        {
            StyleExcelHelper.ApplyStyle(StyleExcelHelper.GetHeaderStyle(sheet.Cells), sheet.Cells.CreateRange(0, startColumn, totalRows, 1));
        }

        /// <summary>
        /// Even rowNumber gets the highlighted header style (grey fill, white bold text); odd gets
        /// the unhighlighted header style (black bold text), whose fill colour is left as
        /// inherited. The rowNumber parity is what makes the blocks alternate, and firstRow sets
        /// where the block starts.
        /// </summary>
        internal static void ApplyStyleRowsElementsHorizontal(int firstRow, int rowNumber, Cells cells, int totalRows, int totalColumns, int firstColumn = 0, int width = 45)
        {
            for (int i = firstColumn; i < firstColumn + totalColumns; i++)
            {
                cells.Columns[i].Width = width;
            }

            if (rowNumber % 2 == 0)
            {
                StyleExcelHelper.ApplyStyle(StyleExcelHelper.GetHeaderStyle(cells), cells.CreateRange(firstRow, firstColumn, totalRows, totalColumns));
            }
            else
            {
                StyleExcelHelper.ApplyStyle(StyleExcelHelper.GetHeaderStyle(cells, false), cells.CreateRange(firstRow, firstColumn, totalRows, totalColumns));
            }
        }

        /// <summary>
        /// Even rowNumber gets the plain bordered base style; odd gets the same style with a light
        /// grey fill. This produces striped data rows.
        /// </summary>
        internal static void ApplyStyleRowsElements(int firstRow, int rowNumber, Cells cells, int totalRows, int totalColumns, int firstColumn = 0)
        {
            if (rowNumber % 2 == 0)
            {
                StyleExcelHelper.ApplyStyle(StyleExcelHelper.GetBaseStyle(cells), cells.CreateRange(firstRow, firstColumn, totalRows, totalColumns));
            }
            else
            {
                StyleExcelHelper.ApplyStyle(StyleExcelHelper.GetRowStyle(cells), cells.CreateRange(firstRow, firstColumn, totalRows, totalColumns));
            }
        }

        private static void ApplyStyle(Style style, Range range)
        {
            StyleFlag styleflag = new StyleFlag();
            // With every flag set, each property of the style overwrites the range's existing
            // formatting, not just the properties changed here.
            styleflag.All = true;
            range.ApplyStyle(style, styleflag);
        }

        private static Style GetRowStyle(Cells cells)
        {
            Style style = StyleExcelHelper.GetBaseStyle(cells);
            style.ForegroundColor = Color.FromArgb(240, 240, 240);
            style.Font.Color = Color.Black;

            return style;
        }

        private static Style GetHeaderStyle(Cells cells, bool highlighted = true)
        {
            // Starting from row 0's style keeps its other properties, such as number format and
            // font name. Only the properties set below are replaced.
            Style style = cells.GetRow(0) != null ? cells.GetRow(0).Style : new CellsFactory().CreateStyle();
            style.Font.IsBold = true;
            style.Font.Size = 10;
            style.Font.Color = highlighted ? Color.White : Color.Black;
            style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
            style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
            style.Borders[BorderType.LeftBorder].LineStyle = CellBorderType.Thin;
            style.Borders[BorderType.RightBorder].LineStyle = CellBorderType.Thin;
            style.HorizontalAlignment = TextAlignmentType.Center;
            style.Pattern = BackgroundType.Solid;

            // Only the highlighted variant sets a fill colour. Without it, the solid pattern uses
            // whatever foreground colour the starting style already had.
            if (highlighted)
            {
                style.ForegroundColor = Color.FromArgb(169, 169, 169);
            }

            return style;
        }

        private static Style GetBaseStyle(Cells cells)
        {
            Style style = cells.GetRow(0) != null ? cells.GetRow(0).Style : new CellsFactory().CreateStyle();
            style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
            style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
            style.Borders[BorderType.LeftBorder].LineStyle = CellBorderType.Thin;
            style.Borders[BorderType.RightBorder].LineStyle = CellBorderType.Thin;
            style.Pattern = BackgroundType.Solid;
            style.VerticalAlignment = TextAlignmentType.Center;
            style.IsTextWrapped = true;

            return style;
        }

        /// <summary>
        /// Returns null when the disabling setting has any non-empty value. Otherwise it returns
        /// the short date and short time joined by a space (for example "dd/MM/yyyy HH:mm"), only
        /// the date when the time pattern is empty, or null when the date pattern is empty.
        /// </summary>
        internal static string GetFormatFullDate()
        {
            string dateDisabled = StyleExcelHelper.ReadAppSettings("DisableFullDateInParametricsExcel", null);
            if (dateDisabled == null)
            {
                string shortDate = GetShortFormatDate();
                string shortTime = GetShortTime();

                if (!string.IsNullOrEmpty(shortDate))
                {
                    if (!string.IsNullOrEmpty(shortTime))
                    {
                        return shortDate + " " + shortTime;
                    }

                    return shortDate;
                }

                return null;
            }

            return null;
        }

        internal static string GetShortFormatDate()
        {
            // Falls back to the current UI culture's short date pattern when the setting is
            // missing or empty.
            return StyleExcelHelper.ReadAppSettings("GlobalCultureShortDatePattern", System.Threading.Thread.CurrentThread.CurrentUICulture.DateTimeFormat.ShortDatePattern);
        }

        internal static string GetLongFormatDate()
        {
            // Has no culture fallback, so it returns null unless the setting is present.
            return StyleExcelHelper.ReadAppSettings("GlobalCultureLongDatePattern", null);
        }

        internal static string GetShortTime()
        {
            return StyleExcelHelper.ReadAppSettings("GlobalCultureShortTimePattern", System.Threading.Thread.CurrentThread.CurrentUICulture.DateTimeFormat.ShortTimePattern); ;
        }

        /// <summary>
        /// A missing value and an empty value are treated alike, and both return the default.
        /// </summary>
        private static string ReadAppSettings(string sKey, string sDefaultValue)
        {
            string sValue = CSettingsFactory.Settings[sKey];

            if (string.IsNullOrEmpty(sValue))
            {
                sValue = sDefaultValue;
            }

            return sValue;
        }

        /// <summary>
        /// Writes each option's Value down column columnList of sheetList from row 0, with its Key
        /// beside it in the next column. It then adds an in-cell drop-down to the area on sheetData
        /// that reads from the named range, so the user picks from the values.
        /// </summary>
        internal static void AddValidationList(Worksheet sheetData, Worksheet sheetList, int columnList, string rangeName, Dictionary<string, string> options, CellArea area)
        {
            // The range spans rows 0 to options.Count of columnList. For example, three options
            // give rows 0–3, with the values filling rows 0–2.
            Range range = sheetList.Cells.CreateRange(CellsHelper.CellIndexToName(0, columnList), CellsHelper.CellIndexToName(options.Count, columnList));
            range.Name = rangeName;

            // Añadir posibles valores dentro del rango creado
            int sum = 0;
            options.ToList().ForEach(s =>
            {
                range[sum, 0].PutValue(s.Value);
                // The key sits on the same row as its value, so a chosen value can be matched back
                // to its key by row.
                sheetList.Cells[CellsHelper.CellIndexToName(sum, columnList + 1)].PutValue(s.Key);
                sum++;
            });

            // Crear la validación
            ValidationCollection validations = sheetData.Validations;
            Validation validation = validations[validations.Add(area)];
            validation.Type = ValidationType.List;
            validation.Operator = OperatorType.None;
            validation.InCellDropDown = true;
            // Pointing at the range name rather than at fixed cells lets the list live on another
            // sheet.
            validation.Formula1 = "=" + rangeName;
            validation.ShowError = true;
            // The Stop style rejects input that fails validation instead of only warning.
            validation.AlertStyle = ValidationAlertType.Stop;
            validation.ErrorTitle = "Error";
            validation.ErrorMessage = "Select a option from the list";
        }

        /// <summary>
        /// Restricts the cells in the area to decimals between minDecimal and maxDecimal. Excel's
        /// Between includes both limits, and entries outside them are rejected.
        /// </summary>
        internal static void AddValidationDecimalControls(Worksheet sheetData, Worksheet sheetList, string column, string rangeName, int minDecimal, int maxDecimal, CellArea area)
        {
            // Crear la validación
            ValidationCollection validations = sheetData.Validations;
            Validation validation = validations[validations.Add(area)];
            validation.Type = ValidationType.Decimal;
            validation.Operator = OperatorType.Between;
            validation.Formula1 = minDecimal.ToString();
            validation.Formula2 = maxDecimal.ToString();
            validation.ShowError = true;
            validation.AlertStyle = ValidationAlertType.Stop;
            validation.ErrorTitle = "Error";
            validation.ErrorMessage = "Select a option from the list";
        }
    }
}
