using System;
using System.Collections.Generic;
using PrireNor.WFES.Query;
using System.Data;

namespace PrireNor.WFES.Query.Facade
{
    /// <summary>
    /// Handles raw query data to build an object model that facilitates access to results.
    /// </summary>
    public class CasesQueryResultHandler : QueryResultsHandler
    {
        /// <summary>
        /// Initializes an instance of <see cref="QueryResultsHandler"/>
        /// </summary>
        /// <param name="ds">Dataset of results returned by a query processor.</param>
        /// <param name="wiquery">Tasks of type Work Item description.</param>
        /// <param name="pageSize">Max ammount of results to return per page</param>
        /// <param name="columnsMetadata">The additional result metadata.</param>
        public CasesQueryResultHandler(DataSet ds, PrireNor.WFES.Query.IQueryOutputResults wiquery, int? pageSize, List<QueryColumnResultMetadata> columnsMetadata)
            : base(ds, wiquery, pageSize, columnsMetadata) { }

        /// <summary>
        /// Returns the values of the row whose idcase matches; any failure, including no match, is
        /// raised as an ApplicationException that carries the id.
        /// </summary>
        public List<object> GetCaseData(int idCase)
        {
            List<object> rowData = null;
            try
            {
                // find row to retrieve the information from
                DataRow row = base.Data.Tables[0].Select("idcase=" + idCase)[0];

                rowData = GetRowData(row);
            }
            catch
            {
                throw new ApplicationException("Unable to find case information. idCase: " + idCase);
            }

            return rowData;
        }
    }
}
