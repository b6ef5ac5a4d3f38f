/*
 * Wraps an Oracle query in a ROWNUM subquery so that a page of rows, or a capped row count, can be
 * selected. AddLimitFragment does the wrapping, and the callers append the range condition.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using Prirenor.DA;

namespace PrireNor.WFES.Query.DA.Helpers.Pagination
{
    /// <summary>
    /// Contains Oracle methods for Pagination
    /// </summary>
    internal class OraclePaginationBuilder : PaginationBuilder
    {
        internal static string BuildOraclePaginationQuery(double page, int PageSize, string sSQL)
        {
            // An empty or null query returns an empty string, not a wrapped one.
            if (string.IsNullOrEmpty(sSQL)) return String.Empty;

            return AddLimitFragment(sSQL) + BuildPageLimit(page, PageSize);
        }

        internal static int ExecuteCountQueryOracle(IDataProvider dataProvider, StringBuilder sbSQL, List<SQLQueryParam> m_arrSQLParam)
        {            
            var sSQLCount = string.Empty;
            var sSQL = sbSQL.ToString();
            // The count query is first capped at MAX_ROWS_ALLOWED rows, then given the inherited
            // count fragment. Both texts go to ExecuteCountQuery.
            sSQLCount = AddDefaultLimitFragment(sSQL);
            sSQLCount = AddCountFragment(sSQLCount);

            return ExecuteCountQuery(dataProvider, sSQL, sSQLCount, m_arrSQLParam);
        }

        internal static string AddCountOverFragmentOracle(string sSQL)
        {            
            // Matches the " SELECT SUBQUERYCASE" text that AddLimitFragment inserts and adds a
            // window count column COUNTBIZAGI to each row.
            return Regex.Replace(sSQL, "(\\sSELECT\\sSUBQUERYCASE){1}", "SELECT COUNT(1) OVER () COUNTBIZAGI,SUBQUERYCASE");
        }

        private static string BuildPageLimit(double page, int PageSize)
        {
            // Page 3 with PageSize 20 gives " BETWEEN 41 and 60 "; a fractional page is rounded.
            return string.Format(" BETWEEN {0} and {1} ", Math.Round((page - 1) * PageSize) + 1, Math.Round((page - 1) * PageSize) + PageSize);
        }

        private static string AddDefaultLimitFragment(string sSQLCount)
        {
            return AddLimitFragment(sSQLCount) + " <= " + MAX_ROWS_ALLOWED + " ";
        }

        private static string AddLimitFragment(string sSQLCount)
        {
            // Only a SELECT at the very start of the string is replaced.
            return Regex.Replace(sSQLCount, "(^SELECT){1}", "SELECT * FROM( SELECT SUBQUERYCASE.*, ROWNUM AS ROWNUMBERBIZAGI  FROM( SELECT") + ") SUBQUERYCASE ) WHERE ROWNUMBERBIZAGI ";
        }
    }
}
