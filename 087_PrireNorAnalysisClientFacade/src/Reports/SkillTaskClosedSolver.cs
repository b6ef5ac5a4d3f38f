/*
 * Limits a report query to work items that have a WISTATELOG row in state 4 or 7 whose user has
 * one of the selected skills. The subqueries correlate on wi.idWorkItem, so the outer query needs
 * the alias wi. The null variant also accepts work items where no such row comes from a user with
 * any skill. The condition follows the kept {DIMENSION_CONDITION} placeholder.
 */
using System;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    class SkillTaskClosedSolver : DimensionFilterBase, IDimensionFilterSolver
    {
        protected override string GetFilterWithValues(FilterMD filterMD, string template)
        {
            string parameterValues = GetValues(filterMD.DimensionParam.Values);
            string condition = String.Format(" AND EXISTS ( " +
                    " SELECT idWorkItem " +
                    " FROM WISTATELOG wisl " +
                    " INNER JOIN USERSKILL usrSkill ON usrSkill.IdUser = wisl.idUser" +
                    " WHERE wisl.idState IN (4,7) " +
                    " AND wisl.idWorkItem = wi.idWorkItem " +
                    " AND usrSkill.idSkill IN ({0}) ) ", parameterValues);

            // Example: values "1" turn the token into "{DIMENSION_CONDITION} AND EXISTS ( ... AND
            // usrSkill.idSkill IN (1) ) ".
            return template.Replace("{DIMENSION_CONDITION}", "{DIMENSION_CONDITION}" + condition);
        }

        protected override string GetFilterWithNullValues(FilterMD filterMD, string template)
        {
            string condition;
            // True when none of the work item's state 4 or 7 log rows belongs to a user with a
            // USERSKILL row. Work items with no such rows also pass.
            string notExists = " NOT EXISTS ( " +
                    " SELECT idWorkItem " +
                    " FROM WISTATELOG wisl " +
                    " INNER JOIN USERSKILL usrSkill ON usrSkill.IdUser = wisl.idUser" +
                    " WHERE wisl.idState IN (4,7) " +
                    " AND wisl.idWorkItem = wi.idWorkItem ) ";

            string exits = " EXISTS ( " +
                    " SELECT idWorkItem " +
                    " FROM WISTATELOG wisl " +
                    " INNER JOIN USERSKILL usrSkill ON usrSkill.IdUser = wisl.idUser" +
                    " WHERE wisl.idState IN (4,7) " +
                    " AND wisl.idWorkItem = wi.idWorkItem " +
                    " AND usrSkill.idSkill IN ({0}) ) ";

            // An empty value list keeps only the no-skill test, since an empty IN () list is not
            // valid SQL.
            if (filterMD.DimensionParam.Values.Count == 0)
            {
                condition = String.Format(" AND ({0}) ", notExists);
            }
            else
            {
                string parameterValues = GetValues(filterMD.DimensionParam.Values);
                exits = String.Format(exits, parameterValues);
                // Example: values "1,3" give " AND ( EXISTS (... IN (1,3) ) OR NOT EXISTS (...) )
                // ". The outer parentheses keep the OR contained.
                condition = String.Format(" AND ({0} OR {1}) ", exits, notExists);
            }

            return template.Replace("{DIMENSION_CONDITION}", "{DIMENSION_CONDITION}" + condition);
        }

    }
}
