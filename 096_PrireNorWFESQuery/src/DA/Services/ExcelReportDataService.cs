using Prirenor.DA;

namespace PrireNor.WFES.Query.DA.Services
{
    /// <summary>
    /// Builds SQL that copies a query into a table and then reads it back ordered; dataProvider is
    /// not used by the shown subclasses.
    /// </summary>
    internal abstract class ExcelReportDataService
    {
        /// <summary>
        /// Creates a temporal table for detailed reports in excel
        /// </summary>
        /// <param name="dataProvider">The data provider</param>
        /// <param name="tmpNameTable">Name of the table tmp.</param>
        /// <param name="sbSQL">The query</param>
        /// <param name="orderBy">To order by</param>
        public abstract string CreateTemporalTable(IDataProvider dataProvider, string tmpNameTable, string sbSQL,
            string orderBy);
    }
}
