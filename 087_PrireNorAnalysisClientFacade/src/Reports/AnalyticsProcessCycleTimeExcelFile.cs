/*
 * Builds an XLSX workbook with one sheet of five label/value rows for the process cycle time
 * summary. GetFile gets a CycleTimeModel from the resolver found under ReportName. SetTitles
 * writes localized labels into A1 to A5, then the fields of the model's SummaryTable go into B1 to
 * B5, so each value sits in the same row as its label.
 */
using PrireNor.Defs;
using PrireNor.Analysis.ClientFacade.Reports.Transactional.EmbeddedProcesses;
using PrireNor.PAL.XPath.FileManager;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    ///     Builds the Excel file of the process cycle time summary report
    /// </summary>
    internal class AnalyticsProcessCycleTimeExcelFile : ExcelFileBase, IExcelFile
    {
        /// <summary>
        /// Key passed to GetQueryResolver. GetFile casts the returned data to CycleTimeModel.
        /// </summary>
        private const string ReportName = "Analytics.Process.CycleTimeSummary";
        private LocalizationManager localizationMan;

        public AnalyticsProcessCycleTimeExcelFile(Transactional.IQueryResolverFacade facade, IEmbeddedProcessesQueryResolverFacade embeddedProcessesQueryResolverFacade)
            : base(facade, embeddedProcessesQueryResolverFacade)
        {
            localizationMan = new LocalizationManager();
        }

        private void SetTitles(Aspose.Cells.Worksheet sheet)
        {
            //Titles of column
           SetCellContent(sheet, "A1", localizationMan.GetLabelResource("BAM_ExcelFile_Cases"), TitleStyle);
            SetCellContent(sheet, "A2", localizationMan.GetLabelResource("BAM_ExcelFile_AverageDuration"), TitleStyle);
            SetCellContent(sheet, "A3", localizationMan.GetLabelResource("BAM_ExcelFile_ExpectedDuration"), TitleStyle);
            SetCellContent(sheet, "A4", localizationMan.GetLabelResource("BAM_ExcelFile_StandardDeviation"), TitleStyle);
            SetCellContent(sheet, "A5", localizationMan.GetLabelResource("BAM_ExcelFile_CasesOnTime"), TitleStyle);
        }

        public byte[] GetFile(FilterParameter filters, ICredential credential)
        {
            // This is an explicit cast, so a different model type throws InvalidCastException
            // here.
            var data = (CycleTimeModel)GetQueryResolver(ReportName).GetData(filters, credential);

            var workbook = SaveExcelOutputUtil.BuildExcelXLSXWorkbook();
            var sheet = workbook.Worksheets[0];
            sheet.Name = "Analytics Cycle Time";
            SetColumnsWidth(sheet, new[] { 30 });
            SetTitles(sheet);

            // Only the SummaryTable part of the model is exported. If SummaryTable is null, the
            // first property read below throws NullReferenceException.
            CycleTimeSummary model = data.SummaryTable;
            // Cells B1 to B5 must stay in step with A1 to A5 in SetTitles. Moving one row without
            // the other puts a value beside the wrong label.
            SetCellContent(sheet, "B1", model.ClosedCases, DataStyle);
            SetCellContent(sheet, "B2", model.AverageDuration, DataStyle);
            SetCellContent(sheet, "B3", model.ExpectedDuration, DataStyle);
            SetCellContent(sheet, "B4", model.StardardDeviation, DataStyle);
            SetCellContent(sheet, "B5", model.TotalAccomplishedCases, DataStyle);

            return SaveExcelOutputUtil.GetExcelXLSXFileBytes(workbook);

        }
    }
}
