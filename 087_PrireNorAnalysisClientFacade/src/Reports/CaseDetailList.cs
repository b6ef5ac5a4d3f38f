/*
 * Builds the header list and row list of a case-only detail list from the case table of a query
 * DataSet, using the base class helpers, and never reads a task table. Headers are kept only when
 * their column is visible and are then renumbered by position. Rows come from the column-order
 * overload of GetCaseRows, which merges consecutive rows for the same case.
 */
#region

using System.Collections.Generic;
using System.Data;
using PrireNor.WFES.Query;

#endregion

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class CaseDetailList : DetailListTypeBase, IDetailListType
    {
        #region IDetailListType Members

        /// <summary>
        ///     Gets the model headers.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public IEnumerable<DetailListHeaders> GetModelHeaders(DataSet data)
        {
            var headers = new List<DetailListHeaders>();

            DataTable caseTable = data.Tables[QueryConsts.CaseTable];

            // Add case headers
            headers.AddRange(GetHeadersFromTable(caseTable, false));
            // Order is overwritten with the 1-based position, so the output order read from the
            // column is discarded. For example, three visible columns become 1, 2 and 3 in table
            // column order.
            for (int index = 0; index < headers.Count; index++)
            {
                headers[index].Order = index + 1;
            }

            return headers;
        }

        /// <summary>
        ///     Gets the model cells.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public IEnumerable<DetailListRow> GetModelRows(DataSet data)
        {
            var rows = new List<DetailListRow>();


            DataTable caseTable = data.Tables[QueryConsts.CaseTable];

            // Each returned row stands for a run of consecutive source rows sharing one idCase,
            // and each of its cells holds one value per merged source row.
            rows.AddRange(GetCaseRows(caseTable));

            return rows;
        }

        #endregion
    }
}
