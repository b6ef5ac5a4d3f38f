using System;
using System.Collections.Generic;
using PrireNor.PM.UI.Controls.Simulation.Common.PresentationModel;

namespace PrireNor.PM.UI.Controls.Simulation.Results.Presenter.Excel
{
    using Excel = Microsoft.Office.Interop.Excel;

    /// <summary>
    /// Cell writing of ExcelWriter: the header row at the start cell, then one row per result row
    /// beneath it, each cell styled from its result cell.
    /// </summary>
    partial class ExcelWriter
    {
        private void CreateHeader(Excel.Worksheet worksheet, List<string> headers, char column, int row)
        {
            for (int i = 0; i < headers.Count; i++)
            {
                Excel.Range cell = worksheet.get_Range(string.Format("{0}{1}", (char)(column + i), row), Type.Missing);
                cell[Type.Missing] = headers[i];
            }
        }

        private void CreateTable(Excel.Worksheet worksheet, List<ResultsRows> resultRows, char column, int row)
        {
            for (int r = 0; r < resultRows.Count; r++)
            {
                for (int c = 0; c < resultRows[r].Count; c++)
                {
                    ResultCell resultCell = resultRows[r][c];
                    Excel.Range cell = worksheet.get_Range(string.Format("{0}{1}", (char)(column + c), row + 1 + r), Type.Missing);
                    cell[Type.Missing] = resultCell.Value;
                    ChangeCellStyle(resultCell, cell);
                }
            }
        }
    }
}
