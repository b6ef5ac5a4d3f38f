/*
 * Limits a report query to work items that have a CURRENTASSIGNEE row with deleted = 0 whose
 * WFUSER user has one of the selected locations. The subquery is correlated on wi.idWorkItem,
 * which requires the alias wi in the outer query. The condition is inserted after the
 * {DIMENSION_CONDITION} placeholder, and the placeholder is kept for the next solver. The null
 * variant also matches assignees whose user has no location.
 */
using System;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    class LocationTaskOpenSolver : DimensionFilterBase, IDimensionFilterSolver
    {
        protected override string GetFilterWithValues(FilterMD filterMD, string template)
        {
            string parameterValues = GetValues(filterMD.DimensionParam.Values);
            string condition = String.Format(@" AND EXISTS (
                    SELECT idWorkItem
                    FROM CURRENTASSIGNEE cassig
                    INNER JOIN WFUSER Usr ON usr.idUser = cassig.idUser
                    WHERE cassig.deleted = 0
                    AND cassig.idWorkItem = wi.idWorkItem
                    AND usr.idLocation IN ({0}) ) ", parameterValues);

            // No join is added to the template, because the WFUSER join sits inside the subquery.
            return template.Replace("{DIMENSION_CONDITION}", "{DIMENSION_CONDITION}" + condition);
        }

        protected override string GetFilterWithNullValues(FilterMD filterMD, string template)
        {
            string condition;
            string filterParams = " usr.idLocation IN ({0}) OR {1} ";
            // An empty value list leaves only the IS NULL test, since an IN () list with no items
            // is not valid SQL. Assignees whose user has no WFUSER row are still excluded by the
            // INNER JOIN.
            if (filterMD.DimensionParam.Values.Count == 0)
            {
                condition = String.Format(@" AND EXISTS (
                        SELECT idWorkItem
                        FROM CURRENTASSIGNEE cassig
                        INNER JOIN WFUSER Usr ON usr.idUser = cassig.idUser
                        WHERE cassig.deleted = 0
                        AND cassig.idWorkItem = wi.idWorkItem
                        AND ({0}) ) ", "usr.idLocation IS NULL");
            }
            else
            {
                string parameterValues = GetValues(filterMD.DimensionParam.Values);
                // Example: values "5,8" produce " usr.idLocation IN (5,8) OR usr.idLocation IS
                // NULL ", kept in parentheses so the deleted and work item tests still apply to
                // both branches.
                filterParams = String.Format(filterParams, parameterValues, "usr.idLocation IS NULL");
                condition = String.Format(@" AND EXISTS (
                        SELECT idWorkItem
                        FROM CURRENTASSIGNEE cassig
                        INNER JOIN WFUSER Usr ON usr.idUser = cassig.idUser
                        WHERE cassig.deleted = 0
                        AND cassig.idWorkItem = wi.idWorkItem
                        AND ({0}) ) ", filterParams);
            }

            // As in every solver of this family, the token is written back ahead of the new text,
            // so filters applied later place their conditions in front of this one.
            return template.Replace("{DIMENSION_CONDITION}", "{DIMENSION_CONDITION}" + condition);
        }
    }
}
