/*
 * Pages a SQL Server 2008 query by wrapping it in ROW_NUMBER over the caller's order clause and
 * keeping only the rows whose number falls in the page range.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace PrireNor.WFES.Query.DA.Helpers.Pagination
{
    internal class SQL2008PaginationBuilder : PaginationBuilder
    {
        #region Public Methods

        internal static string BuildSQLPaginationQuery2008(double page, int pageSize, string sSQL, StringBuilder clausulaOrder)
        {
            if (string.IsNullOrEmpty(sSQL))
                return string.Empty;

            sSQL = Regex.Replace(sSQL, @"(^SELECT){1}", string.Format("SELECT * FROM( SELECT *, ROW_NUMBER() over ({0}) AS ROWNUMBERBIZAGI " +
                                                                      " FROM( SELECT", clausulaOrder));
            // Drops whatever follows the first ") A " on that line, so the inner derived table
            // ends at alias A.
            sSQL = Regex.Replace(sSQL, @"\) A .*", " ) A");

            //Add the final select statement
            sSQL = sSQL +
                    string.Format(") SUBQUERYCASE ) SUBQUERYCASEROWNUMBER WHERE ROWNUMBERBIZAGI " +
                                                     "BETWEEN {0} and {1} ", (Math.Round((page - 1) * pageSize) + 1), (Math.Round((page - 1) * pageSize) + pageSize));

            return sSQL;
        }

        #endregion
    }
}
