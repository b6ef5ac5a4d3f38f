/*
 * Renders a LiveCaseQueryResult as a single-sheet xlsx workbook in memory and returns its bytes.
 * GenerateExcel writes the header names into the first row and the data rows below, with
 * per-column number formats and alternating fill. It then sizes columns and rows to the written
 * content before saving, so the fitting step has to come after the values are in place.
 */
using System;
using System.Collections;
using Aspose.Cells;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.IO;
using Prirenor.Metadata.Process.AdHoc;
using Prirenor.DA.Defs;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses.CaseReport
{
    internal class ExcelReportManager
    {

        /// <summary>
        /// Aspose number-format index applied to each data cell, chosen by the header's column
        /// type. A header type outside these five keys makes SetRows throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<EDataType, int> ExcelFormat = new Dictionary<EDataType, int>
        {
            { EDataType.VarChar, 0 },
            { EDataType.Boolean, 0 },
            { EDataType.DateTime, 22 },
            { EDataType.Int, 1 },
            { EDataType.Float, 2 }
        };

        /// <summary>
        /// Shared by all instances; with All set, ApplyStyle on the header range applies every
        /// attribute of the header style.
        /// </summary>
        private static readonly StyleFlag StyleFlag;

        static ExcelReportManager()
        {
            StyleFlag = new StyleFlag();
            StyleFlag.All = true;
        }

        internal byte[] GenerateExcel(AdhocProcess currentProcess, LiveCaseQueryResult result)
        {
            Workbook wb = new Workbook(FileFormatType.Xlsx);
            Worksheet sheet = wb.Worksheets[0];
            SetHeaders(sheet, result);
            SetRows(sheet, result);
            FitColumns(sheet, result);
            return GenerateFile(wb);
        }

        private void SetHeaders(Worksheet sheet, LiveCaseQueryResult result)
        {
            Cells cells = sheet.Cells;
            // Only display names are written, across row 0 from column 0 (isVertical false), and
            // the styled range spans one row by the header count.
            ArrayList header = new ArrayList((from h in result.Headers select h.DisplayName).ToList());
            cells.ImportArrayList(header, 0, 0, false);
            int size = result.Headers.Count;

            Style style = GetHeaderStyle();
            cells.CreateRange(0, 0, 1, size).ApplyStyle(style, StyleFlag);

        }

        private void SetRows(Worksheet sheet, LiveCaseQueryResult result)
        {
            Cells cells = sheet.Cells;
            Style style = GetRowStyle();
            int row = 1;
            int column = 0;
            bool pair = false;

            // Values are read by header position, so each row list must hold at least one value
            // per header. The single style object is changed before each cell receives it. Fill
            // alternates, white for the first data row at index 1 and Gainsboro for the next.
            foreach (List<object> rowValues in result.Rows)
            {
                foreach (ResultHeader h in result.Headers)
                {
                    object value = rowValues[column];
                    style.Number = ExcelFormat[h.Type];

                    style.ForegroundColor = pair ? Color.Gainsboro : Color.White;
                    cells[row, column].PutValue(value);
                    cells[row, column].SetStyle(style);
                    column++;
                }
                row++;
                column = 0;
                pair = !pair;
            }
        }

        /// <summary>
        /// After auto-fit, DateTime columns narrower than 19.36 are set to 17.6 and any column
        /// wider than 58.45 to 53.14, then every width gets 10% more. Example: a date column fitted
        /// at 12 becomes 17.6 and ends at 19.36, and a text column at 70 ends at about 58.45.
        /// </summary>
        private void FitColumns(Worksheet sheet, LiveCaseQueryResult result)
        {
            sheet.AutoFitColumns();
            Cells cells = sheet.Cells;
            int i = 0;
            foreach (ResultHeader column in result.Headers)
            {
                double width = cells.GetColumnWidth(i);

                if (column.Type == EDataType.DateTime && width < 19.36)
                {
                    width = 17.6;
                }
                if (width > 58.45)
                {
                    width = 53.14;
                }
                cells.SetColumnWidth(i, width * 1.1);
                i++;
            }
            // Rows are fitted last so heights reflect the final widths of the wrapped cells.
            sheet.AutoFitRows();
        }

        private Style GetHeaderStyle()
        {
            Style style = new Style();
            style.Borders[BorderType.LeftBorder].LineStyle = CellBorderType.Thin;
            style.Borders[BorderType.RightBorder].LineStyle = CellBorderType.Thin;
            style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
            style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;

            style.ForegroundColor = Color.DarkGray;
            style.VerticalAlignment = TextAlignmentType.Center;
            style.HorizontalAlignment = TextAlignmentType.Center;
            style.Font.IsBold = true;
            style.Font.Size = 10;
            style.Pattern = BackgroundType.Solid;
            return style;
        }

        private Style GetRowStyle()
        {
            Style style = new Style();
            style.Borders[BorderType.LeftBorder].LineStyle = CellBorderType.Thin;
            style.Borders[BorderType.RightBorder].LineStyle = CellBorderType.Thin;
            style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
            style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;

            style.Pattern = BackgroundType.Solid;
            style.VerticalAlignment = TextAlignmentType.Center;
            style.IsTextWrapped = true;
            style.Font.Size = 10;
            return style;
        }

        /// <summary>
        /// The workbook is saved as xlsx into a memory stream and the whole buffer is returned.
        /// </summary>
        private byte[] GenerateFile(Workbook workbook)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                workbook.Save(ms, SaveFormat.Xlsx);
                return ms.ToArray();
            }
        }
    }
}
