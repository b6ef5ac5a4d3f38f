namespace PrireNor.WFES.ProcessEngine.Assignations
{
    using System;
    using System.Collections.Generic;

    using PrireNor.WFES.ProcessEngine.Users;
    using IUserManager = PrireNor.WFES.ProcessEngine.Users.IUserManager;

    using Prirenor.MD.BusinessEntities.ProcessExecution;
    using PrireNor.Organization;
    using Prirenor.Metadata.ProcessEngine.Assignations;
    using Prirenor.DA.Defs;
    using System.Data;
    using Prirenor.DA;
    using System.Linq;
    using System.Text;
    using PrireNor.WFES.ProcessEngine.Settings;
    using PrireNor.Web.Interfaces.BusinessRules;

    /// <summary>
    /// Implements IRuleSolver interface for AssignationSolver
    /// </summary>
    internal class UserPropertyAssignationSolver : IAssignationRuleRuleSolver
    {
        #region Attributes

        private readonly IUserManager _userManager;
        private readonly IUserPropertyManager _userPropertyManager;
        private readonly IRuleManager _ruleManager;
        private readonly ISettings _settings;
        private readonly IUserPropertyRuleSolverFactory _userPropertyRuleSolverFactory;
        private const string USER_TABLE_NAME = "WFUSER";
        private const string USER_TABLE_KEY_NAME = "idUser";
        #endregion Attributes

        #region Constructor

        /// <summary>
        /// Contructor for the assignation solver
        /// </summary>
        /// <param name="userManager">The user manager injected</param>
        public UserPropertyAssignationSolver(IUserManager userManager, IUserPropertyManager userPropertyManager, IRuleManager ruleManager, ISettings settings, IUserPropertyRuleSolverFactory userPropertyRuleSolverFactory)
        {
            _ruleManager = ruleManager;
            _userPropertyManager = userPropertyManager;
            _settings = settings;
            _userManager = userManager;
            _userPropertyRuleSolverFactory = userPropertyRuleSolverFactory;
        }

        #endregion Constructor
        #region Methods

        /// <summary>
        /// Rule solving
        /// </summary>
        /// <param name="condition">Condition to solver</param>
        /// <param name="assignationRule">Rule must be segmented</param>
        /// <param name="apiWorkItem">Workitem API</param>
        /// <param name="process">Process</param>
        /// <returns>Segmented assignation rule</returns>
        public Dictionary<string, string> ResolveRule(Condition condition, AssignationRule assignationRule, ICAPIWorkItem apiWorkItem, Process process, Dictionary<string, string> parametersQuery, List<IParameter> parameters)
        {
            // An empty value means the rule could not be resolved; the filter is then forced to
            // always match or never match instead of comparing against nothing.
            string valueToCompare = string.Empty;
            var totalParameters = parameters != null ? parameters.Count : 0;
            CUserProperty userProperty = _userPropertyManager.GetUserProperty(assignationRule.Property);

            valueToCompare = GetValue(assignationRule, process, totalParameters, apiWorkItem, userProperty);

            if (valueToCompare.Equals(string.Empty))
            {
                // For Expression and Variable rules, Different on an empty value turns into "1=1"
                // so the rule does not restrict anyone, while Equal turns into "1=0" so no user
                // matches.
                if (assignationRule.Type == AssignationRuleType.Expression || assignationRule.Type == AssignationRuleType.Variable)
                {
                    if (assignationRule.Operator.Equals(RuleOperator.Different))
                    {
                        parametersQuery["value"] = "1=1";  //disables the condition of assignation rule
                    }
                }
                if (assignationRule.Type == AssignationRuleType.Expression || assignationRule.Type == AssignationRuleType.Variable)
                {
                    if (assignationRule.Operator.Equals(RuleOperator.Equal))
                    {
                        parametersQuery["value"] = "1=0";
                    }
                }
                // Checked last, so inside an OR condition an empty value always ends as "1=0" and
                // overrides the operator checks above; a term that always matched would otherwise
                // let every user through the OR.
                if (condition.Operator.Equals(Operator.OR))
                {
                    parametersQuery["value"] = "1=0";
                }
                return parametersQuery;
            }

            // Must run before the filter is built, because the Empty operator clears
            // valueToCompare here and IS NULL then gets no value.
            var conditionRuleOperator = GetOperationCondition(userProperty, assignationRule.Operator, ref valueToCompare);

            parametersQuery = _userManager.ValidateEntityProperty(userProperty) ?
                GetFilterIfPropertyRelatedEntity(userProperty, parametersQuery, conditionRuleOperator, valueToCompare, parameters, assignationRule) :
                GetFilterIfPropertyNotRelatedEntity(userProperty, parametersQuery, conditionRuleOperator, valueToCompare, condition, assignationRule, parameters);

            return parametersQuery;
        }

        /// <summary>
        /// Picks the SQL operator text for the rule. Any operator missing from the map falls back
        /// to the Equal text.
        /// </summary>
        string GetOperationCondition(CUserProperty userProperty, RuleOperator ruleOperator, ref string valueToCompare)
        {
            string conditionRuleOperator;
            var valueToCompareHasPipe = valueToCompare.IndexOf("|") >= 0;
            var dicOperators = CreateDicOperators(userProperty, valueToCompareHasPipe);

            if (!dicOperators.ContainsKey(ruleOperator))
                conditionRuleOperator = dicOperators[RuleOperator.Equal];
            else
                conditionRuleOperator = dicOperators[ruleOperator];

            if (ruleOperator.Equals(RuleOperator.Empty))
                valueToCompare = string.Empty; // Reset value because the operator IS NULL doesn't need a value
            return conditionRuleOperator;
        }

        string GetValue(AssignationRule assignationRule, Process process, int totalParameters, ICAPIWorkItem apiWorkItem, CUserProperty userProperty)
        {
            var valueToCompare = string.Empty;
            if (assignationRule.Type != null)
            {
                var assignatedRuleSolver = _userPropertyRuleSolverFactory.GetInstance(assignationRule.Type.Value);
                valueToCompare = assignatedRuleSolver.GetValue(assignationRule, process, totalParameters, apiWorkItem, userProperty);
            }
            return valueToCompare;
        }

        /// <summary>
        /// Build the filter for the property related with an entity. This will help to it to get the sub attribute that will be assigned
        /// </summary>
        /// <param name="userProperty"> The user property source </param>
        /// <param name="parametersQuery"> The list that will have the query filter </param>
        /// <param name="conditionRuleOperator"> The string condition to be compared</param>
        /// <param name="valueToCompare">The value to compare on the database query </param>
        /// <returns> The query list filled </returns>
        Dictionary<string, string> GetFilterIfPropertyRelatedEntity(CUserProperty userProperty, Dictionary<string, string> parametersQuery, string conditionRuleOperator, string valueToCompare, List<IParameter> parameters, AssignationRule assignationRule)
        {
            var filter = string.Empty;
            var sourceRelatedEntity = _userManager.GetSourceRelatedEntity(userProperty);
            var userPropertySource = _userManager.GetUserPropertySource(userProperty);
            var parameterValue = AddParameterToQuery(assignationRule, valueToCompare, parameters);

            if (sourceRelatedEntity != USER_TABLE_NAME)
            {
                parametersQuery["tableName"] = sourceRelatedEntity;
            }

            // When parametersQuery["tableName"] is still empty, the column is qualified with
            // WFUSER.
            filter = string.Format("{0}.{1} {2} {3}",
                                parametersQuery["tableName"] == string.Empty ? USER_TABLE_NAME : parametersQuery["tableName"],
                                userPropertySource,
                                conditionRuleOperator,
                                parameterValue);
            parametersQuery["value"] = filter;
            return parametersQuery;
        }

        /// <summary>
        /// Build the filter for the property not related with an entity. This will help to it to get the sub attribute that will be assigned
        /// </summary>
        /// <param name="userProperty"> The user property source </param>
        /// <param name="parametersQuery"> The list that will have the query filter </param>
        /// <param name="conditionRuleOperator"> The string condition to be compared</param>
        /// <param name="valueToCompare">The value to compare on the database query </param>
        /// <returns> The query list filled </returns>
        Dictionary<string, string> GetFilterIfPropertyNotRelatedEntity(CUserProperty userProperty, Dictionary<string, string> parametersQuery, string conditionRuleOperator, string valueToCompare, Condition condition, AssignationRule assignationRule, List<IParameter> parameters)
        {
            var filter = string.Empty;
            var userPropertySource = _userManager.GetUserPropertySource(userProperty);
            // The post-table alias counter is passed back through parametersQuery, and an empty
            // string counts as 0.
            var postTableAlias = int.Parse(parametersQuery["postTableAlias"] == string.Empty ? "0" : parametersQuery["postTableAlias"]);
            if (_userManager.GetRelationType(userProperty) == Prirenor.BusinessEntities.Entities.FactRelationType.Single_Multiple)
            {
                parametersQuery["tableName"] = _userManager.GetSourceRightEntityRelatedFact(userProperty);
            }
            else
            {
                parametersQuery["tableName"] = _userManager.GetSourceRelatedFact(userProperty);
            }

            var tableAlias = parametersQuery["tableName"];

            if (parametersQuery["tableName"] != USER_TABLE_NAME)
            {
                // Under OR, each joined table gets a new alias suffix, for example "DEPT0" and
                // then "DEPT1", so the OR terms compare separate joined rows. Otherwise the
                // current suffix is reused and the counter is left unchanged.
                if (condition.Operator.Equals(Operator.OR))
                {
                    tableAlias += postTableAlias++;
                }
                else
                {
                    tableAlias += postTableAlias.ToString();
                }

                // The many-to-many "different" case uses a NOT IN subquery rather than a join, so
                // no outer join is added for it.
                if (!IsNotEqualsOperatorAndMultipleMultipleRelation(userProperty, assignationRule.Operator))
                {
                    parametersQuery["outerJoinInfo"] = string.Format(" LEFT OUTER JOIN {2} {3} ON {0}.{1} = {3}.{1}", USER_TABLE_NAME, USER_TABLE_KEY_NAME, parametersQuery["tableName"], tableAlias);
                }
            }

            var parameterValue = AddParameterToQuery(assignationRule, valueToCompare, parameters);
            // A plain "<>" against a many-to-many relation would still match a user who has some
            // other row. The check is therefore reversed: exclude users who have any row equal to
            // the value.
            if (IsNotEqualsOperatorAndMultipleMultipleRelation(userProperty, assignationRule.Operator))
            {
                conditionRuleOperator = conditionRuleOperator.Replace("<>", "=").Replace("NOT IN", "IN");
                filter = string.Format("{0}.{1} NOT IN ( SELECT {1} FROM {2} {3} WHERE {1} = {0}.{1} AND {4} {5} {6})",
                    USER_TABLE_NAME,
                    USER_TABLE_KEY_NAME,
                    parametersQuery["tableName"],
                    tableAlias,
                    userPropertySource,
                    conditionRuleOperator,
                    parameterValue);
            }
            else
            {
                filter = string.Format("{0}.{1} {2} {3}",
                    tableAlias == string.Empty ? USER_TABLE_NAME : tableAlias,
                    userPropertySource,
                    conditionRuleOperator,
                    parameterValue);
            }
            // tableName is cleared and the advanced counter is saved, so the next rule starts
            // fresh but keeps unique aliases.
            parametersQuery["tableName"] = string.Empty;
            parametersQuery["postTableAlias"] = postTableAlias.ToString();
            parametersQuery["value"] = filter;

            return parametersQuery;
        }

        /// <summary>
        /// This function creates the parameters to be included in the query for filtering values
        /// </summary>
        /// <param name="assignationRule"> The rule to be compared </param>
        /// <param name="valueToCompare"> The string value to compare </param>
        /// <returns> the string value to be included in the filter </returns>
        string AddParameterToQuery(AssignationRule assignationRule, string valueToCompare, List<IParameter> parameters)
        {
            // IS NULL takes no value, so no parameter is bound or appended.
            if (assignationRule.Operator.Equals(RuleOperator.Empty))
                return string.Empty;
            var provider = _settings.GetDataProvider();
            // Only a Value rule's text is the entity subquery (GetSQLToFIndIdEntityValue) that reads
            // the bound Value; a variable or expression value is bound itself below.
            var valuesAreCastables = assignationRule.Value.HasValue && assignationRule.Type == AssignationRuleType.Value;
            string parameterValue;
            string parameterKey;
            // The parameter name comes from the number already collected, for example "@param3"
            // when three exist. This holds only while each rule adds one parameter and they are
            // moved into parameters below.
            var parameterIndex = parameters != null ? parameters.Count : 0;

            if (valuesAreCastables)
            {
                parameterKey = string.Format("@param{0}", parameterIndex);
                provider.AddParameter(parameterKey, assignationRule.Value.ToString());
                parameterValue = valueToCompare;
            }
            else
            {
                var parameter = new StringBuilder();

                if (valueToCompare.IndexOf("|") > 0)
                {
                    // A pipe-separated value such as "4|7|4" becomes the distinct ints 4 and 7,
                    // bound as one integer table parameter. Any non-integer item makes int.Parse
                    // throw.
                    var values = valueToCompare.Split('|').Select(int.Parse).ToList().Select(obj => obj).Distinct().ToList();
                    parameterKey = string.Format("@param{0}", parameterIndex);
                    var dataTable = TableParameter.CreateTableFromListParameterInt(values);
                    provider.AddParameter(ParameterFactory.CreateParameter(parameterKey, EDataType.Int, dataTable.Rows.Count, dataTable));
                }
                else
                {
                    parameterKey = string.Format("@param{0}", parameterIndex);
                    // The literal string "NULL" is bound as a null parameter, not as text.
                    provider.AddParameter(parameterKey, valueToCompare.Equals("NULL") ? null : valueToCompare);

                }
                parameter.Append(parameterKey + ", ");
                parameter.Remove((parameter.Length - 2), 2);
                parameterValue = parameter.ToString();
            }
            // Provider parameters are moved into the shared list and cleared, so the next rule's
            // index and parameters start clean.
            parameters.AddRange(provider.Parameters);
            provider.Parameters.Clear();
            // IN and NOT IN need parentheses around the table parameter.
            if (valueToCompare.Contains("|") && (assignationRule.Operator.Equals(RuleOperator.Equal) || assignationRule.Operator.Equals(RuleOperator.Different)))
            {
                parameterValue = "(" + parameterValue + ")";
            }
            return parameterValue;

        }

        bool IsNotEqualsOperatorAndMultipleMultipleRelation(CUserProperty userProperty, RuleOperator ruleOperator)
        {
            return ruleOperator == RuleOperator.Different && _userManager.GetRelationType(userProperty) == Prirenor.BusinessEntities.Entities.FactRelationType.Multiple_Multiple;
        }

        /// <summary>
        /// To avoid swithes and ifs the other way to create the query was usinga dictionary that will help us to set the
        /// comparing operator based on what it is provided.
        /// </summary>
        /// <param name="userProperty">The user property that will be used to match with the user property type</param>
        /// <param name="valueToCompareHasPipe"> Validate if the value has the pipe </param>
        Dictionary<RuleOperator, string> CreateDicOperators(CUserProperty userProperty, bool valueToCompareHasPipe)
        {
            var dicOperators = new Dictionary<RuleOperator, string>();
            var attribute = _userManager.GetAttribute(userProperty);

            dicOperators.Add(RuleOperator.Empty, " IS NULL ");
            dicOperators.Add(RuleOperator.GreaterThan, " > ");
            dicOperators.Add(RuleOperator.LessThan, " < ");
            dicOperators.Add(RuleOperator.MoreEqual, " >= ");
            dicOperators.Add(RuleOperator.LessEqual, " <= ");
            dicOperators.Add(RuleOperator.Like, " LIKE ");
            dicOperators.Add(RuleOperator.Is, " IS ");

            // Text attributes compare with LIKE or NOT LIKE. Any value containing a pipe always
            // uses IN or NOT IN, whatever the attribute type.
            dicOperators.Add(RuleOperator.Equal, !valueToCompareHasPipe ? (attribute == null || !attribute.Type.Equals(EDataType.Text) ? " = " : " LIKE ") : " IN ");
            dicOperators.Add(RuleOperator.Different, !valueToCompareHasPipe ? (attribute == null || !attribute.Type.Equals(EDataType.Text) ? " <> " : " NOT LIKE ") : " NOT IN ");

            return dicOperators;
        }

        #endregion Methods
    }
}
