/*
 * Writes the task variant of the detail-list sheet, with one Excel row per task of each case. The
 * headers come from the task detail-list type: their Order places each value in a column, and
 * their TaskColumn flag marks the columns filled from the task table. SetRows first builds one row
 * per case from the visible case columns. It then copies that row for each matching task and
 * overwrites the task columns. Finally, it writes the rows below the title row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Aspose.Cells;
using Prirenor.Injection;
using Prirenor.Injection.Factories;
using PrireNor.WFES.Query;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    class TaskExcelFile : ExcelFileTypeBase, IExcelFileType
    {
        private readonly IDetailListTypeFactory _detailListTypeFactory;
        private readonly ICellStyle _cellStyle;

        public TaskExcelFile(IDetailListTypeFactory detailListTypeFactory,
                             ICellStyle cellStyle)
        {
            _detailListTypeFactory = detailListTypeFactory;
            _cellStyle = cellStyle;
        }

        public int[] PrepareColumnsWidth(DataSet data)
        {
            int[] totalColumnWidths;

            var headers = _detailListTypeFactory.GetInstance("task").GetModelHeaders(data).ToList();

            //Gest columns widths
            totalColumnWidths = new int[headers.Count()];

            for (var c = 0; c < totalColumnWidths.Length; c++)
            {
                // A non-blank caption gives a width of twice its length; for example, Status gives
                // 12. A blank caption gives 15.
                if (headers[c].Caption.Trim().Length > 0)
                {
                    totalColumnWidths[c] = headers[c].Caption.Length * 2;
                }
                else
                {
                    totalColumnWidths[c] = 15;
                }
            }

            return totalColumnWidths;
        }

        public string[] SetColumnsNames(DataSet data, int visibleTitles)
        {
            string[] vTitles;

            var headers = _detailListTypeFactory.GetInstance("task").GetModelHeaders(data).ToList();

            vTitles = new string[headers.Count];
            for (int index = 0; index < headers.Count; index++)
            {
                var info = headers[index];
                // A blank caption falls back to the header name.
                vTitles[index] = info.Caption.Trim().Length > 0 ? info.Caption : info.Name;
            }

            return vTitles;
        }

        public void SetRows(Worksheet sheet, DataSet data)
        {
            var detailListRows = new List<DetailListRow>();
            var headers = _detailListTypeFactory.GetInstance("task").GetModelHeaders(data).ToList();
            DataTable caseTable = data.Tables[QueryConsts.CaseTable];
            DataTable taskTable = data.Tables[QueryConsts.TaskTable];

            //Forming detailListRows
            for (var index = 0; index < caseTable.Rows.Count; index++)
            {
                var row = caseTable.Rows[index];
                // The row starts with one blank cell per header, so the cell at Order - 1 can be
                // replaced.
                var detailRow = new DetailListRow(headers.Count);

                for (int colCounter = 0; colCounter < row.ItemArray.Length; colCounter++)
                {
                    for (int j = 0; j < headers.Count; j++)
                    {
                        // Only the first headers.Count case columns are compared, by name and
                        // ignoring case. CaseId is set only when a column matches, so a row with
                        // no match keeps 0.
                        if (colCounter <= headers.Count - 1
                            && caseTable.Columns[colCounter].ColumnName.Equals(headers[j].Name, StringComparison.InvariantCultureIgnoreCase))
                        {
                            detailRow.CaseId = Convert.ToInt32(row["idCase"]);

                            // Convert.ToBoolean returns false for a missing VISIBLE property, so
                            // such columns are skipped like hidden ones and their cell stays
                            // blank.
                            var cellValue = row.ItemArray[colCounter].ToString();

                            //Don't add hidden columns in detail list
                            if (!Convert.ToBoolean(caseTable.Columns[colCounter].ExtendedProperties["VISIBLE"]))
                            {
                                break;
                            }

                            //Ordering the columns in the grid
                            var insertAt = headers[j].Order - 1;
                            // Removing and then inserting at Order - 1 keeps the cell count fixed;
                            // Order 3, for example, replaces the cell at index 2.
                            detailRow.Cells.RemoveAt(insertAt);
                            detailRow.Cells.Insert(insertAt, new object[] { cellValue });

                            break;
                        }
                    }
                }

                detailListRows.Add(detailRow);
            }

            var detailListRowsWithTaskData = new List<DetailListRow>();

            for (var rowIndex = 0; rowIndex < detailListRows.Count; rowIndex++)
            {
                var detailRow = detailListRows[rowIndex];
                var filter = $@"idCase = {detailRow.CaseId}";
                DataRow[] taskRows = taskTable.Select(filter);

                // Both lists follow header order, so entry i of one matches entry i of the other.
                List<int> taskColumnsIndex = headers.Where(listHeaders => listHeaders.TaskColumn).Select(listHeaders => listHeaders.Order - 1).ToList();
                List<string> taskColumnNames = headers.Where(listHeaders => listHeaders.TaskColumn).Select(listHeaders => listHeaders.Name).ToList();

                var baseRow = new DetailListRow();

                baseRow.Cells.AddRange(detailRow.Cells);

                // A case with no matching tasks produces no output row; a case with three tasks
                // produces three.
                for (var taskRowIndex = 0; taskRowIndex < taskRows.Length; taskRowIndex++)
                {
                    var rowDetailGen = new DetailListRow();

                    // ToList gives each task row its own cell list, so replacing task cells does
                    // not touch the base row or the other task rows.
                    rowDetailGen.Cells = baseRow.Cells.ToList();

                    for (var i = 0; i < taskColumnsIndex.Count; i++)
                    {
                        var columnIndex = taskColumnsIndex[i];

                        var taskColumnName = taskColumnNames[i];
                        var cellValue = GetValueByHeader(taskRows[taskRowIndex], taskColumnName);
                        rowDetailGen.Cells.RemoveAt(columnIndex);
                        rowDetailGen.Cells.Insert(columnIndex, new string[] { cellValue });
                    }

                    detailListRowsWithTaskData.Add(rowDetailGen);
                }
            }

            for (var index = 0; index < detailListRowsWithTaskData.Count; index++)
            {
                // Data starts at row index 1 because index 0 holds the titles.
                var excelRowIndex = index + 1;
                var row = detailListRowsWithTaskData[index];

                for (var i = 0; i < row.Cells.Count; i++)
                {
                    var cell = row.Cells[i];
                    var cellStrings = new List<string>();

                    foreach (var item in cell)
                    {
                        cellStrings.Add(item.ToString());
                    }

                    // The values in a cell are joined with a comma and a space, so a cell with one
                    // value is written as that value alone.
                    var value = string.Join(", ", cellStrings);

                    var excelRow = sheet.Cells.Rows[excelRowIndex];

                    SetCellContent(excelRow, i, value, _cellStyle.GetDataStyle());
                }
            }
        }

        private string GetValueByHeader(DataRow dataRow, string currentName)
        {
            // When countWassignee exceeds 1, the WASSIGNEE and CURRENTFULLNAME columns show a
            // catalog resource text instead of the row's own value.
            if ((currentName == "WASSIGNEE" || currentName == "CURRENTFULLNAME") 
                && dataRow.Table.Columns.Contains("countWassignee")
                && Convert.ToInt32(dataRow["countWassignee"].ToString()) > 1)
            {
                return ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetResource("knowing-case-ownership-current-user");
            }

            return dataRow[currentName].ToString();
        }
    }
}
