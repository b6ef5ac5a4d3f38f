using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using PrireNor.Web.Interfaces.BusinessRules;
using PrireNor.WFES.ProcessEngine.Data;
using PrireNor.WFES.ProcessEngine.Settings;
using PrireNor.WFES.ProcessEngine.Users;
using Prirenor.DA;
using Prirenor.Injection.Factories;
using Prirenor.Metadata.ProcessEngine.Assignations;
using Prirenor.MD.BusinessEntities.ProcessExecution;
using Process = Prirenor.MD.BusinessEntities.ProcessExecution.Process;

namespace PrireNor.WFES.ProcessEngine.Assignations
{
    /// <summary>
    /// Builds a SQL user filter from a precondition's condition tree, then narrows the matching
    /// users with the precondition's assignation method.
    /// </summary>
    internal class PreconditionManager
    {
        private readonly IUserManager _userManager;
        private readonly IAssignationRuleManagerFactory _assignationRuleManagerFactory;
        private readonly ILogger _logger;
        private readonly AssignationMethodManager _assignationMethodManager;
        private readonly IRuleManager _ruleManager;
        private readonly IDataFacade _dataFacade;

        //Const
        private const string TABLES_NAME_PREC = "tablesName";
        private const string JOIN_PREC = "join";
        private const string OUTERJOIN_PREC = "outerJoin";
        private const string TEMP_TABLES_CREATION_QUERY_PREC = "tempTablesCreationQuery";
        private const string TEMP_TABLES_DELETE_QUERY_PREC = "tempTablesDeleteQuery";
        private const string FILTER_PREC = "filter";
        private const string POS_TABLE_ALIAS = "POS_TABLE_ALIAS";

        ///<summary>
        ///Constructor by Injection
        ///</summary>
        /// <param name="ruleManager"></param>
        /// <param name="logger"></param>
        /// <param name="dataFacade"></param>
        /// <param name="userManager"></param>
        /// <param name="timeZoneManager"></param>
        /// <param name="assignationRuleManagerFactory"></param>
        ///
        public PreconditionManager(IRuleManager ruleManager, IDataFacade dataFacade, ILogger logger, IUserManager userManager, ITimeZoneManager timeZoneManager, IAssignationRuleManagerFactory assignationRuleManagerFactory)
        {
            // Inject business rule element
            _ruleManager = ruleManager;
            _logger = logger;
            _userManager = userManager;
            _dataFacade = dataFacade;
            _assignationMethodManager = new AssignationMethodManager(_logger, dataFacade, _userManager, timeZoneManager);
            _assignationRuleManagerFactory = assignationRuleManagerFactory;
        }

        /// <summary>
        /// Resolves the preconditions.
        /// </summary>
        /// <param name="precondition">The precondition.</param>
        /// <param name="process">The process.</param>
        /// <param name="task">The task.</param>
        /// <param name="apiWorkItem">The API work item.</param>
        /// <param name="idUserToSkip"></param>
        /// <returns></returns>
        public List<int> GetPreconditionUserIds(Precondition precondition, Process process, Task task, ICAPIWorkItem apiWorkItem, int idUserToSkip)
        {
            var userAssigned = new List<int>();

            List<int> usersIdPrecondition = null;

            // A precondition with no rule always applies. Otherwise its rule must evaluate to
            // true, or no user is returned.
            if (!precondition.Rule.HasValue || _ruleManager.EvaluateRule(precondition.Rule.Value, new object[] { apiWorkItem, process.ApplicationProperties }))
            {
                usersIdPrecondition = GetPreselectedUserIds(precondition, process, apiWorkItem);
                // Removing the releasing user has to happen before logging and method selection,
                // so that user is never picked again.
                usersIdPrecondition = SkipUserByRelease(usersIdPrecondition, apiWorkItem, idUserToSkip);

                if (usersIdPrecondition != null)
                {
                    //Refactor Log of assignation Logic 
                    _logger.AddToAssignationLog(process.ProcessDefinition.Id, process.Id, task.Id, apiWorkItem.Id, usersIdPrecondition, DateTime.Now, Prirenor.UtilCommon.Interfaces.AssignationLog.EAssignationLogType.INITIAL);
                    if (_logger.IsLevelEnabled(TraceLevel.Info))
                    {
                        _logger.TraceInformation(FormatPreselectedIds(usersIdPrecondition));
                    }
                    // If the rule is false, the result is an empty list, never null.
                    userAssigned = _assignationMethodManager.GetSelectedUserByLoadMethod(usersIdPrecondition, precondition, process, task, apiWorkItem);
                }
            }

            return userAssigned;
        }

        /// <summary>
        /// Validate the controls that are within the bag within the idUserToSkip argument.
        /// </summary>
        /// <param name="usersIdPrecondition"></param>
        /// <param name="apiWorkItem"></param>
        /// <param name="idUserToSkip"></param>
        /// <returns></returns>
        private List<int> SkipUserByRelease(List<int> usersIdPrecondition, ICAPIWorkItem apiWorkItem, int idUserToSkip)
        {
            // The ids -1 and 0 both mean "no user to skip". Any other id either filters that user
            // out or, when the work item cannot be released, stops the assignment with a
            // configuration error.
            bool canRealeaseActivity = apiWorkItem.CanRelease;

            // Validate if the activity could be released to remove the control
            if (idUserToSkip != -1 && canRealeaseActivity && idUserToSkip != 0)
            {
                usersIdPrecondition = usersIdPrecondition.FindAll(id => id != idUserToSkip);
            }

            // When idUserToSkip is greater than 0, could not release the activity with configuration error when ReleaseSkipUser is False
            else if (!canRealeaseActivity && idUserToSkip != 0 && idUserToSkip != -1)
            {
                throw new Exception(ReleaseActivityResponseType.ConfigurationError.ToString());
            }
            return usersIdPrecondition;
        }

        private string FormatPreselectedIds(List<int> preselectedUserIds)
        {
            var preselectedIdsInformation = new StringBuilder();
            foreach (var id in preselectedUserIds)
            {
                preselectedIdsInformation.AppendFormat("possibleAssigneesIds id=\"{0}\" \r\n", id);
            }

            return preselectedIdsInformation.ToString();
        }

        /// <summary>
        /// Executes the sql of the preselect users
        /// </summary>
        /// <param name="precondition">List of rules to assign</param>
        /// <param name="process">Current process</param>
        /// <param name="apiWorkItem">APIWorkItem</param>
        /// <returns>List of users they fulills the precondition criteria</returns>
        private List<int> GetPreselectedUserIds(Precondition precondition, Process process, ICAPIWorkItem apiWorkItem)
        {
            // Every clause starts empty and the alias position starts at "1". Later steps only
            // append to these strings, so each call needs a new dictionary.
            var parametersPrecondition = CreateDicPreconditionParameters();
            var parameters = new List<IParameter>();

            parametersPrecondition = ResolveConditions(precondition.Condition, process, apiWorkItem, parametersPrecondition, true, parameters);

            // The organization join is added last, after all rules have contributed their joins,
            // so it is never checked for duplicates by ValidateValue.
            if (_userManager.IsMultiOrganization())
            {
                parametersPrecondition[OUTERJOIN_PREC] += $" INNER JOIN USERORG ON USERORG.idUser = WFUser.idUser AND USERORG.idOrg = {process.Organization.Id}";
            }

            return _userManager.GetUserIds(parametersPrecondition[TABLES_NAME_PREC], parametersPrecondition[JOIN_PREC],
                    parametersPrecondition[OUTERJOIN_PREC], parametersPrecondition[FILTER_PREC],
                    parametersPrecondition[TEMP_TABLES_CREATION_QUERY_PREC], parametersPrecondition[TEMP_TABLES_DELETE_QUERY_PREC],
                    parameters);
        }

        /// <summary>
        /// Resolve Conditions and Rules recursively
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="process"></param>
        /// <param name="apiWorkItem"></param>
        /// <param name="parametersPrecondition"></param>
        /// <param name="isTopOfTree"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private Dictionary<string, string> ResolveConditions(Prirenor.Metadata.ProcessEngine.Assignations.Condition condition, Process process, ICAPIWorkItem apiWorkItem, Dictionary<string, string> parametersPrecondition, bool isTopOfTree, List<IParameter> parameters)
        {
            // Rule managers get the current alias position. This position is only advanced by OR
            // conditions in ModifyFilter, so tables under separate OR branches get distinct
            // aliases.
            var parametersAssignationRule = CreateDicAssingationRuleParameters(parametersPrecondition[POS_TABLE_ALIAS]);

            var groupStart = parametersPrecondition[FILTER_PREC].Length;
            parametersPrecondition[FILTER_PREC] += "(";
            var cant = 0;
            // cantTotal is one less than the number of children when Conditions is null. With
            // children it equals Rules.Count + Conditions.Count, so the last child still gets an
            // operator, which the trailing-operator trim below removes. A null Rules counts as zero.
            var cantTotal = (condition.Rules != null ? condition.Rules.Count : 0) + (condition.Conditions != null ? condition.Conditions.Count : -1);

            //Rules
            if (condition.Rules != null)
            {
                foreach (var assignationRule in condition.Rules)
                {
                    parametersAssignationRule = _assignationRuleManagerFactory.GetInstance(assignationRule.Type.Value).ResolveRule(condition, assignationRule, apiWorkItem, process, parametersAssignationRule, parameters);
                    // A rule's operator is appended only when it is not the last item. With 2
                    // rules and no child conditions, cantTotal is 1, so only the first rule gets "
                    // AND ".
                    parametersPrecondition = ModifyPreconditionParameters(parametersPrecondition, parametersAssignationRule, condition.Operator, cant < cantTotal);
                    cant++;
                }
            }

            //Conditions
            if (condition.Conditions != null)
            {
                foreach (var conditionChild in condition.Conditions)
                {
                    var lengthBeforeChild = parametersPrecondition[FILTER_PREC].Length;
                    parametersPrecondition = ResolveConditions(conditionChild, process, apiWorkItem, parametersPrecondition, false, parameters);
                    cant++;
                    // The operator is appended after each non-empty child condition, including the
                    // last one, and is trimmed just below.
                    if (parametersPrecondition[FILTER_PREC].Length > lengthBeforeChild)
                    {
                        parametersPrecondition[FILTER_PREC] += (cant <= cantTotal ? GetConditionOperatorName(condition.Operator) : "");
                    }
                }
            }

            var conditionOperator = GetConditionOperatorName(condition.Operator);
            // Removes a dangling " AND " or " OR ". A rule that produced an empty value can leave
            // the operator at the end.
            if (parametersPrecondition[FILTER_PREC].EndsWith(conditionOperator))
            {
                parametersPrecondition[FILTER_PREC] = parametersPrecondition[FILTER_PREC].Remove(parametersPrecondition[FILTER_PREC].Length - conditionOperator.Length, conditionOperator.Length);
            }
            parametersPrecondition = ModifyFilter(condition, parametersPrecondition, isTopOfTree);

            // If nothing follows this group's "(", the whole group is dropped,
            // so empty conditions add nothing to the SQL.
            if (parametersPrecondition[FILTER_PREC].Length > groupStart + 1)
            {
                parametersPrecondition[FILTER_PREC] += ")";
            }
            else
            {
                parametersPrecondition[FILTER_PREC] = parametersPrecondition[FILTER_PREC].Substring(0, groupStart);
            }

            return parametersPrecondition;
        }

        /// <summary>
        /// Modifies the filter.
        /// </summary>
        /// <param name="condition">The condition.</param>
        /// <param name="parametersPrecondition">The parameters.</param>
        /// <param name="topLevel">if set to <c>true</c> [top level].</param>
        /// <returns></returns>
        private Dictionary<string, string> ModifyFilter(Prirenor.Metadata.ProcessEngine.Assignations.Condition condition, Dictionary<string, string> parametersPrecondition, bool topLevel)
        {
            var filter = parametersPrecondition[FILTER_PREC];

            // Each OR condition advances the alias counter, so later rules use new table aliases
            // and do not reuse joins made for another branch.
            if (condition.Operator == Prirenor.Metadata.ProcessEngine.Assignations.Operator.OR)
            {
                var aliasPos = Convert.ToInt32(parametersPrecondition[POS_TABLE_ALIAS]) + 1;
                parametersPrecondition[POS_TABLE_ALIAS] = Convert.ToString(aliasPos);
            }

            if (filter.Length > 1)
            {
                // At top level the operator is put before the group so that it chains onto the
                // neutral seed below. For OR, the result is " AND (1=0  OR ((...)))".
                filter = (topLevel ? GetConditionOperatorName(condition.Operator) : string.Empty) + "(" + filter + ")";
            }

            if (topLevel && filter.Length > 1)
            {
                // The seed is the identity of the operator: 1=0 for OR, 1=1 for AND. This keeps
                // the combined clause true to the rules alone.
                var andOrCheck = condition.Operator.Equals(Prirenor.Metadata.ProcessEngine.Assignations.Operator.OR) ? "1=0 " : "1=1";

                // Only the top-level call replaces the filter with the final AND-prefixed clause.
                // Nested calls return their filter unwrapped, and the caller adds the outer
                // parentheses.
                parametersPrecondition[FILTER_PREC] = " AND (" + andOrCheck + filter + ")";
            }

            return parametersPrecondition;
        }

        /// <summary>
        /// Modify the precondition paramaters according with the parameters of the AssignationRule
        /// </summary>
        /// <param name="parametersPrecondition">The parameters precondition</param>
        /// <param name="parametersAssignationRule">The parameters of de assignation rule </param>
        /// <returns>Parameters Precondition modified</returns>
        private Dictionary<string, string> ModifyPreconditionParameters(Dictionary<string, string> parametersPrecondition, Dictionary<string, string> parametersAssignationRule, Prirenor.Metadata.ProcessEngine.Assignations.Operator conditionOperator, bool putOperator)
        {
            var value = parametersAssignationRule["value"];

            //Filter
            if (value != string.Empty)
            {
                var operatorFilter = putOperator ? GetConditionOperatorName(conditionOperator) : string.Empty;
                parametersPrecondition[FILTER_PREC] += value + operatorFilter;
            }

            //Tables
            var param = ValidateValue(parametersAssignationRule["tableName"], parametersPrecondition[TABLES_NAME_PREC]);
            parametersPrecondition[TABLES_NAME_PREC] += param.Length > 0 ? param + "," : "";

            //Outer Join
            param = ValidateValue(parametersAssignationRule["outerJoinInfo"], parametersPrecondition[OUTERJOIN_PREC]);
            parametersPrecondition[OUTERJOIN_PREC] += param.Length > 0 ? " " + param : "";

            //Temp Tables
            param = ValidateValue(parametersAssignationRule["tempTableName"], parametersPrecondition[TABLES_NAME_PREC]);
            parametersPrecondition[TABLES_NAME_PREC] += param.Length > 0 ? ", " + param : "";

            //Temp Join
            param = ValidateValue(parametersAssignationRule["tempJoinInfo"], parametersPrecondition[JOIN_PREC]);
            parametersPrecondition[JOIN_PREC] += param.Length > 0 ? " " + param : "";

            return parametersPrecondition;
        }

        /// <summary>
        /// Validate if a parameter string is contained in a string
        /// </summary>
        /// <param name="paramAssignationRule">the string to find</param>
        /// <param name="paramPrecondition">the string</param>
        /// <returns>string with the param or empty</returns>
        private string ValidateValue(string paramAssignationRule, string paramPrecondition)
        {
            var param = "";
            // This is a plain substring test, so a name contained in a longer table or join name
            // already in the list counts as present and is skipped.
            if (paramAssignationRule != string.Empty && paramPrecondition.IndexOf(paramAssignationRule) < 0)
            {
                param = paramAssignationRule;
            }
            return param;
        }

        /// <summary>
        /// Create a dictionary with the parameters resulting of a AssignationRule
        /// </summary>
        /// <param name="posTableAlias">Number to differentiate the alias of the tables</param>
        /// <returns>Dictionary with parameters</returns>
        private Dictionary<string, string> CreateDicAssingationRuleParameters(string posTableAlias)
        {
            // The keys are the contract with rule managers: ModifyPreconditionParameters reads
            // "value", "tableName", "outerJoinInfo", "tempTableName" and "tempJoinInfo".
            return new Dictionary<string, string>{
                        {"value",""},
                        {"postTableAlias", posTableAlias},
                        {"tableName",""},
                        {"outerJoinInfo",""},
                        {"tempTableName",""},
                        {"tempJoinInfo",""}
                    };
        }

        /// <summary>
        /// Create a dictionary with the parameters of a Precondition
        /// </summary>
        /// <returns>Dictionary with parameters</returns>
        private Dictionary<string, string> CreateDicPreconditionParameters()
        {
            return new Dictionary<string, string>{
                        {TABLES_NAME_PREC,""},
                        {JOIN_PREC,""},
                        {OUTERJOIN_PREC,""},
                        {TEMP_TABLES_CREATION_QUERY_PREC,""},
                        {TEMP_TABLES_DELETE_QUERY_PREC, ""},
                        {FILTER_PREC,""},
                        {POS_TABLE_ALIAS, "1"},
                    };
        }

        /// <summary>
        /// Gets the name of the condition operator.
        /// </summary>
        /// <param name="conditionOperator">The condition operator.</param>
        /// <returns></returns>
        private string GetConditionOperatorName(Prirenor.Metadata.ProcessEngine.Assignations.Operator conditionOperator)
        {
            if (conditionOperator.Equals(Prirenor.Metadata.ProcessEngine.Assignations.Operator.AND))
            {
                return " AND ";
            }
            if (conditionOperator.Equals(Prirenor.Metadata.ProcessEngine.Assignations.Operator.OR))
            {
                return " OR ";
            }

            // An operator that is neither AND nor OR yields an empty string, so items under it are
            // concatenated with no SQL operator between them.
            return string.Empty;
        }
    }
}
