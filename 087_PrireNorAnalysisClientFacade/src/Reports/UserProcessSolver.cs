/*
 * Limits a report query to rows whose c.idCreatorUser is one of the selected users, so the outer
 * query must supply the alias c. The null variant also accepts rows with no creator. The condition
 * is added after the kept {DIMENSION_CONDITION} placeholder.
 */
using System;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    class UserProcessSolver : DimensionFilterBase, IDimensionFilterSolver
    {
        protected override string GetFilterWithValues(FilterMD filterMD, string template)
        {
            string parameterValues = GetValues(filterMD.DimensionParam.Values);
            string condition = String.Format(" AND c.idCreatorUser IN ({0}) ", parameterValues);

            return template.Replace("{DIMENSION_CONDITION}", "{DIMENSION_CONDITION}" + condition);
        }

        protected override string GetFilterWithNullValues(FilterMD filterMD, string template)
        {
            string condition;

            // With zero values, only c.idCreatorUser IS NULL is used, since an empty IN () list is
            // invalid SQL. Otherwise, with values "4" for example, the condition becomes " AND (
            // c.idCreatorUser IN (4) OR c.idCreatorUser IS NULL ) ".
            if (filterMD.DimensionParam.Values.Count == 0)
            {
                condition = String.Format(" AND {0} ", "c.idCreatorUser IS NULL");
            }
            else
            {
                string parameterValues = GetValues(filterMD.DimensionParam.Values);
                condition = String.Format(" AND ( c.idCreatorUser IN ({0}) OR {1} ) ", parameterValues, "c.idCreatorUser IS NULL");
            }

            return template.Replace("{DIMENSION_CONDITION}", "{DIMENSION_CONDITION}" + condition); ;
        }

    }
}
