/*
 * Builds an XLSX workbook with one sheet listing, for each item, the user, process and task
 * together with on time, at risk and overdue figures. GetFile casts the data from the instance
 * Facade returns for ReportName to a ResourceUserModel. SetTitles writes a localized header into
 * A1 to F1, and the loop then writes one row per item directly below it.
 */
using PrireNor.Defs;
using Prirenor.Injection.Factories;
using PrireNor.Analysis.ClientFacade.Reports.Transactional.EmbeddedProcesses;
using PrireNor.PAL.XPath.FileManager;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    ///     Builds the Excel file of the resource per team member report
    /// </summary>
    internal class BamResourceMyTeamExcelFiles : ExcelFileBase, IExcelFile
    {
        /// <summary>
        /// Lookup key for Facade.GetInstance. The data it returns is cast to ResourceUserModel in
        /// GetFile.
        /// </summary>
        private const string ReportName = "BAM.Resource.User";
        private LocalizationManager localizationMan;

        public BamResourceMyTeamExcelFiles(Transactional.IQueryResolverFacade facade, IEmbeddedProcessesQueryResolverFacade embeddedProcessesQueryResolverFacade)
            : base(facade, embeddedProcessesQueryResolverFacade)
        {
            localizationMan = new LocalizationManager();
        }

        private void SetTitles(Aspose.Cells.Worksheet sheet)
        {
            //Titles of column
            SetCellContent(sheet, "A1", localizationMan.GetLabelResource("BAM_ExcelFile_UserName"), TitleStyle);
            SetCellContent(sheet, "B1", localizationMan.GetLabelResource("BAM_ExcelFile_Process"), TitleStyle);
            SetCellContent(sheet, "C1", localizationMan.GetLabelResource("BAM_ExcelFile_Task"), TitleStyle);
            SetCellContent(sheet, "D1", localizationMan.GetLabelResource("BAM_ExcelFile_OnTime"), TitleStyle);
            SetCellContent(sheet, "E1", localizationMan.GetLabelResource("BAM_ExcelFile_OnRisk"), TitleStyle);
            SetCellContent(sheet, "F1", localizationMan.GetLabelResource("BAM_ExcelFile_Overdue"), TitleStyle);
        }

        public byte[] GetFile(FilterParameter filters, ICredential credential)
        {
            // This is an explicit cast, so data of another model type throws InvalidCastException
            // before the workbook is created.
            var data = (ResourceUserModel)Facade.GetInstance(ReportName).GetData(filters, credential);

            var workbook = SaveExcelOutputUtil.BuildExcelXLSXWorkbook();
            var sheet = workbook.Worksheets[0];
            sheet.Name = "BAM Resource My team";
            SetColumnsWidth(sheet, new[] { 30, 30, 30 });
            SetTitles(sheet);

            // Row indexes are zero-based, so index 1 is the second sheet row, just under the
            // header in row 1. For example, the third item goes to index 3, which is sheet row 4.
            var row = 1;
            // An empty Items list yields a file with only the header row. A null Items throws
            // NullReferenceException.
            foreach (var item in data.Items)
            {
                Aspose.Cells.Row dataRow = sheet.Cells.Rows[row];

                // Column indexes 0 to 5 line up with header cells A to F, so this order must match
                // SetTitles.
                SetCellContent(dataRow, 0, item.FullName, DataStyle);
                SetCellContent(dataRow, 1, item.ProcessName, DataStyle);
                SetCellContent(dataRow, 2, item.TaskName, DataStyle);
                SetCellContent(dataRow, 3, item.OnTime, DataStyle);
                SetCellContent(dataRow, 4, item.OnRisk, DataStyle);
                SetCellContent(dataRow, 5, item.Overdue, DataStyle);
                
                row++;
            }

            return SaveExcelOutputUtil.GetExcelXLSXFileBytes(workbook);
        }
    }
}
