using Prirenor.DA;

namespace PrireNor.WFES.Query.DA.Services
{
    internal class OracleDataService : ExcelReportDataService
    {
        public override string CreateTemporalTable(IDataProvider dataProvider, string tmpNameTable, string sbSQL, string orderBy)
        {
            //Generates a get query            
            var sgetQuery = string.Format("select * from {0} {1}", tmpNameTable, orderBy);

            //Generates a query to create the temporal table
            var sCreate = string.Format("SELECT * INTO {0} FROM ( {1} ) ABC", tmpNameTable, sbSQL);

            // Same text as the SQL Server service; SELECT INTO a new table is SQL Server syntax.
            return string.Format("{0} ; {1} ", sCreate, sgetQuery);
        }
    }
}
