/*
 * Builds an XLSX sheet for the stopwatch summary report, with one row per stopwatch under a
 * localized header in A1 to I1. GetFile takes a StopwatchSummaryModel from the instance Facade
 * returns for ReportName. For each item it writes the name, count, SLA, minimum, maximum and
 * average duration, standard deviation, on time and overdue. The SLA and the three durations are
 * SlaModel values that GetNormalizedModel turns into text, and the other values are passed as they
 * are.
 */
using PrireNor.Defs;
using Prirenor.Injection.Factories;
using PrireNor.Analysis.ClientFacade.Reports.Transactional.EmbeddedProcesses;
using PrireNor.PAL.XPath.FileManager;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    ///     Builds the Excel file of the stopwatch summary report
    /// </summary>
    internal class SensorStopwatchSummaryExcelFile : ExcelFileBase, IExcelFile
    {
        /// <summary>
        /// Lookup key for Facade.GetInstance. GetFile casts the result to StopwatchSummaryModel.
        /// </summary>
        private const string ReportName = "Sensors.Stopwatch.CycleTimeSummary";
        private LocalizationManager localizationMan;

        public SensorStopwatchSummaryExcelFile(Transactional.IQueryResolverFacade facade, IEmbeddedProcessesQueryResolverFacade embeddedProcessesQueryResolverFacade)
            : base(facade, embeddedProcessesQueryResolverFacade)
        {
            localizationMan = new LocalizationManager();
        }

        /// <summary>
        /// The nine titles in A1 to I1 line up with data indexes 0 to 8 in GetFile.
        /// </summary>
        private void SetTitles(Aspose.Cells.Worksheet sheet)
        {
            //Titles of column
            SetCellContent(sheet, "A1", localizationMan.GetLabelResource("BAM_ExcelFile_StopwatchName"), TitleStyle);
            SetCellContent(sheet, "B1", localizationMan.GetLabelResource("BAM_ExcelFile_Counts"), TitleStyle);
            SetCellContent(sheet, "C1", localizationMan.GetLabelResource("BAM_ExcelFile_SLA"), TitleStyle);
            SetCellContent(sheet, "D1", localizationMan.GetLabelResource("BAM_ExcelFile_MinDuration"), TitleStyle);
            SetCellContent(sheet, "E1", localizationMan.GetLabelResource("BAM_ExcelFile_MaxDuration"), TitleStyle);
            SetCellContent(sheet, "F1", localizationMan.GetLabelResource("BAM_ExcelFile_AverageDuration"), TitleStyle);
            SetCellContent(sheet, "G1", localizationMan.GetLabelResource("BAM_ExcelFile_StandardDeviation"), TitleStyle);
            SetCellContent(sheet, "H1", localizationMan.GetLabelResource("BAM_ExcelFile_OnTime"), TitleStyle);
            SetCellContent(sheet, "I1", localizationMan.GetLabelResource("BAM_ExcelFile_Overdue"), TitleStyle);
        }

        /// <summary>
        /// Concatenates days, hours and minutes into one string, so Day 2, Hours 5 and Minutes 30
        /// give "2d 5h:30m". A null model throws NullReferenceException.
        /// </summary>
        private string GetNormalizedModel(SlaModel model)
        {
            var value = string.Empty;

            value += model.Day + "d ";
            value += model.Hours + "h:";
            value += model.Minutes + "m";

            return value;
        }

        public byte[] GetFile(FilterParameter filters, ICredential credential)
        {
            // This is an explicit cast, so data of another model type throws InvalidCastException.
            var data = (StopwatchSummaryModel)Facade.GetInstance(ReportName).GetData(filters, credential);

            var workbook = SaveExcelOutputUtil.BuildExcelXLSXWorkbook();
            var sheet = workbook.Worksheets[0];
            sheet.Name = "Stopwatch Summmary";
            SetColumnsWidth(sheet, new[] { 20, 10, 10, 15, 15, 15, 15, 15 });

            SetTitles(sheet);
            // Index 1 is the sheet row under the header, because rows are zero-based.
            var row = 1;
            // The loop runs over data.List rather than an Items property. An empty list leaves
            // only the header, and a null list throws NullReferenceException.
            foreach (var item in data.List)
            {
                Aspose.Cells.Row dataRow = sheet.Cells.Rows[row];

                SetCellContent(dataRow, 0, item.Name, DataStyle);
                SetCellContent(dataRow, 1, item.Counts, DataStyle);
                // Cells at indexes 2 to 5 receive strings built by GetNormalizedModel, not the
                // SlaModel values themselves.
                SetCellContent(dataRow, 2, GetNormalizedModel(item.Sla), DataStyle);
                SetCellContent(dataRow, 3, GetNormalizedModel(item.MinDuration), DataStyle);
                SetCellContent(dataRow, 4, GetNormalizedModel(item.MaxDuration), DataStyle);
                SetCellContent(dataRow, 5, GetNormalizedModel(item.AverageDuration), DataStyle);
                // Standard deviation is passed as it is, not formatted like the durations beside
                // it.
                SetCellContent(dataRow, 6, item.StandardDeviation, DataStyle);
                SetCellContent(dataRow, 7, item.OnTime, DataStyle);
                SetCellContent(dataRow, 8, item.Overdue, DataStyle);
                
                row++;
            }

            return SaveExcelOutputUtil.GetExcelXLSXFileBytes(workbook);

        }
    }
}
