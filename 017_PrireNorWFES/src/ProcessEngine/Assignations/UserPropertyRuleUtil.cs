/*
 * Produces the comparison value text that UserPropertyAssignationSolver places in a user filter,
 * with one solver per rule kind. DataBindingUserProperty reads an XPath from the work item,
 * ExpressionUserProperty evaluates a rule expression, and ValueUserProperty returns SQL text from
 * the user manager. UserPropertyRuleUtil flattens results to strings: list items are joined with
 * "|", which AddParameterToQuery splits into an IN list, and a missing scalar becomes "NULL". An
 * empty string means no value, and ResolveRule then returns without building a filter.
 */
namespace PrireNor.WFES.ProcessEngine.Assignations
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using PrireNor.WFES.ProcessEngine.Users;
    using IUserManager = PrireNor.WFES.ProcessEngine.Users.IUserManager;
    using Prirenor.Metadata.ProcessEngine.Assignations;

    using Prirenor.BusinessEntities.Entities;
    using PrireNor.Organization;
    using Newtonsoft.Json;
    using PrireNor.EntityManager.Entities;
    using PrireNor.Web.Interfaces.BusinessRules;
    using PrireNor.EntityManager;
    using Prirenor.MD.BusinessEntities.ProcessExecution;
    using PrireNor.Defs;

    internal static class  UserPropertyRuleUtil
    {
        /// <summary>
        /// AddParameterToQuery turns this exact text into a null parameter value.
        /// </summary>
        private const string NULL = "NULL";
        /// <summary>
        /// Separator between list items; a value containing it is treated as multi-valued and gets
        /// IN or NOT IN.
        /// </summary>
        private const string PIPE = "|";

        /// <summary>
        /// Converts a object to the string representation
        /// </summary>
        /// <param name="obj">Object to be converted</param>
        /// <returns>String representation</returns>
        public static string ConvertObjectToString(object obj, CUserProperty userProperty, IUserManager userManager)
        {
            // An empty ArrayList, or one whose items are all null, yields an empty string rather
            // than "NULL".
            string res = string.Empty;
            EUserPropertyDataType type = userManager.GetUserPropertyDataType(userProperty);
            // Only String and DateTime property types get single quotes around each value.
            var strQuote = (type == EUserPropertyDataType.String || type == EUserPropertyDataType.DateTime) ? "'" : string.Empty;
            if (obj is ArrayList)
            {
                ArrayList arrayList = (ArrayList)obj;
                if (arrayList.Count > 0)
                {
                    foreach (var item in arrayList)
                    {
                        // Null items add nothing, not even a separator. For example, {"a", null,
                        // "b"} with a String property gives "'a'|'b'|" before trimming.
                        res += item != null ? strQuote + item.ToString() + strQuote + PIPE : string.Empty;
                    }

                    if (res.Length > 0)
                    {
                        // Drops the trailing separator, so "'a'|'b'|" becomes "'a'|'b'".
                        res = res.Remove(res.Length - 1, 1);
                    }
                }
            }
            else
            {
                // A null or DBNull scalar gives the unquoted "NULL". Any other scalar is quoted
                // according to the property type.
                res = (obj == null || obj == System.DBNull.Value) ? NULL : strQuote + obj.ToString() + strQuote; 
            }

            return res;
        }

        /// <summary>
        /// Converts a object to the string representation and does not add quotes, specially for GUID Manager
        /// </summary>
        /// <param name="obj">Object to be converted</param>
        /// <returns>String representation</returns>
        public static string ConvertObjectToStringNoQuote(object obj)
        {
            string res = string.Empty;

            if (obj is ArrayList)
            {
                ArrayList arrayList = (ArrayList)obj;
                if (arrayList.Count > 0)
                {
                    foreach (var item in arrayList)
                    {
                        res += item != null ? item.ToString() + PIPE : string.Empty;
                    }

                    if (res.Length > 0)
                    {
                        res = res.Remove(res.Length - 1, 1); //cut the last "|" because not is necessary                    
                    }
                }
            }
            else
            {                
                res = (obj == null || obj == DBNull.Value) ? NULL : obj.ToString();
            }
            return res;
        }

    }

    /// <summary>
    /// Solves Variable rules by reading the rule's DataBinding XPath from the work item.
    /// </summary>
    internal class DataBindingUserProperty: IUserPropertyRuleSolver 
    {
        IRuleManager _ruleManager;
        IUserManager _userManager;

        public DataBindingUserProperty(IRuleManager ruleManager, IUserManager userManager)
        {
            _ruleManager = ruleManager;
            _userManager = userManager;
        }
        #region IUserPropertyRuleSolver Members

        public string GetValue(AssignationRule assignationRule, Process process, int totalParameters, ICAPIWorkItem apiWorkItem, CUserProperty userProperty)
        {
            string valueToCompare = string.Empty;
            object valueToCompareObject = null;
            try
            {
                // Any exception from this lookup or from the conversion below goes to
                // ManageException.
                valueToCompareObject = apiWorkItem.GetXpathValueExpressionRule(assignationRule.DataBinding.Xpath);

                if (valueToCompareObject == null)
                {
                    valueToCompare = string.Empty;
                }
                else if (valueToCompareObject != null && valueToCompareObject is BaseEntity)
                {
                    BaseEntity baseEntity = (BaseEntity)valueToCompareObject;
                    valueToCompare = baseEntity.id.ToString();
                }
                else
                {
                    valueToCompare = UserPropertyRuleUtil.ConvertObjectToStringNoQuote(valueToCompareObject); //sets the evaluated value for this rule  
                }
            }
            catch
            {
                // The catch takes every exception type.
                valueToCompare = ManageException(assignationRule, process, apiWorkItem, userProperty); //apply the default rule
            }

            return valueToCompare;

        }

        /// <summary>
        /// Two-stage fallback. It first tries the rule manager's default value for the XPath, given
        /// the work item and process. If that throws, it uses the XPath text itself. Both results
        /// go through the quoting conversion, unlike the unquoted normal path.
        /// </summary>
        private string ManageException(AssignationRule assignationRule, Process process, ICAPIWorkItem apiWorkItem, CUserProperty userProperty)
        {
            try
            {                
                return UserPropertyRuleUtil.ConvertObjectToString(_ruleManager.GetDefaultValue(assignationRule.DataBinding.Xpath, new object[] { apiWorkItem, process }), userProperty, _userManager);
            }
            catch
            {
                return UserPropertyRuleUtil.ConvertObjectToString(assignationRule.DataBinding.Xpath, userProperty, _userManager);
            }
        }

        #endregion
    }

    /// <summary>
    /// Solves Expression, Expired and NotExpired rules by evaluating the rule's expression.
    /// </summary>
    internal class ExpressionUserProperty : IUserPropertyRuleSolver 
    {
        IRuleManager _ruleManager;
        IUserManager _userManager;

        public ExpressionUserProperty(IRuleManager ruleManager, IUserManager userManager)
        {
            _ruleManager = ruleManager;
            _userManager = userManager;
        }
        #region IUserPropertyRuleSolver Members

        public string GetValue(AssignationRule assignationRule, Process process, int totalParameters, ICAPIWorkItem apiWorkItem, CUserProperty userProperty)
        {
            // The evaluation receives the work item and the process's application properties, not
            // the process itself.
            object valueToCompare = _ruleManager.GetValidationRule(assignationRule.Expression.Value, new object[] { apiWorkItem, process.ApplicationProperties });
            if (valueToCompare is NonGeneratedEntity)
            {
                // NonGeneratedEntity maps to the empty "no value" result.
                return string.Empty;
            }
            return UserPropertyRuleUtil.ConvertObjectToStringNoQuote(valueToCompare);

        }

        #endregion
    }

    /// <summary>
    /// Solves Value rules, whose comparison text comes from the user manager instead of from the
    /// work item.
    /// </summary>
    internal class ValueUserProperty : IUserPropertyRuleSolver 
    {
        private readonly IUserManager _userManager;

        public ValueUserProperty(IUserManager userManager)
        {
            _userManager = userManager;
        }
        #region IUserPropertyRuleSolver Members

        public string GetValue(AssignationRule assignationRule, Process process, int totalParameters, ICAPIWorkItem apiWorkItem, CUserProperty userProperty)
        {
            // totalParameters is the count of parameters already bound. It matches the index
            // AddParameterToQuery uses for the @param key under which it binds the rule's Value,
            // and this text is then placed in the filter unchanged.
            return _userManager.GetSQLToFIndIdEntityValue(userProperty, totalParameters);
        }


        #endregion
    }
}
