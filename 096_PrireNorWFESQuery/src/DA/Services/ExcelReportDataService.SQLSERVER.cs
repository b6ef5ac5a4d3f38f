/*
 * Produces the SQL Server script that copies a query's rows into a new table and reads them back.
 */
using Prirenor.DA;

namespace PrireNor.WFES.Query.DA.Services
{
    internal class SqlDataService : ExcelReportDataService
    {
        public override string CreateTemporalTable(IDataProvider dataProvider, string tmpNameTable, string sbSQL, string orderBy)
        {            
            //Generates a get query            
            var sgetQuery = string.Format("select * from {0} {1}", tmpNameTable, orderBy);

            //Generates a query to create the temporal table
            var sCreate = string.Format("SELECT * INTO {0} FROM ( {1} ) ABC", tmpNameTable, sbSQL);

            // Two statements separated by ";": SELECT INTO builds the table from the query wrapped
            // as derived table ABC, then a select reads it with orderBy appended.
            return string.Format("{0} ; {1} ", sCreate, sgetQuery);
        }
    }
}
