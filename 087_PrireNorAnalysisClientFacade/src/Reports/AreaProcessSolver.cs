/*
 * Adds a filter on the area of a WFUSER row to a SQL template by plain text substitution. The user
 * is reached through filterMD.TableName.ColumnName. Both variants that DimensionFilterBase
 * declares build an AND clause on creatorUser.idArea. They also add a LEFT OUTER JOIN to WFUSER
 * under the creatorUser alias, unless the template already has one. Each placeholder is kept, and
 * the new text goes right after it, so several dimension filters can be applied to one template in
 * turn.
 */
using System;
using System.Globalization;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    class AreaProcessSolver : DimensionFilterBase, IDimensionFilterSolver
    {
        protected override string GetFilterWithValues(FilterMD filterMD, string template)
        {
            string parameterValues = GetValues(filterMD.DimensionParam.Values);
            string condition = String.Format(CultureInfo.InvariantCulture, " AND creatorUser.idArea IN ({0}) ", parameterValues);
            string join = String.Empty;

            // The check is case-insensitive and looks at the whole template. If another
            // creatorUser solver has already added the join, that join is reused, because
            // declaring the alias a second time would break the SQL.
            if (template.IndexOf("LEFT OUTER JOIN WFUSER creatorUser", StringComparison.InvariantCultureIgnoreCase) == -1)
            {
                join = String.Format(CultureInfo.InvariantCulture, " LEFT OUTER JOIN WFUSER creatorUser ON creatorUser.idUser = {0}.{1} ", filterMD.TableName, filterMD.ColumnName);
            }

            // Example: with TableName "c", ColumnName "idCreatorUser" and values "3,5",
            // "{DIMENSION_JOIN}" becomes "{DIMENSION_JOIN} LEFT OUTER JOIN WFUSER creatorUser ON
            // creatorUser.idUser = c.idCreatorUser ". An empty join leaves that placeholder as it
            // was.
            return template.Replace("{DIMENSION_CONDITION}", "{DIMENSION_CONDITION}" + condition)
                .Replace("{DIMENSION_JOIN}", "{DIMENSION_JOIN}" + join);
        }

        protected override string GetFilterWithNullValues(FilterMD filterMD, string template)
        {
            string strCondition;
            // With no values, only users without an area pass, because an IN () list with nothing
            // in it is not valid SQL.
            if (filterMD.DimensionParam.Values.Count == 0)
            {
                strCondition = String.Format(CultureInfo.InvariantCulture, " AND {0} ", "creatorUser.idArea IS NULL");
            }
            else
            {
                string parameterValues = GetValues(filterMD.DimensionParam.Values);
                // The outer parentheses keep the OR together, so it can't loosen the AND
                // conditions that come before it.
                strCondition = String.Format(CultureInfo.InvariantCulture, " AND ( creatorUser.idArea IN ({0}) OR {1} ) ", parameterValues, "creatorUser.idArea IS NULL");
            }

            var join = String.Empty;

            if (template.IndexOf("LEFT OUTER JOIN WFUSER creatorUser", StringComparison.InvariantCultureIgnoreCase) == -1)
            {
                join = String.Format(CultureInfo.InvariantCulture, " LEFT OUTER JOIN WFUSER creatorUser ON creatorUser.idUser = {0}.{1} ", filterMD.TableName, filterMD.ColumnName);
            }

            return template.Replace("{DIMENSION_CONDITION}", "{DIMENSION_CONDITION}" + strCondition)
                .Replace("{DIMENSION_JOIN}", "{DIMENSION_JOIN}" + join);
        }
    }
}
