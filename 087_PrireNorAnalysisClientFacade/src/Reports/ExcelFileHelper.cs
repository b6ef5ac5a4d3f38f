/*
 * Builds the detail-list Excel workbook and returns it as XLSX bytes. The data set is first
 * prepared, then a file-type writer is picked according to whether a task table is present. That
 * writer supplies the column widths, the column titles and the data rows. This class sizes the
 * columns and writes the title row, using a localized label wherever a resource exists.
 */
using System.Data;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using PrireNor.PAL.XPath.FileManager;
using PrireNor.WFES.Query;
using Aspose.Cells;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    [DefaultInterfaceImplementation(LifetimeScope= LifetimeScopeType.Singleton)]
    class ExcelFileHelper : IExcelFileHelper
    {
        private readonly ICaseListHelper _caseListHelper;
        private readonly ExcelColumnGenerator _columnGenerator;
        private readonly DatasetHelper _datasetHelper;
        private readonly IExcelFileTypeFactory _excelFileTypeFactory;
        private readonly ICellStyle _cellStyle;
        private LocalizationManager localizationMan;

        public ExcelFileHelper(ICaseListHelper caseListHelper, IExcelFileTypeFactory excelFileTypeFactory,
                               ICellStyle cellStyle)
        {
            // The license call runs in the constructor, so it happens before this instance builds
            // any workbook.
            Prirenor.UtilCommon.Licenses.LicenseManager.Instance.LicenseDocumentGeneratorComponent();
            _columnGenerator = new ExcelColumnGenerator();
            _datasetHelper = new DatasetHelper();
            _caseListHelper = caseListHelper;
            _excelFileTypeFactory = excelFileTypeFactory;
            _cellStyle = cellStyle;
            localizationMan = new LocalizationManager();
        }

        public byte[] GetDetailLisExcelFile(DataSet data, string reportName)
        {
            // These preparation steps run on the data set before the file type is chosen and
            // before the writer reads it, so the writer sees their result.
            _datasetHelper.AddGridColumns(data);
            _caseListHelper.PostProcessDataTable(data);

            // The second argument is true only when the data set contains the task table; the
            // returned key picks the writer from the file-type factory.
            var fileType = _caseListHelper.CaseListType(reportName, data.Tables[QueryConsts.TaskTable] != null);

            var excelFileType = _excelFileTypeFactory.GetInstance(fileType);

            var excel = SaveExcelOutputUtil.BuildExcelXLSXWorkbook();

            var sheet = excel.Worksheets[0];
            sheet.Name = "Detail List";

            // The length of the width array is the column count passed to SetColumnsNames.
            var totalColumnWidths = excelFileType.PrepareColumnsWidth(data);

            SetColumnsWidth(sheet, totalColumnWidths);

            var visibleTitles = excelFileType.SetColumnsNames(data, totalColumnWidths.Length);

            //Writes the titles of Each column
            SetTitles(sheet, true, visibleTitles, "A");

            // The titles occupy row 1, starting at column A, so the writer's data rows go below
            // them.
            excelFileType.SetRows(sheet, data);

            return SaveExcelOutputUtil.GetExcelXLSXFileBytes(excel);
        }

        public void SetCellContent(Worksheet sheet, string position, object value, Style style)
        {
            var cell = sheet.Cells[position];
            cell.PutValue(value);
            cell.SetStyle(style);
        }

        public void SetCellContent(Row row, int position, object value, Style style)
        {
            var cell = row[position];
            cell.PutValue(value);
            cell.SetStyle(style);
        }

        public void SetColumnsWidth(Worksheet sheet, int[] widths)
        {
            // Width index c maps to the zero-based worksheet column c, so widths[0] sizes column
            // A.
            for (var c = 0; c < widths.Length; c++)
                sheet.Cells.Columns[c].Width = widths[c];
        }

        /// <summary>
        /// When horizontalTitles is false, nothing is written. Otherwise every title goes into row
        /// 1: the first at startColumn, and each later one in the column the generator produces
        /// from the previous column.
        /// </summary>
        public void SetTitles(Worksheet sheet, bool horizontalTitles, string[] titles, string startColumn)
        {
            if (!horizontalTitles)
                return;

            const string rowPos = "1";

            var currentColumn = startColumn;

            for (var i = 0; i < titles.Length; i++)
            {
                if (i == 0)
                {
                    // A null title is written as is. Otherwise, the label resource named
                    // ColHeader_ plus the upper-cased title replaces it when that resource exists;
                    // for example, the title status looks up ColHeader_STATUS. The raw title is
                    // the fallback.
                    if (titles[i] == null)
                    {
                        SetCellContent(sheet, startColumn + rowPos, titles[i], _cellStyle.GetTitleStyle());
                    }
                    else if (localizationMan.GetLabelResource("ColHeader_" + titles[i].ToUpper()) == null)
                    {
                        SetCellContent(sheet, startColumn + rowPos, titles[i], _cellStyle.GetTitleStyle());
                    }
                    else
                    {
                        SetCellContent(sheet, startColumn + rowPos, localizationMan.GetLabelResource("ColHeader_" + titles[i].ToUpper()), _cellStyle.GetTitleStyle());
                    }
                }
                else
                {
                    currentColumn = _columnGenerator.GetNextStringSequence(currentColumn);

                    if (titles[i] == null)
                    {
                        SetCellContent(sheet, currentColumn + rowPos, titles[i], _cellStyle.GetTitleStyle());
                    }
                    else if (localizationMan.GetLabelResource("ColHeader_" + titles[i].ToUpper()) == null)
                    {
                        SetCellContent(sheet, currentColumn + rowPos, titles[i], _cellStyle.GetTitleStyle());
                    }
                    else
                    {
                        SetCellContent(sheet, currentColumn + rowPos, localizationMan.GetLabelResource("ColHeader_" + titles[i].ToUpper()), _cellStyle.GetTitleStyle());
                    }
                }
            }
        }
    }
}
