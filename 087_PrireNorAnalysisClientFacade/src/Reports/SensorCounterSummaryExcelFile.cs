/*
 * Builds an XLSX sheet for the counter summary report, with each counter's name and instance
 * count. When the sensor filter is case based, it also adds total cases and the percentage of
 * total cases. GetFile reads filters.ReportFilters.Sensor.CaseBased for the column widths, passes
 * it to SetTitles for the header, and checks it again for every row, so the header and the data
 * columns follow the same flag.
 */
using System;
using PrireNor.Defs;
using Prirenor.Injection.Factories;
using PrireNor.Analysis.ClientFacade.Reports.Transactional;
using PrireNor.Analysis.ClientFacade.Reports.Transactional.EmbeddedProcesses;
using PrireNor.PAL.XPath.FileManager;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    ///     Builds the Excel file of the counter summary report
    /// </summary>
    internal class SensorCounterSummaryExcelFile : ExcelFileBase, IExcelFile
    {
        /// <summary>
        /// Lookup key for Facade.GetInstance. GetFile casts the result to CounterSummaryModel.
        /// </summary>
        private const string ReportName = "Sensors.Process.CounterSummary";
        private LocalizationManager localizationMan;

        public SensorCounterSummaryExcelFile(Transactional.IQueryResolverFacade facade, IEmbeddedProcessesQueryResolverFacade embeddedProcessesQueryResolverFacade)
            : base(facade, embeddedProcessesQueryResolverFacade)
        {
            localizationMan = new LocalizationManager();
        }

        /// <summary>
        /// C1 and D1 get titles only when isCaseBased is true, which matches the extra cells
        /// GetFile writes at indexes 2 and 3.
        /// </summary>
        private void SetTitles(Aspose.Cells.Worksheet sheet, Boolean isCaseBased)
        {
            //Titles of column
            SetCellContent(sheet, "A1", localizationMan.GetLabelResource("BAM_ExcelFile_CounterName"), TitleStyle);
            SetCellContent(sheet, "B1", localizationMan.GetLabelResource("BAM_ExcelFile_CaseCounts"), TitleStyle);

            if (isCaseBased)
            {
                SetCellContent(sheet, "C1", localizationMan.GetLabelResource("BAM_ExcelFile_TotalCases"), TitleStyle);
                SetCellContent(sheet, "D1", localizationMan.GetLabelResource("BAM_ExcelFile_PercentageTotalCases"), TitleStyle);
            }
        }

        public byte[] GetFile(FilterParameter filters, ICredential credential)
        {
            // This is an explicit cast, so data of another model type throws InvalidCastException
            // here.
            var data = (CounterSummaryModel)Facade.GetInstance(ReportName).GetData(filters, credential);

            var workbook = SaveExcelOutputUtil.BuildExcelXLSXWorkbook();
            var sheet = workbook.Worksheets[0];
            sheet.Name = "Counter Summmary";
            // The case-based layout gets four widths for columns A to D, and the other layout gets
            // two. A null ReportFilters or Sensor throws NullReferenceException at this point.
            SetColumnsWidth(sheet, filters.ReportFilters.Sensor.CaseBased ? new[] { 30, 15, 15, 30 } : new[] { 30, 15 });

            SetTitles(sheet, filters.ReportFilters.Sensor.CaseBased);
            // Index 1 is the second sheet row, just under the header.
            var row = 1;
            foreach (var item in data.Items)
            {
                Aspose.Cells.Row dataRow = sheet.Cells.Rows[row];

                SetCellContent(dataRow, 0, item.Name, DataStyle);
                SetCellContent(dataRow, 1, item.Instances, DataStyle);

                // This must use the same flag as the header and widths. Otherwise, values would
                // appear under untitled columns or titles would sit over empty ones.
                if (filters.ReportFilters.Sensor.CaseBased)
                {
                    SetCellContent(dataRow, 2, item.Cases, DataStyle);
                    SetCellContent(dataRow, 3, item.Percentage, DataStyle);
                }

                row++;
            }

            return SaveExcelOutputUtil.GetExcelXLSXFileBytes(workbook);

        }
    }
}
