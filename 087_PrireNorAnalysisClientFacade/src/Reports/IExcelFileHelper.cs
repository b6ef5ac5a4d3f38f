/*
 * Helpers for Aspose.Cells worksheets: writing a styled cell by address or by row position,
 * setting column widths and titles, and producing a detail list workbook from a DataSet as bytes.
 */
using System.Data;
using Aspose.Cells;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    public interface IExcelFileHelper
    {
        void SetCellContent(Worksheet sheet, string position, object value, Style style);

        void SetCellContent(Row row, int position, object value, Style style);

        void SetColumnsWidth(Worksheet sheet, int[] widths);

        void SetTitles(Worksheet sheet, bool horizontalTitles, string[] titles, string startColumn);

        byte[] GetDetailLisExcelFile(DataSet data, string reportName);
    }
}
