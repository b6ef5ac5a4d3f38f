/*
 * Limits a report query to work items that have a CURRENTASSIGNEE row with deleted = 0 whose user
 * belongs to one of the selected areas. The EXISTS subquery is correlated on wi.idWorkItem, so the
 * outer query must give the work item table the alias wi. The subquery is placed after the
 * {DIMENSION_CONDITION} placeholder, and the placeholder is kept so further filters can follow.
 * The null variant also accepts assignees whose user has no area.
 */
using System;
using System.Globalization;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    class AreaTaskOpenSolver : DimensionFilterBase, IDimensionFilterSolver
    {
        protected override string GetFilterWithValues(FilterMD filterMD, string template)
        {
            string parameterValues = GetValues(filterMD.DimensionParam.Values);
            string condition = String.Format(CultureInfo.InvariantCulture, @" AND EXISTS (
                    SELECT idWorkItem
                    FROM CURRENTASSIGNEE cassig
                    INNER JOIN WFUSER Usr ON usr.idUser = cassig.idUser
                    WHERE cassig.deleted = 0
                    AND cassig.idWorkItem = wi.idWorkItem
                    AND usr.idArea IN ({0}) ) ", parameterValues);

            // Only {DIMENSION_CONDITION} is touched. The subquery joins WFUSER itself, so there is
            // nothing to add to the outer query.
            return template.Replace("{DIMENSION_CONDITION}", "{DIMENSION_CONDITION}" + condition);
        }

        protected override string GetFilterWithNullValues(FilterMD filterMD, string template)
        {
            string condition;
            string filterParams = " usr.idArea IN ({0}) OR {1} ";
            // Without values, the check is reduced to usr.idArea IS NULL, which avoids an empty IN
            // () list. An assignee whose user row is missing from WFUSER still never matches,
            // because of the INNER JOIN.
            if (filterMD.DimensionParam.Values.Count == 0)
            {
                condition = String.Format(CultureInfo.InvariantCulture, @" AND EXISTS (
                        SELECT idWorkItem
                        FROM CURRENTASSIGNEE cassig
                        INNER JOIN WFUSER Usr ON usr.idUser = cassig.idUser
                        WHERE cassig.deleted = 0
                        AND cassig.idWorkItem = wi.idWorkItem
                        AND ({0}) ) ", "usr.idArea IS NULL");
            }
            else
            {
                string parameterValues = GetValues(filterMD.DimensionParam.Values);
                // Example: values "1,6" give " usr.idArea IN (1,6) OR usr.idArea IS NULL ". The
                // parentheses in the subquery keep the OR from weakening the deleted and work item
                // tests.
                filterParams = String.Format(CultureInfo.InvariantCulture, filterParams, parameterValues, "usr.idArea IS NULL");
                condition = String.Format(CultureInfo.InvariantCulture, @" AND EXISTS (
                        SELECT idWorkItem
                        FROM CURRENTASSIGNEE cassig
                        INNER JOIN WFUSER Usr ON usr.idUser = cassig.idUser
                        WHERE cassig.deleted = 0
                        AND cassig.idWorkItem = wi.idWorkItem
                        AND ({0}) ) ", filterParams);
            }

            // The new text is inserted after the placeholder. A solver applied later therefore
            // puts its condition in front of this one, which makes no difference to AND logic.
            return template.Replace("{DIMENSION_CONDITION}", "{DIMENSION_CONDITION}" + condition);
        }
    }
}
