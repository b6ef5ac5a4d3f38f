/*
 * Excel layout for one file type: column widths and names derived from a DataSet, and rows written
 * into a worksheet.
 */
using System.Data;
using Aspose.Cells;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal interface IExcelFileType
    {
        int[] PrepareColumnsWidth(DataSet data);

        string[] SetColumnsNames(DataSet data, int visibleTitles);

        void SetRows(Worksheet sheet, DataSet data);
    }
}
