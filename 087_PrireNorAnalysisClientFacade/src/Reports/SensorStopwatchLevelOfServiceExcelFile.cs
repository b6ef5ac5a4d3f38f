/*
 * Builds an XLSX sheet for the stopwatch level of service report. Each stopwatch gets one row with
 * its name in column A and eight percentage cells in B to I, under localized duration-band titles
 * running from less than one day to more than six days. GetFile takes a LevelOfServiceModel from
 * the instance Facade returns for ReportName, writes the header through SetTitles, and then writes
 * one data row per item.
 */
using PrireNor.Defs;
using Prirenor.Injection.Factories;
using PrireNor.Analysis.ClientFacade.Reports.Transactional.EmbeddedProcesses;
using PrireNor.PAL.XPath.FileManager;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    ///     Builds the Excel file of the stopwatch level of service report
    /// </summary>
    internal class SensorStopwatchLevelOfServiceExcelFile : ExcelFileBase, IExcelFile
    {
        /// <summary>
        /// Lookup key for Facade.GetInstance. GetFile casts its data to LevelOfServiceModel.
        /// </summary>
        private const string ReportName = "Sensors.Stopwatch.LevelOfService";
        private LocalizationManager localizationMan;

        public SensorStopwatchLevelOfServiceExcelFile(Transactional.IQueryResolverFacade facade, IEmbeddedProcessesQueryResolverFacade embeddedProcessesQueryResolverFacade)
            : base(facade, embeddedProcessesQueryResolverFacade)
        {
            localizationMan = new LocalizationManager();
        }

        /// <summary>
        /// The eight band titles B1 to I1 pair by position with item.Values[0] to item.Values[7],
        /// which GetFile writes.
        /// </summary>
        private void SetTitles(Aspose.Cells.Worksheet sheet)
        {
            //Titles of column
            SetCellContent(sheet, "A1", localizationMan.GetLabelResource("BAM_ExcelFile_Stopwatch"), TitleStyle);
            SetCellContent(sheet, "B1", localizationMan.GetLabelResource("BAM_ExcelFile_LessOneDay"), TitleStyle);
            SetCellContent(sheet, "C1", localizationMan.GetLabelResource("BAM_ExcelFile_OneDay"), TitleStyle);
            SetCellContent(sheet, "D1", localizationMan.GetLabelResource("BAM_ExcelFile_TwoDays"), TitleStyle);
            SetCellContent(sheet, "E1", localizationMan.GetLabelResource("BAM_ExcelFile_ThreeDays"), TitleStyle);
            SetCellContent(sheet, "F1", localizationMan.GetLabelResource("BAM_ExcelFile_FourDays"), TitleStyle);
            SetCellContent(sheet, "G1", localizationMan.GetLabelResource("BAM_ExcelFile_FiveDays"), TitleStyle);
            SetCellContent(sheet, "H1", localizationMan.GetLabelResource("BAM_ExcelFile_SixDays"), TitleStyle);
            SetCellContent(sheet, "I1", localizationMan.GetLabelResource("BAM_ExcelFile_MoreSixDays"), TitleStyle);

        }

        public byte[] GetFile(FilterParameter filters, ICredential credential)
        {
            // This is an explicit cast, so a different model type throws InvalidCastException.
            var data = (LevelOfServiceModel)Facade.GetInstance(ReportName).GetData(filters, credential);

            var workbook = SaveExcelOutputUtil.BuildExcelXLSXWorkbook();
            var sheet = workbook.Worksheets[0];
            sheet.Name = "Stopwatch Level Of Service";
            SetColumnsWidth(sheet, new[] { 20 });

            SetTitles(sheet);
            // Row indexes are zero-based, so the first stopwatch goes to sheet row 2.
            var row = 1;
            foreach (var item in data.Items)
            {
                Aspose.Cells.Row dataRow = sheet.Cells.Rows[row];

                SetCellContent(dataRow, 0, item.Name, DataStyle);

                for (var pos = 1; pos <= 8; pos++)
                {
                    SetCellContent(dataRow, pos, item.Values[pos - 1].Percentage + "%", DataStyle);
                }
                
                row++;
            }

            return SaveExcelOutputUtil.GetExcelXLSXFileBytes(workbook);

        }
    }
}
