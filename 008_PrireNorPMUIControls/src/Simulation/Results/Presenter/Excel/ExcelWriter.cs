/*
 * Writes a list of result tables into a new workbook, one worksheet per table, then saves it and
 * makes the application visible. WriteToFile starts the COM application, reuses the workbook's
 * existing sheets in order and appends new sheets after the last one, and passes each sheet and
 * table to CreateSheetContent. CreateSheetContent names the sheet, writes the header and rows
 * starting at B2, then styles them. The workbook is kept in a field so that GetValidSheetName can
 * compare names against every sheet. COM references are released in finally; the application is
 * quit only when an exception escapes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PrireNor.PM.Resources;
using PrireNor.PM.UI.Controls.Simulation.Common.PresentationModel;

namespace PrireNor.PM.UI.Controls.Simulation.Results.Presenter.Excel
{
    using Excel = Microsoft.Office.Interop.Excel;

    partial class ExcelWriter
    {
        #region Fields

        private Excel.Workbook _workbook;
        private const char COLUMN = 'B';
        private const int ROW = 2;

        #endregion

        #region Constructor
        public ExcelWriter()
        {
        }
        #endregion

        #region Methods
        public void WriteToFile(List<ResultsTable> simulationResults,string fileName)
        {
            dynamic excel = null;
            dynamic workbooks = null;
            
            try
            {
                // Creates the COM server from a fixed class id and drives it late-bound through
                // dynamic.
                excel = Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));
                // Turns off prompts so that SaveAs does not stop on a dialog, for example when
                // overwriting a file.
                excel.DisplayAlerts = false;
                workbooks = excel.Workbooks;
                _workbook = workbooks.Add();
                var index = 1;
                foreach (var resultTable in simulationResults)
                {
                    Excel.Worksheet worksheet = null;
                    // The first tables fill the sheets the new workbook already has. For example,
                    // with one starting sheet and three tables, table 1 goes to sheet 1, and
                    // tables 2 and 3 get new sheets.
                    if (index <= _workbook.Worksheets.Count)
                    {
                        worksheet = _workbook.Worksheets[index];
                    }

                    if (worksheet == null)
                    {
                        // Sheet indices are 1-based. Sheet index-1 always exists here because the
                        // previous iteration filled or created it, so the new sheet lands after
                        // it.
                        worksheet = _workbook.Worksheets.Add(Type.Missing, _workbook.Worksheets[index - 1], Type.Missing, Type.Missing);
                    }

                    CreateSheetContent(worksheet, resultTable);
                    index = index + 1;
                }

                // SaveFile returns true or throws, so a failed save goes to the catch block and
                // the application is not shown.
                var saveSucces = SaveFile(_workbook, fileName);
                if (saveSucces)
                {
                    excel.Visible = true;
                }
            }
            catch (Exception ex)
            {
                // Quitting on failure keeps a hidden instance from staying alive. The bare throw
                // keeps the original stack trace.
                if (excel != null)
                {
                    excel.Quit();
                }
                throw;
            }
            finally
            {
                if (workbooks != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(workbooks);
                }
                if (_workbook != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(_workbook);
                }

                if (excel != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(excel);
                }
                
            }


        }

        private void ChangeCellStyle(ResultCell resultCell, Excel.Range cell)
        {
            // Colours arrive as HTML strings and are converted to the OLE integer Excel expects.
            // For example, "#FF0000" gives 255.
            var fontColor = ColorTranslator.FromHtml(resultCell.FontColor);
            cell.Font.Color = ColorTranslator.ToOle(fontColor);
            // Only the exact lowercase string "true" makes the text bold.
            cell.Font.Bold = resultCell.Bold == "true" ? true : false;
            var cellColor = ColorTranslator.FromHtml(resultCell.CellColor);
            cell.Interior.Color = ColorTranslator.ToOle(cellColor);

        }
        private void CreateSheetContent(Excel.Worksheet activeWorksheet, ResultsTable resultsTable)
        {
            activeWorksheet.Name = GetValidSheetName(resultsTable.TableTitle);

            //Head
            var firstColumn =  COLUMN;
            // Header and table both start at cell B2.
            var firstRow  = ROW;
            CreateHeader(activeWorksheet, resultsTable.Headers,firstColumn,firstRow);
            //Data
            CreateTable(activeWorksheet, resultsTable.ResultRows,  firstColumn, firstRow);

            //Table Style
           
            StyleTable(activeWorksheet, resultsTable, firstColumn, firstRow);
        }



        private string GetValidSheetName(string sheetName)
        {
            var exists = false;
            // A title longer than 30 characters is cut to 25 characters plus "...", giving 28. For
            // example, a 40-character title becomes 28 characters.
            if (sheetName.Length > 30)
            {
                sheetName = string.Format( "{0}{1}", sheetName.Substring(0,25) ,"...");
            }
            foreach (Excel.Worksheet existinWorksheet in _workbook.Worksheets)
            {
                // The comparison ignores case.
                if (existinWorksheet.Name.ToLower().CompareTo(sheetName.ToLower()) == 0)
                {
                    exists = true;
                }
            }

            // A duplicate gets the sheet count as a suffix. For example, "Results" in a 3-sheet
            // workbook becomes "Results_3".
            var result = exists ? string.Format("{0}_{1}", sheetName, _workbook.Worksheets.Count) : sheetName;

            return result;
        }
        private bool SaveFile(Excel.Workbook workbook, string fileName)
        {
            var result = false;
            try
            {
                workbook.SaveAs(fileName, Type.Missing, Type.Missing, Type.Missing,
                 Type.Missing, Type.Missing, Excel.XlSaveAsAccessMode.xlNoChange,
                 Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                 Type.Missing);

                result = true;

            }
            catch (Exception ex)
            {
                // Every SaveAs failure is reported with the same file-in-use resource message.
                throw new ApplicationException(PrireNor.PM.Resources.Simulation.Messages.ExcelWriter_FileInUse);
            }

            return result;
        }

        private void StyleTable(Excel.Worksheet worksheet, ResultsTable resultsTable,char column, int row)
        {
            // The last column comes from char arithmetic. For example, 'B' with 4 headers gives
            // 'E'.
            var finalColumn = (char)(column + (resultsTable.Headers.Count - 1));
            // Data rows follow the header row. For example, header row 2 with 5 rows gives final
            // row 7.
            var finalRow = row + (resultsTable.ResultRows.Count);

            //EntireColumn
            var columnRange = worksheet.get_Range(string.Format("{0}{1}", column, row), string.Format("{0}{1}", finalColumn, row));
            // Sizes every column the header spans to fit its content.
            columnRange.EntireColumn.AutoFit();

            //Header Style
            columnRange.Cells.Interior.Color = Color.Gainsboro.ToArgb();
            columnRange.Cells.Font.Bold = true;

            //Data Style
            var dataRange = worksheet.get_Range(string.Format("{0}{1}", column, row), string.Format("{0}{1}", finalColumn, finalRow));
            dataRange.Borders.Color = Color.Black.ToArgb();
        }
        #endregion
    }
}
