using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using Aspose.Cells;
using Prirenor.UtilCommon.Licenses;
using Prirenor.DA.Defs;
using Prirenor.MD.BusinessLogic.DocumentTemplates.Factory;
using Prirenor.Settings;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.JSON;
using System;

namespace PrireNor.PAL.XPath.FileManager
{
    /// <summary>
    ///  Create a class to handle Excel files.
    /// </summary>
    public class ExcelCreator
    {
        public const string XLS = "XLS";
        public const string XLSX = "XLSX";

        /// <summary>
        /// Sheet row limits per format; the export stops one row short to leave room for the
        /// truncation message.
        /// </summary>
        public static readonly int MAX_XLS_ROWS = 65536;
        public static readonly int MAX_XLSX_ROWS = 1048576;
        public static readonly string LAST_ROW_MESSAGE = "The file has reached the maximum rows allowed.\n Information that did not enter has been truncated";

        static ExcelCreator()
        {
            // The license is applied once, before any workbook is created by this class.
            LicenseManager.Instance.LicenseDocumentGeneratorComponent();
        }

        /// <summary>
        ///  It creates an Excel file by using the data specified
        /// </summary>
        /// <param name="data">It contains all the information related to the grid</param>
        /// <param name="datatypes">It contains the data type of the columns</param>
        /// <param name="isPDF">True if the output is used for a PDF document</param>
        /// <param name="format">Excel format</param>
        /// <returns>Excel file</returns>
        public static byte[] CreateExcelFile(List<EDataType> datatypes, ArrayList data, bool isPDF, string format = XLS)
        {
            // The workbook is always created the same way; format only affects how it is saved.
            var workbook = SaveExcelOutputUtil.BuildExcelXLSWorkbook();
            Worksheet sheet = workbook.Worksheets[0];
            Cells cells = sheet.Cells;
            var sheetStyle = GetSheetStyle(sheet);

            int rows = data.Count;
            int row = 0;

            foreach (object dataObject in data)
            {
                // Checked before the row is written, so the message row replaces the data at that
                // index.
                var isLastExcelRowAllowed = IsLastExcelRowAllowed(row, format);
                ArrayList columnData;
                // Rows may arrive as List<string> or ArrayList; anything else fails the cast.
                if (dataObject is List<string>)
                {
                    columnData = new ArrayList((dataObject as List<string>).ToArray());
                }
                else
                {
                    columnData = (ArrayList)dataObject;
                }

                // Raw values are imported first; ProcessRecordForPrinting then overwrites each
                // cell with its converted value and style.
                cells.ImportArrayList(columnData, row, 0, false);

                // Add last row to record
                if (!isPDF & isLastExcelRowAllowed)
                {
                    // Overwrites this record, so the last allowed row shows the message instead of
                    // data; the loop then stops.
                    AddLastRowToBigDocument(columnData);
                    ProcessRecordForPrinting(sheet, row, columnData, datatypes, isPDF, sheetStyle);
                    break;
                }

                ProcessRecordForPrinting(sheet, row, columnData, datatypes, isPDF, sheetStyle);
                row++;
            }

            if (IsAutofitEnabled())
            {
                sheet.AutoFitColumns();
                sheet.AutoFitRows();
            }

            // Comparison is case-sensitive; any value other than "XLS", including "xlsx", is saved
            // as XLSX.
            if (format.Equals(XLS))
            {
                return SaveExcelOutputUtil.GetExcelXLSFileBytes(workbook);
            }

            return SaveExcelOutputUtil.GetExcelXLSXFileBytes(workbook);
        }

        /// <summary>
        /// Evaluates if the next row is the last one
        /// </summary>
        /// <param name="row">Row number</param>
        /// <param name="format">File type</param>
        /// <returns>true if the row is the last one allowed</returns>
        private static bool IsLastExcelRowAllowed(int row, string format = XLS)
        {
            var isLastExcelRowAllowed = false;

            var lastRowAllowed = getLastRowAllowed(format);

            // With the XLS cap of 65536 this is true from row index 65535, the final row of the
            // sheet, so at most 65535 data rows are kept.
            if (row > lastRowAllowed - 2)
            {
                isLastExcelRowAllowed = true;
            }

            return isLastExcelRowAllowed;
        }

        /// <summary>
        ///  It retrieves the last row number according to the excel format
        /// </summary>
        /// <param name="format">Excel format</param>
        /// <returns></returns>
        public static int getLastRowAllowed(string format = XLS)
        {
            // Any format other than "XLSX" gets the smaller XLS limit.
            if (XLSX.Equals(format))
            {
                return MAX_XLSX_ROWS;
            }

            return MAX_XLS_ROWS;
        }

        /// <summary>
        /// Method to append the last message into the excel document. This method is only used for big documents
        /// </summary>
        /// <param name="columnData"></param>
        /// <returns></returns>
        private static void AddLastRowToBigDocument(ArrayList columnData)
        {
            // Throws when the record has no columns.
            columnData[0] = LAST_ROW_MESSAGE;

            for (int column = 1; column < columnData.Count; column++)
            {
                columnData[column] = "";
            }
        }

        /// <summary>
        /// Method to return the style to be used in the sheet into the excel document
        /// </summary>
        /// <param name="sheet">Sheet where style will be added</param>
        /// <returns>Style values</returns>
        private static Style GetSheetStyle(Worksheet sheet)
        {
            // Create style for the entire document
            var style = sheet.Cells["a1"].GetStyle();
            // The same Style instance is mutated and reused for every cell, so each cell must set
            // all properties it depends on before SetStyle.
            style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
            style.Borders[BorderType.LeftBorder].LineStyle = CellBorderType.Thin;
            style.Borders[BorderType.RightBorder].LineStyle = CellBorderType.Thin;
            style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;

            return style;
        }

        /// <summary>
        ///  In the data depending on its type, there are transformations done into the information
        /// </summary>
        /// <param name="sheet">sheet where all the information will be saved</param>
        /// <param name="row">Row to save into sheet</param>
        /// <param name="data">record where there are the details</param>
        /// <param name="datatypes">data type of the parameters</param>
        /// <param name="isPDF">True if the output is used for a PDF document</param>
        /// <param name="style">Style applied to the cells</param>
        /// Date cases are saved with int style number, in this case is 14
        /// Numbers are saved with the style number of their data type
        private static ArrayList ProcessRecordForPrinting(Worksheet sheet, int row, ArrayList data, List<EDataType> datatypes, bool isPDF, Style style)
        {
            var cells = sheet.Cells;
            bool isMultiline = false;

            // Set header style
            style.Font.IsBold = row == 0 ? true : false;

            for (int column = 0; column < data.Count; column++)
            {
                isMultiline = false;
                // Reset per cell because the shared style keeps the previous cell's number format.
                style.Number = 0;

                if (data[column] is System.DateTime)
                {
                    style.Number = 14;
                }
                else if (data[column] is PrirenorArrayList)
                {
                    var listValue = (PrirenorArrayList)data[column];
                    if (listValue.Count > 0)
                    {
                        var dynObject = listValue[0] as PrirenorArrayList;
                        // Two items are taken as id and value, three as id, value and description;
                        // only the value and description are shown.
                        if (dynObject != null && dynObject.Count == 2)
                        {
                            // Id, Value
                            var rbValue = dynObject[1];
                            data[column] = Convert.ToString(rbValue);
                        }
                        else if (dynObject != null && dynObject.Count == 3)
                        {
                            // Id, Value, Description
                            var roValue = dynObject[1];
                            var roDescription = dynObject[2];
                            data[column] = string.Format("{0} - {1}", roValue, roDescription);
                        }
                        else
                        {
                            // A list whose first item is not a nested list shows only that first
                            // item.
                            var cbValue = listValue[0];
                            data[column] = Convert.ToString(cbValue);
                        }
                    }
                }
                else if (data[column] is JSONObject)
                {
                    var valuejsonObject = (JSONObject)data[column];
                    // A JSON object with a non-null label shows the label; otherwise its JSON
                    // text.
                    if (valuejsonObject.has("label") && valuejsonObject.get("label") != null)
                    {
                        data[column] = (valuejsonObject.get("label")).ToString();
                    }
                    else
                    {
                        data[column] = (valuejsonObject).ToString();
                    }
                }
                else if (Convert.ToString(data[column]).Contains("\\r\\n") ||
                    Convert.ToString(data[column]).Contains("\\n") ||
                    Convert.ToString(data[column]).Contains("\r\n") ||
                    Convert.ToString(data[column]).Contains("\n"))
                {
                    // If we have a multiline field, the text is wrapped
                    // Escaped line breaks are converted to real line breaks
                    isMultiline = true;
                    // Literal "\n" text is turned into real line breaks so wrapping shows separate
                    // lines.
                    data[column] = Convert.ToString(data[column]).Replace("\\r\\n", "\r\n").Replace("\\n", "\n");
                }
                else if (data[column] is bool)
                {
                    // Reached only for booleans that contain no line breaks; the labels come from
                    // resources with English fallbacks.
                    data[column] = Convert.ToBoolean(data[column]) ? CResources.GetResourceString("YesOption", "Yes") : CResources.GetResourceString("NoOption", "No");
                }
                else if (isPDF)
                {
                    // For PDF output non-special values become text, so numeric formats are never
                    // applied there.
                    data[column] = Convert.ToString(data[column]);
                }
                else
                {
                    // Only this branch uses the column data type; a missing or short type list
                    // gives format 0.
                    style.Number = getStyleNumber(datatypes, column);
                }

                var cell = cells.GetCell(row, column);
                cell.Value = data[column];

                if(cell.Value != null)
                {
                    // Empty JSON objects or arrays render as blank cells.
                    if (cell.Value.Equals("{}") || cell.Value.Equals("[]"))
                        cell.Value = "";
                }
                style.IsTextWrapped = isMultiline;
                cell.SetStyle(style);
            }

            return data;
        }

        /// <summary>
        /// Evaluates if the cells are being auto fitted
        /// </summary>
        /// <returns>true if cells are going to be auto-fitted</returns>
        public static bool IsAutofitEnabled()
        {
            return CSettingsFactory.Settings.GetValue("PRF_AutoFitExcelColumns", true);
        }

        /// <summary>
        /// Gets the style to use in a data type
        /// </summary>
        /// <param name="datatypes">Data types</param>
        /// <param name="position">Position to read</param>
        /// <returns>Style number type</returns>
        private static int getStyleNumber(List<EDataType> datatypes, int position)
        {
            int styleNumber = 0;

            // Positions beyond the type list fall back to the general format 0.
            if (datatypes != null && datatypes.Count > position)
            {
                EDataType columnDataType = datatypes[position];
                switch (columnDataType)
                {
                    case EDataType.Money:
                    case EDataType.Decimal:
                    case EDataType.Float:
                    case EDataType.Int:
                        // Built-in number format indexes of the spreadsheet library, chosen per
                        // data type.
                        styleNumber = 1;
                        break;
                    case EDataType.SmallInt:
                    case EDataType.Time:
                    case EDataType.BigInt:
                    case EDataType.RadioButtonIndex:
                        styleNumber = 4;
                        break;
                    case EDataType.DateTime:
                        styleNumber = 8;
                        break;
                    case EDataType.Timestamp:
                        styleNumber = 14;
                        break;
                    default:
                        styleNumber = 0;
                        break;
                }
            }

            //Return data
            return styleNumber;
        }

        /// <summary>
        /// Gets DataTable from Byte Array
        /// </summary>
        /// <param name="oFileData">Byte array file</param>
        /// <param name="iSheetId">Sheet position</param>
        /// <returns></returns>
        public DataTable GetDataTableFromWorkSheet(sbyte[] oFileData, int iSheetId)
        {
            DataTable dtExcel = null;
            try
            {
                // sbyte and byte have the same size, so a raw block copy reinterprets the bytes.
                byte[] bBytes = new byte[oFileData.Length];
                Buffer.BlockCopy(oFileData, 0, bBytes, 0, oFileData.Length);
                //Get ByteArray for File
                MemoryStream fWriter = new MemoryStream(bBytes);

                // An out-of-range sheet index throws and is reported through the error table
                // below.
                Worksheet objSheet = new Workbook(fWriter).Worksheets[iSheetId];

                // The first row is used as column names; the range covers every used cell.
                dtExcel = objSheet.Cells.ExportDataTable(0, 0, objSheet.Cells.MaxRow + 1, objSheet.Cells.MaxColumn + 1, true);

                fWriter.Close();
            }
            catch (Exception e)
            {
                // Failures are not thrown; callers get a one-column "Error" table holding the
                // message, so they must check for it.
                dtExcel = new DataTable();
                DataColumn oColumn = new DataColumn("Error");
                dtExcel.Columns.Add(oColumn);
                DataRow newDataRow = dtExcel.NewRow();
                newDataRow[0] = e.Message;
                dtExcel.Rows.Add(newDataRow);
            }

            return dtExcel;
        }

        /// <summary>
        /// Converts to a string and Gets a DataTable from Byte Array
        /// </summary>
        /// <param name="oFileData">Byte array file</param>
        /// <param name="iSheetId">Sheet position</param>
        /// <returns></returns>
        public DataTable GetDataTableFromWorkSheetAsString(sbyte[] oFileData, int iSheetId)
        {
            DataTable dtExcel = null;
            try
            {
                byte[] bBytes = new byte[oFileData.Length];
                Buffer.BlockCopy(oFileData, 0, bBytes, 0, oFileData.Length);
                //Get ByteArray for File
                MemoryStream fWriter = new MemoryStream(bBytes);

                Worksheet objSheet = new Workbook(fWriter).Worksheets[iSheetId];

                // Same as GetDataTableFromWorkSheet, but every cell is exported as text.
                dtExcel = objSheet.Cells.ExportDataTableAsString(0, 0, objSheet.Cells.MaxRow + 1, objSheet.Cells.MaxColumn + 1, true);

                fWriter.Close();
            }
            catch (Exception e)
            {
                // Same error table shape as GetDataTableFromWorkSheet.
                dtExcel = new DataTable();
                dtExcel.Columns.Add(new DataColumn("Error"));
                DataRow newDataRow = dtExcel.NewRow();
                newDataRow[0] = e.Message;
                dtExcel.Rows.Add(newDataRow);
            }

            return dtExcel;
        }
    }
}
