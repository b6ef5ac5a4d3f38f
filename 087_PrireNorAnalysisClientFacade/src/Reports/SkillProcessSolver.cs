/*
 * Limits a report query to rows whose creator, c.idCreatorUser, has one of the selected skills in
 * USERSKILL. The outer query must therefore supply the alias c. The null variant also accepts
 * creators with no USERSKILL row. The condition is inserted after the {DIMENSION_CONDITION}
 * placeholder, which is kept so other filters can follow.
 */
using System;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    class SkillProcessSolver : DimensionFilterBase, IDimensionFilterSolver
    {
        protected override string GetFilterWithValues(FilterMD filterMD, string template)
        {
            string parameterValues = GetValues(filterMD.DimensionParam.Values);
            string condition = String.Format(" AND EXISTS (" +
                " SELECT idUser" +
                " FROM USERSKILL usrSkill " +
                " WHERE usrSkill.idUser = c.idCreatorUser" +
                " AND usrSkill.idSkill IN ({0}) ) ", parameterValues);

            // Example: values "5" add " AND EXISTS ( SELECT idUser FROM USERSKILL usrSkill WHERE
            // usrSkill.idUser = c.idCreatorUser AND usrSkill.idSkill IN (5) ) ".
            return template.Replace("{DIMENSION_CONDITION}", "{DIMENSION_CONDITION}" + condition);
        }

        protected override string GetFilterWithNullValues(FilterMD filterMD, string template)
        {
            string condition;
            string filterParams = " EXISTS (" +
                " SELECT idUser" +
                " FROM USERSKILL usrSkill " +
                " WHERE usrSkill.idUser = c.idCreatorUser" +
                " AND usrSkill.idSkill IN ({0}) )";
            // Zero values leave only NOT EXISTS, avoiding an empty IN () list. A NULL
            // c.idCreatorUser also satisfies it, since no USERSKILL row can match.
            if (filterMD.DimensionParam.Values.Count == 0)
            {
                condition = String.Format(" AND ({0}) ", " NOT EXISTS ( " +
                " SELECT idUser" +
                " FROM USERSKILL usrSkill " +
                " WHERE usrSkill.idUser = c.idCreatorUser )");
            }
            else
            {
                string parameterValues = GetValues(filterMD.DimensionParam.Values);
                filterParams = String.Format(filterParams, parameterValues);
                // The EXISTS fragment is formatted with the values first, then combined with NOT
                // EXISTS in parentheses, so the OR applies only between these two.
                condition = String.Format(" AND ({0} OR {1}) ", filterParams, " NOT EXISTS ( " +
                " SELECT idUser" +
                " FROM USERSKILL usrSkill " +
                " WHERE usrSkill.idUser = c.idCreatorUser )");
            }

            return template.Replace("{DIMENSION_CONDITION}", "{DIMENSION_CONDITION}" + condition);
        }

    }
}
