/*
 * Turns the case table of a report DataSet into spreadsheet content for Aspose.Cells: column
 * widths, header titles and data rows. All three methods read the same table,
 * QueryConsts.CaseTable, and act only on columns whose "VISIBLE" extended property converts to
 * true. Their results line up by column index, so a hidden column keeps width 0, a null title and
 * no cells, leaving a gap rather than shifting later columns left.
 */
using Aspose.Cells;
using System;
using System.Data;
using PrireNor.WFES.Query;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    class CaseExcelFile : ExcelFileTypeBase, IExcelFileType
    {
        /// <summary>
        /// Provides the style applied to every data cell that SetRows writes.
        /// </summary>
        private readonly ICellStyle _cellStyle;

        public CaseExcelFile(ICellStyle cellStyle)
        {
            _cellStyle = cellStyle;
        }
        
        /// <summary>
        /// Widths are indexed like the table's columns. A visible column with a header property
        /// gets twice the header length, so a header "Status" gives 12; a visible column without
        /// one gets 15.
        /// </summary>
        public int[] PrepareColumnsWidth(DataSet data)
        {
            int[] columnsWidth;

            var tableReport = data.Tables[QueryConsts.CaseTable];
           
            //Setting width for all lists
            columnsWidth = new int[tableReport.Columns.Count];
            for (int i = 0; i < columnsWidth.Length; i++)
            {
                // Convert.ToBoolean accepts a bool or a string such as "true"; a missing entry or
                // false leaves the width at 0.
                if (tableReport.Columns[i].ExtendedProperties.Contains("VISIBLE") &&
                    Convert.ToBoolean(tableReport.Columns[i].ExtendedProperties["VISIBLE"]))
                {
                    if (tableReport.Columns[i].ExtendedProperties.Contains(QueryConsts.ColumnHeaderProperty))
                    {
                        columnsWidth[i] =
                            tableReport.Columns[i].ExtendedProperties[QueryConsts.ColumnHeaderProperty].ToString().Length * 2;
                    }
                    else
                    {
                        columnsWidth[i] = 15;
                    }
                }
            }

            return columnsWidth;
        }

        /// <summary>
        /// Titles prefer the localized name, then the attribute path, then the raw column name.
        /// Only the first visibleTitles columns are examined, so later entries stay null, and
        /// visibleTitles must not exceed the column count.
        /// </summary>
        public string[] SetColumnsNames(DataSet data, int visibleTitles)
        {
            string[] visibleColumns;

            var tableReport = data.Tables[QueryConsts.CaseTable];

            visibleColumns = new string[tableReport.Columns.Count];
            for (int i = 0; i < visibleTitles; i++)
            {

                if (tableReport.Columns[i].ExtendedProperties.Contains("VISIBLE") &&
                    Convert.ToBoolean(tableReport.Columns[i].ExtendedProperties["VISIBLE"]))
                {
                    if (tableReport.Columns[i].ExtendedProperties.Contains(QueryConsts.LocalizedColumnNameProperty))
                    {
                        visibleColumns[i] =
                          tableReport.Columns[i].ExtendedProperties[QueryConsts.LocalizedColumnNameProperty].ToString();
                    }
                    else if(tableReport.Columns[i].ExtendedProperties.Contains(QueryConsts.AttributePathProperty))
                    {
                        visibleColumns[i] =
                            tableReport.Columns[i].ExtendedProperties[QueryConsts.AttributePathProperty].ToString();
                    }
                    else
                    {
                        visibleColumns[i] = tableReport.Columns[i].ColumnName;
                    }

                }
            }

            return visibleColumns;
        }

        public void SetRows(Worksheet sheet, DataSet data)
        {
            // Data starts at sheet row 1; this method leaves row 0 untouched.
            int rowIndex = 1;

            var tableReport = data.Tables[QueryConsts.CaseTable];

            //Rows
            for (int i = 0; i < tableReport.Rows.Count; i++)
            {
                var row = tableReport.Rows[i];
                var cells = sheet.Cells.Rows[rowIndex];

                for (int j = 0; j < row.ItemArray.Length; j++)
                {
                    if (tableReport.Columns[j].ExtendedProperties.Contains("VISIBLE") &&
                        Convert.ToBoolean(tableReport.Columns[j].ExtendedProperties["VISIBLE"]))
                    {
                        // The sheet column is the table column index j, so hidden columns leave
                        // empty sheet columns; the style provider is asked once per cell.
                        SetCellContent(cells, j, row[j].ToString(), _cellStyle.GetDataStyle());
                    }
                }
                rowIndex++;
            }
        }
    }
}
