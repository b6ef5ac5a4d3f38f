/*
 * Turns a finished SQL select into one page of rows for Oracle, SQL Server 2008 or later SQL
 * Server. For each provider it picks a page builder, a count query and a count-over rewrite, then
 * hands them to one shared routine. That routine either runs a separate count query first and
 * resets an out-of-range page, or skips the count and adds a window count column that the caller
 * reads later from the results. PaginationResponse carries the paged SQL and, in the late case,
 * the flag and the column name.
 */
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace PrireNor.WFES.Query.DA.Helpers.Pagination
{
  /// <summary>
  /// Base for the provider builders, which reach MAX_ROWS_ALLOWED, ExecuteCountQuery and
  /// AddCountFragment through it.
  /// </summary>
  internal class PaginationBuilder
    {
        //Max rows allowed in the querys
        protected static readonly int MAX_ROWS_ALLOWED = QueryMaxRowsAllowedConfigUtil.QUERY_MAX_ROWS_ALLOWED;
        /// <summary>
        /// Must equal the alias written by AddCountOverFragmentSQL, because the caller reads the
        /// total from this column when IsLateCounting is set.
        /// </summary>
        public const string LATE_COUNT_COLUMN_NAME = "COUNTBIZAGI";
        /// <summary>
        /// Read once when the type is first used; when true it forces the separate count query on
        /// every provider, and it defaults to false.
        /// </summary>
        private static readonly bool DISABLE_ONE_COUNT_PAGINATION_QUERY = Prirenor.Settings.CSettingsFactory.GetBoolean("PRF_DisableOneCountPaginationQuery", false);

        public static PaginationResponse GetPaginationQuery(double page, int pageSize, IDataProvider dataProvider, StringBuilder sbSQL, ref int countRows, StringBuilder clausuleOrderBy, List<PrireNor.WFES.Query.SQLQueryParam> m_arrSQLParam)
        {
            // Oracle is decided from the global configuration before the provider subtype is
            // looked at, so the "2008" test below applies only to non-Oracle providers.
            if (CConfiguration.DefaultConfiguration.ProviderType.Equals(EProviderType.Oracle))
            {
                return BuildPaginationQuery(page, pageSize, ref countRows, false, 
                    (validPage, PageSize) => OraclePaginationBuilder.BuildOraclePaginationQuery(validPage, PageSize, sbSQL.ToString().ToUpper()),
                    () => OraclePaginationBuilder.ExecuteCountQueryOracle(dataProvider, sbSQL, m_arrSQLParam),
                    (formattedQuery) => OraclePaginationBuilder.AddCountOverFragmentOracle(formattedQuery)
                    );
            }

            if (dataProvider.ProviderSubTypeName.Contains("2008"))
            {
                // SQL Server 2008 gets no count-over rewrite (null), but isSQL2008 true makes
                // BuildPaginationQuery always take the count path, so the null is never called.
                return BuildPaginationQuery(page, pageSize, ref countRows, true, 
                    (validPage, PageSize) => SQL2008PaginationBuilder.BuildSQLPaginationQuery2008(validPage, pageSize, sbSQL.ToString().ToUpper(), clausuleOrderBy),
                    () => SQLPaginationBuilder.ExecuteCountQuerySQL(dataProvider, sbSQL, m_arrSQLParam),
                    null
                );
            }

            return BuildPaginationQuery(page, pageSize, ref countRows, false,
                    (validPage, PageSize) => SQLPaginationBuilder.BuildSQLPaginationQuery(validPage, PageSize, sbSQL.ToString().ToUpper()),
                    () => SQLPaginationBuilder.ExecuteCountQuerySQL(dataProvider, sbSQL, m_arrSQLParam),
                    (formattedQuery) => SQLPaginationBuilder.AddCountOverFragmentSQL(formattedQuery)
                    );

        }

        private static PaginationResponse BuildPaginationQuery(double page, int PageSize, ref int countRows, bool isSQL2008, Func<double, int, string> PaginationQuery, Func<int> ExecuteCountQuery, Func<string, string> CountOverFragment)
        {
            double pageValid;
            string paginationSQL;
            // Count path: one extra database round trip, countRows is set from its result, and a
            // page past the last page is reset to 1.
            if (isSQL2008 || DISABLE_ONE_COUNT_PAGINATION_QUERY)
            {
                countRows = ExecuteCountQuery();
                pageValid = GetValidPage(page, PageSize, countRows);
                paginationSQL = PaginationQuery(pageValid, PageSize);
            }
            else
            {
                // Late path: no count runs, countRows keeps the caller's value, and a page of zero
                // or below becomes 1 with no upper check.
                pageValid = page > 0 ? page : 1;
                paginationSQL = PaginationQuery(pageValid, PageSize);
                paginationSQL = CountOverFragment(paginationSQL);

                return new PaginationResponse
                {
                    Query = paginationSQL,
                    IsLateCounting = true,
                    LateCountColumn = LATE_COUNT_COLUMN_NAME
                };
            }

            return new PaginationResponse
            {
                Query = paginationSQL
            };
        }

        private static double GetValidPage(double page, int pageSize, int countRows)
        {
            // (countRows - 1) / pageSize + 1 is the page count with integer division. For example,
            // 25 rows with size 10 gives 24/10+1 = 3, so page 4 returns 1. With 0 rows, -1/10
            // truncates to 0, giving 1 page. A pageSize of 0 throws DivideByZeroException.
            if (((countRows - 1) / pageSize + 1) < page)
            {
                return 1;
            }

            return page;
        }


        #region Protected Methods

        /// <summary>
        /// Executes the count query
        /// </summary>
        /// <param name="sSQL">Initial query</param>
        /// <param name="sSQLCount">Count query</param>
        /// <returns>The number of rows for the specified query </returns>
        protected static int ExecuteCountQuery(IDataProvider dataProvider, string sSQL, string sSQLCount, List<SQLQueryParam> m_arrSQLParam)
        {
            Utils.AddQueryParams(sSQL, dataProvider, m_arrSQLParam);
            // Only the first cell of the first row is used, and a result with no table or no row
            // yields 0.
            DataSet dsCount = dataProvider.RunQuery(sSQLCount, "test");

            if (dsCount.Tables.Count <= 0)
                return 0;

            if (dsCount.Tables[0].Rows.Count <= 0)
                return 0;

            // int.Parse throws if the cell's text is not an integer, for example when the count
            // comes back null.
            return int.Parse(dsCount.Tables[0].Rows[0][0].ToString());
        }

        /// <summary>
        /// Adds the count(1) fragment to the specified query
        /// </summary>
        /// <returns>New query with the count(1) fragment</returns>
        protected static string AddCountFragment(string sSQLCount)
        {
            // Matches only at the very start and case-sensitively, so a query that does not open
            // with exactly "SELECT *" is returned unchanged.
            return Regex.Replace(sSQLCount, @"(^SELECT \*){1}", "SELECT count(1) ");
        }

        #endregion

    }
}
