/*
 * Builds an XLSX workbook with one sheet of four label/value rows for the process activity
 * summary. GetFile asks the resolver looked up under ReportName for an ActivitySummaryModel.
 * SetTitles writes localized labels into A1 to A4, and GetFile writes the matching values into B1
 * to B4 beside them before returning the saved bytes. Each instance creates its own
 * LocalizationManager in the constructor, and only SetTitles uses it.
 */
using PrireNor.Defs;
using PrireNor.Analysis.ClientFacade.Reports.Transactional.EmbeddedProcesses;
using PrireNor.PAL.XPath.FileManager;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    ///     Builds the Excel file of the process activity summary report
    /// </summary>
    internal class AnalyticsProcessActivityExcelFile : ExcelFileBase, IExcelFile
    {
        /// <summary>
        /// Key passed to GetQueryResolver. The cast in GetFile requires the resolver under this key
        /// to return an ActivitySummaryModel.
        /// </summary>
        private const string ReportName = "Analytics.Process.ActivitySummary";
        private LocalizationManager localizationMan;

        public AnalyticsProcessActivityExcelFile(Transactional.IQueryResolverFacade facade, IEmbeddedProcessesQueryResolverFacade embeddedProcessesQueryResolverFacade)
            : base(facade, embeddedProcessesQueryResolverFacade)
        {
            localizationMan = new LocalizationManager();
        }

        private void SetTitles(Aspose.Cells.Worksheet sheet)
        {
            //Titles of column
            SetCellContent(sheet, "A1", localizationMan.GetLabelResource("BAM_ExcelFile_NewCases"), TitleStyle);
            SetCellContent(sheet, "A2", localizationMan.GetLabelResource("BAM_ExcelFile_ClosedCases"), TitleStyle);
            SetCellContent(sheet, "A3", localizationMan.GetLabelResource("BAM_ExcelFile_AbortedCases"), TitleStyle);
            SetCellContent(sheet, "A4", localizationMan.GetLabelResource("BAM_ExcelFile_Effectiveness"), TitleStyle);
        }

        public byte[] GetFile(FilterParameter filters, ICredential credential)
        {
            // This is an explicit cast, so a resolver that returns another model type throws
            // InvalidCastException before any workbook is built.
            var data = (ActivitySummaryModel)GetQueryResolver(ReportName).GetData(filters, credential);

            var workbook = SaveExcelOutputUtil.BuildExcelXLSXWorkbook();
            var sheet = workbook.Worksheets[0];
            sheet.Name = "Analytics Process Activity";
            SetColumnsWidth(sheet, new[] { 30 });
            SetTitles(sheet);

            // Rows B1 to B4 pair with the labels in A1 to A4 from SetTitles, so the two must
            // change together.
            SetCellContent(sheet, "B1", data.NewCases, DataStyle);
            SetCellContent(sheet, "B2", data.ClosedCases, DataStyle);
            SetCellContent(sheet, "B3", data.AbortedCases, DataStyle);
            // Effectiveness is passed as a string with a percent sign appended, so 87 becomes
            // "87%".
            SetCellContent(sheet, "B4", data.Effectiveness + "%", DataStyle);

            return SaveExcelOutputUtil.GetExcelXLSXFileBytes(workbook);

        }
    }
}
