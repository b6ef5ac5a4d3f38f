/*
 * Limits a report query to work items that have a CURRENTASSIGNEE row with deleted = 0 for one of
 * the selected users. The subquery is correlated on wi.idWorkItem, so the outer query must alias
 * the work item table as wi. The null variant also matches assignee rows without a user. The
 * condition follows the kept {DIMENSION_CONDITION} placeholder.
 */
using System;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    class UserTaskOpenSolver : DimensionFilterBase, IDimensionFilterSolver
    {
        protected override string GetFilterWithValues(FilterMD filterMD, string template)
        {
            string parameterValues = GetValues(filterMD.DimensionParam.Values);
            string condition = String.Format(@" AND EXISTS (
                    SELECT idWorkItem
                    FROM CURRENTASSIGNEE cassig
                    WHERE cassig.deleted = 0
                    AND cassig.idWorkItem = wi.idWorkItem
                    AND cassig.idUser IN ({0}) ) ", parameterValues);

            return template.Replace("{DIMENSION_CONDITION}", "{DIMENSION_CONDITION}" + condition);
        }

        protected override string GetFilterWithNullValues(FilterMD filterMD, string template)
        {
            string condition;
            string filterParams = " cassig.idUser IN ({0}) OR {1} ";
            // No WFUSER join is involved, so the test is on cassig.idUser directly. With zero
            // values only the IS NULL check is used, since an empty IN () list is invalid SQL.
            if (filterMD.DimensionParam.Values.Count == 0)
            {
                condition = String.Format(@" AND EXISTS (
                        SELECT idWorkItem
                        FROM CURRENTASSIGNEE cassig
                        WHERE cassig.deleted = 0
                        AND cassig.idWorkItem = wi.idWorkItem
                        AND ({0}) ) ", "cassig.idUser IS NULL");
            }
            else
            {
                string parameterValues = GetValues(filterMD.DimensionParam.Values);
                // Example: values "10,11" give " cassig.idUser IN (10,11) OR cassig.idUser IS NULL
                // ". The subquery keeps this in parentheses so the deleted and work item tests
                // still apply to both branches.
                filterParams = String.Format(filterParams, parameterValues, "cassig.idUser IS NULL");
                condition = String.Format(@" AND EXISTS (
                        SELECT idWorkItem
                        FROM CURRENTASSIGNEE cassig
                        WHERE cassig.deleted = 0
                        AND cassig.idWorkItem = wi.idWorkItem
                        AND ({0}) ) ", filterParams);
            }

            return template.Replace("{DIMENSION_CONDITION}", "{DIMENSION_CONDITION}" + condition);
        }
    }
}
