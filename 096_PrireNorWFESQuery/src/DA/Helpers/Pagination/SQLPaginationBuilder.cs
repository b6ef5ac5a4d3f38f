/*
 * Pages later SQL Server queries with OFFSET/FETCH, builds the separate count query, and adds the
 * window count column used for late counting.
 */
using PrireNor.Web.Interfaces.QueryEngine.Model;
using Prirenor.DA;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace PrireNor.WFES.Query.DA.Helpers.Pagination
{
  internal class SQLPaginationBuilder:PaginationBuilder
    {
        private const string PAGINATION_QUERY_FORMAT = "{0} OFFSET {1} ROWS FETCH NEXT {2} ROWS ONLY";

        #region Public Methods

        internal static string BuildSQLPaginationQuery(double page, int pageSize, string sSQL)
        {
            if (string.IsNullOrEmpty(sSQL))
                return string.Empty;

            var formattedSql = AddSQLLimitFragment(sSQL);
            // Page 3 with size 20 gives OFFSET 40 ROWS FETCH NEXT 20 ROWS ONLY; SQL Server accepts
            // this only when sSQL already ends in ORDER BY.
            double offset = Math.Round((page - 1) * pageSize);

            var paginationSQL = string.Format(PAGINATION_QUERY_FORMAT, formattedSql, offset, pageSize);

            return paginationSQL;
        }

        internal static int ExecuteCountQuerySQL(IDataProvider dataProvider, StringBuilder sbSQL, List<SQLQueryParam> m_arrSQLParam)
        {
            var selectCount = string.Empty;
            var originalSql = sbSQL.ToString();

            // The count rewrite runs on the original casing, so only an uppercase leading "SELECT
            // *" becomes a count; the ") A" trim then cuts the trailing text after the derived
            // table.
            selectCount = AddCountFragment(originalSql);
            selectCount = Regex.Replace(selectCount.ToUpper(), @"\) A .*", " ) A");
            selectCount = AddSQLLimitFragment(selectCount);

            return ExecuteCountQuery(dataProvider, originalSql, selectCount, m_arrSQLParam);
        }

        internal static string AddCountOverFragmentSQL(string sSQL)
        {
            // COUNT(1) OVER () is computed before OFFSET/FETCH, so each returned row carries the
            // full result total under LATE_COUNT_COLUMN_NAME.
            return Regex.Replace(sSQL, @"(^SELECT){1}", "SELECT COUNT(1) OVER () COUNTBIZAGI,");
        }

        private static string AddSQLLimitFragment(string sSQL)
        {
            return sSQL.Replace("{TOP}", "TOP " + MAX_ROWS_ALLOWED);
        }
        #endregion
    }
}
