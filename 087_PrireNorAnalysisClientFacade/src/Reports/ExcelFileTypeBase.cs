/*
 * Gives Excel file writers shared helpers that put a value into a cell, found either by A1-style
 * address or by row and index, and apply a style to it.
 */
using Aspose.Cells;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    abstract class ExcelFileTypeBase
    {
        protected void SetCellContent(Worksheet sheet, string position, object value, Style style)
        {
            var cell = sheet.Cells[position];
            cell.PutValue(value);
            cell.SetStyle(style);
        }

        protected void SetCellContent(Row row, int position, object value, Style style)
        {
            var cell = row[position];
            cell.PutValue(value);
            cell.SetStyle(style);
        }
    }
}
