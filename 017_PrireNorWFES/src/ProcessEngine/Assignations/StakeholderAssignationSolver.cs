/*
 * Builds a SQL filter that keeps or excludes the users who are enabled stakeholder users of the
 * entity whose guidEnt matches a bound parameter. ResolveRule binds exactly one parameter, named
 * after the count of parameters the caller already holds, and appends it to the caller's list. It
 * then stores the formatted filter under "value" in parametersQuery and returns that dictionary.
 */
using System.Collections.Generic;
using Prirenor.DA;
using Prirenor.MD.BusinessEntities.ProcessExecution;
using Prirenor.Metadata.ProcessEngine.Assignations;
using PrireNor.WFES.ProcessEngine.Settings;


namespace PrireNor.WFES.ProcessEngine.Assignations
{
    internal class StakeholderAssignationSolver : IAssignationRuleRuleSolver
    {
        private readonly ISettings _settings;
        /// <summary>
        /// {0} is IN or NOT IN and {1} is the parameter name; only stakeholder rows with disabled =
        /// 0 count.
        /// </summary>
        private const string StakeholderQueryTemplate = " WFUSER.idUser {0} (" +
                                                        "     SELECT s.idUser" +
                                                        "     FROM BASTAKEHOLDERUSER s" +
                                                        "     INNER JOIN ENTITY e ON s.idEnt = e.idEnt" +
                                                        "     WHERE s.disabled = 0 " +
                                                        "AND e.guidEnt = {1}) ";
        private const string ParamValue = "value";

        public StakeholderAssignationSolver(ISettings settings) { _settings = settings; }
        public Dictionary<string, string> ResolveRule(Condition condition, AssignationRule assignationRule, ICAPIWorkItem apiWorkItem, Process process, Dictionary<string, string> parametersQuery, List<IParameter> parameters)
        {
            // Add required parameters
            var stakeholderParamName = AddParameterToQuery(assignationRule, assignationRule.Stakeholder.ToString(), parameters);
            // Only the Includes operator yields IN; every other operator produces NOT IN.
            var where = string.Format(StakeholderQueryTemplate, assignationRule.Operator.Equals(RuleOperator.Includes) ? "IN" : "NOT IN", stakeholderParamName);
            parametersQuery[ParamValue] = where;
            return parametersQuery;
        }
        private string AddParameterToQuery(AssignationRule assignationRule, string valueToCompare, List<IParameter> parameters)
        {
            var dataProvider = _settings.GetDataProvider();
            // With no rule value the stakeholder id is bound as a parameter and its name goes into
            // the SQL. With a rule value, that value is bound and its parameter name goes into
            // the SQL.
            var value = assignationRule.Value != null ? assignationRule.Value.ToString() : valueToCompare;
            var paramNumber = parameters != null ? parameters.Count : 0;
            // Example: with three parameters already present the name is @param3, and one call
            // adds exactly one parameter.
            var paramName = "@param" + paramNumber;

            dataProvider.AddParameter(paramName, value);
            // The provider's collected parameters move to the caller's list and are cleared from
            // the provider.
            parameters.AddRange(dataProvider.Parameters);
            dataProvider.Parameters.Clear();
            return paramName;
        }
    }
}
