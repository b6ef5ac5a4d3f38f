/*
 * Limits a report query to work items that have a WISTATELOG row in state 4 or 7 written by one of
 * the selected users. The subquery is correlated on wi.idWorkItem, so the outer query must use the
 * alias wi. The null variant also accepts such log rows that carry no user. The condition goes
 * after the {DIMENSION_CONDITION} placeholder, which is kept for later filters.
 */
using System;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    class UserTaskClosedSolver : DimensionFilterBase, IDimensionFilterSolver
    {
        protected override string GetFilterWithValues(FilterMD filterMD, string template)
        {
            string parameterValues = GetValues(filterMD.DimensionParam.Values);
            // The INNER JOIN means a log row counts only if its idUser also exists in WFUSER.
            // Example: values "12" add "... AND wisl.idUser IN (12)) ".
            string condition = String.Format(" AND EXISTS ( " +
                    "SELECT idWorkItem " +
                    "FROM WISTATELOG wisl " +
                    "INNER JOIN WFUSER Usr ON usr.idUser = wisl.idUser " +
                    "WHERE wisl.idState IN (4,7) " +
                    "AND wisl.idWorkItem = wi.idWorkItem " +
                    "AND wisl.idUser IN ({0})) ", parameterValues);

            return template.Replace("{DIMENSION_CONDITION}", "{DIMENSION_CONDITION}" + condition);
        }

        protected override string GetFilterWithNullValues(FilterMD filterMD, string template)
        {
            string condition;
            string filterParams = " wisl.idUser IN ({0}) OR {1} ";
            // The null variant uses a LEFT JOIN, so log rows with a NULL idUser, or with no WFUSER
            // match, are kept for the IS NULL test. With zero values only that test remains,
            // avoiding an empty IN () list.
            if (filterMD.DimensionParam.Values.Count == 0)
            {
                condition = String.Format(" AND EXISTS ( " +
                        "SELECT idWorkItem " +
                        "FROM WISTATELOG wisl " +
                        "LEFT JOIN WFUSER Usr ON usr.idUser = wisl.idUser " +
                        "WHERE wisl.idState IN (4,7) " +
                        "AND wisl.idWorkItem = wi.idWorkItem " +
                        "AND ({0}) ) ", "wisl.idUser IS NULL");
            }
            else
            {
                string parameterValues = GetValues(filterMD.DimensionParam.Values);
                // Example: values "12,15" give " wisl.idUser IN (12,15) OR wisl.idUser IS NULL ".
                // The subquery wraps this in parentheses so the OR does not bypass the state and
                // work item tests.
                filterParams = String.Format(filterParams, parameterValues, "wisl.idUser IS NULL");
                condition = String.Format(" AND EXISTS ( " +
                        "SELECT idWorkItem " +
                        "FROM WISTATELOG wisl " +
                        "LEFT JOIN WFUSER Usr ON usr.idUser = wisl.idUser " +
                        "WHERE wisl.idState IN (4,7) " +
                        "AND wisl.idWorkItem = wi.idWorkItem " +
                        "AND ({0}) ) ", filterParams);
            }

            return template.Replace("{DIMENSION_CONDITION}", "{DIMENSION_CONDITION}" + condition);
        }

    }
}
