/*
 * Holds one decision table read from JSON and solves it against a set of named input values. The
 * constructor reads the declared input parameters, output results and named conditions once. Solve
 * then evaluates every condition to 0 or 1 and walks the rule expressions in order. It builds the
 * output from the first rule whose expected values all match, falls back to the "default" entries
 * when none matches, and throws when neither applies. Outputs are template strings in which each
 * <name> placeholder is replaced by the input value with that name.
 */
using System;
using System.Collections.Generic;


using PrireNor.EntityManager;

using PrireNor.Resources;
using PrireNor.WFES;
using PrireNor.Cache;
using Prirenor.Settings;
using PrireNor.Util;
using Prirenor.Metadata;

using System.Web.UI.WebControls;
using System.Web;

using Prirenor.Trace;


namespace PrireNor.Render.JQuery.RuntimeGenerator
{
    /// <summary>
    /// Represents a decision table that is solved in runtime to generate the render properties
    /// </summary>
    public class DecisionTableDefinition
    {
        #region Attributes
        /// <summary>
        /// Raw table definition; its "rules" node is read again on every Solve call.
        /// </summary>
        Prirenor.UtilCommon.JSON.JSONObject jsondata;
        /// <summary>
        /// Declared inputs in file order; every key passed to SolveOutput must match one of these
        /// names.
        /// </summary>
        DecisionTableParameter[] parameters;
        /// <summary>
        /// Declared outputs; a solved result gets one key per distinct name listed here.
        /// </summary>
        DecisionTableResult[] results;
        #endregion

        #region Properties

        public DecisionTableParameter[] Parameters
        {
            get
            {
                return parameters;
            }
        }

        /// <summary>
        /// Linear search that ignores case, so an input named "XPath" matches a parameter declared
        /// as "xpath"; returns null when none matches.
        /// </summary>
        private DecisionTableParameter GetParameter(string name)
        {
            foreach(DecisionTableParameter parameter in Parameters)
            {
                if(parameter.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    return parameter;
                }
            }

            return null;
        }

        public DecisionTableResult[] Results
        {
            get
            {
                return results;
            }
        }
        #endregion Properties

        #region Constructors

        public DecisionTableDefinition(Prirenor.UtilCommon.JSON.JSONObject decisionTableJson)
        {
            this.jsondata = decisionTableJson;
            this.LoadTableInformation();
        }
        #endregion Constructors

        #region Methods

        #region HelperMethods
        /// <summary>
        /// Solves the decision tables using the given JSON as inputdata
        /// </summary>
        /// <param name="inputdata"></param>
        /// <returns></returns>
        internal Prirenor.UtilCommon.JSON.JSONObject Solve(Prirenor.UtilCommon.JSON.JSONObject inputdata)
        {
            // Conditions are solved once per call, so every rule compares against the same
            // snapshot of 0/1 values.
            Prirenor.UtilCommon.JSON.JSONObject solvedConditions = this.SolveDecisionConditions(inputdata);

            Prirenor.UtilCommon.JSON.JSONObject ruleFolderNode = this.jsondata.getJSONObject("rules");

            Prirenor.UtilCommon.JSON.JSONArray rules = ruleFolderNode.getJSONArray("expressions");

            // Rules are tried in declared order and the first match wins, so a more specific rule
            // must come before a broader one.
            for (int i = 0; i < rules.length(); i++)
            {
                Prirenor.UtilCommon.JSON.JSONObject currentrule = rules.getJSONObject(i);
                if (this.MatchRule(currentrule, solvedConditions))
                {
                    return SolveOutput(currentrule, inputdata);
                }
            }

            // The default path substitutes inputs without escaping and without checking that each
            // input is a declared parameter, unlike SolveOutput.
            if (ruleFolderNode.has("default"))
            {
                Prirenor.UtilCommon.JSON.JSONObject resultMock = new Prirenor.UtilCommon.JSON.JSONObject();
                Prirenor.UtilCommon.JSON.JSONArray defaultNode = ruleFolderNode.getJSONArray("default");
                Prirenor.UtilCommon.JSON.JSONObject solvedDefault = this.SolveDefault(defaultNode, inputdata);

                // Only results named by a default entry are copied, so an output with no default
                // entry is left out of the returned object.
                for (int i = 0; i < defaultNode.length(); i++)
                {
                    string name = defaultNode.getJSONObject(i).names().getString(0);
                    resultMock.put(name, solvedDefault.getString(name));
                }



                return resultMock;
            }


            // Reached when no rule matches and the table has no "default" node.
            throw new Exception("No condition path was found");
        }

        private Prirenor.UtilCommon.JSON.JSONObject SolveOutput(Prirenor.UtilCommon.JSON.JSONObject ruleObject, Prirenor.UtilCommon.JSON.JSONObject inputData)
        {

            Prirenor.UtilCommon.JSON.JSONObject toReturn = new Prirenor.UtilCommon.JSON.JSONObject();

            // Each element of "result" is a one-key object such as {"value":"<xpath>"}; only its
            // first key is read.
            Prirenor.UtilCommon.JSON.JSONArray result = ruleObject.getJSONArray("result");
            Prirenor.UtilCommon.JSON.JSONArray inputnames = inputData.names();

            // For each declared output, the first matching result pair gives the template; a
            // missing pair leaves an empty string.
            foreach (DecisionTableResult tableResult in this.results)
            {
                string entry = "";
                for (int i = 0; i < result.length(); i++)
                {
                    Prirenor.UtilCommon.JSON.JSONObject currentpair = result.getJSONObject(i);
                    string elementname = currentpair.names().getString(0);
                    if (elementname == tableResult.Name)
                    {
                        entry = currentpair.getString(elementname);
                        break;
                    }
                }

                for (int i = 0; i < inputnames.length(); i++)
                {
                    string paramName = inputnames.getString(i);
                    DecisionTableParameter parameter = this.GetParameter(paramName);
                    if (parameter == null)
                    {
                        // Every input key must be a declared parameter, even one whose placeholder
                        // does not appear in the template.
                        throw new Exception("Parameter '" + paramName + "' doesn't exist in decision table " );
                    }
                    string paramValue = inputData.getString(paramName);
                    // With escape char ' an input a'b becomes a\'b. For the filter input, a value
                    // that holds \'\' after this step is escaped once more, so x''y ends up as
                    // x\\'\\'y.
                    if(!string.IsNullOrEmpty(parameter.EscapeChar))
                    {
                        paramValue = paramValue.Replace(parameter.EscapeChar, "\\" + parameter.EscapeChar);
                        if(paramName.Equals("filter") && !string.IsNullOrEmpty(paramValue) && paramValue.Contains("\\'\\'"))
                        {
                            //hack to encode filter strings
                            paramValue = paramValue.Replace(parameter.EscapeChar, "\\" + parameter.EscapeChar);
                        }
                    }
                    // Values holding a double quote get their backslashes doubled and their quotes
                    // backslash-escaped, so a"b becomes a\"b; values without a quote keep their
                    // backslashes unchanged.
                    if (paramValue.Contains("\""))
                    {
                        paramValue = paramValue.Replace("\\", "\\\\").Replace("\"", "\\\"");
                    }
                    // Replacement is plain text and case-sensitive on the input key, e.g. template
                    // "list-<xpath>" with xpath "A.B" gives "list-A.B".
                    entry = entry.Replace("<" + paramName + ">", paramValue);
                }

                toReturn.put(tableResult.Name, entry);
            }

            return toReturn;

        }

        /// <summary>
        /// Builds each declared output from the default array the same way SolveOutput builds it
        /// from a rule, but inserts input values raw.
        /// </summary>
        private Prirenor.UtilCommon.JSON.JSONObject SolveDefault(Prirenor.UtilCommon.JSON.JSONArray defaultNode, Prirenor.UtilCommon.JSON.JSONObject inputData)
        {
            Prirenor.UtilCommon.JSON.JSONObject toReturn = new Prirenor.UtilCommon.JSON.JSONObject();
            Prirenor.UtilCommon.JSON.JSONArray inputnames = inputData.names();

            foreach (DecisionTableResult tableResult in this.results)
            {
                string entry = "";
                for (int i = 0; i < defaultNode.length(); i++)
                {
                    Prirenor.UtilCommon.JSON.JSONObject currentpair = defaultNode.getJSONObject(i);
                    string elementname = currentpair.names().getString(0);
                    if (elementname == tableResult.Name)
                    {
                        entry = currentpair.getString(elementname);
                        break;
                    }
                }

                for (int i = 0; i < inputnames.length(); i++)
                {
                    var paramName = inputnames.getString(i);
                    entry = entry.Replace("<" + paramName + ">", inputData.getString(paramName));
                }

                toReturn.put(tableResult.Name, entry);
            }

            return toReturn;
        }

        /// <summary>
        /// Determines if a given matrix rule matches the given condition set.
        /// </summary>
        /// <param name="currentrule">The rule to check</param>
        /// <param name="solvedConditions">The given condition set</param>
        /// <returns>Whether the rule is a match or not.</returns>
        private bool MatchRule(Prirenor.UtilCommon.JSON.JSONObject currentrule, Prirenor.UtilCommon.JSON.JSONObject solvedConditions)
        {
            // Only conditions named in the rule's expression are compared, so a condition left out
            // acts as a wildcard and an empty expression matches any input. Example:
            // {"hasXpath":1} matches when that condition evaluated to 1, whatever the others are.
            Prirenor.UtilCommon.JSON.JSONObject currentRuleExpression = currentrule.getJSONObject("expression");
            Prirenor.UtilCommon.JSON.JSONArray ruleElements = currentRuleExpression.names();

            for (int i = 0; i < ruleElements.length(); i++)
            {
                string currentRuleName = ruleElements.getString(i);

                if (currentRuleExpression.getInt(currentRuleName) != solvedConditions.getInt(currentRuleName))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Keyed by condition name and filled once by LoadConditions. The field initializer runs
        /// before the constructor body, so the dictionary exists when LoadConditions adds to it;
        /// Dictionary.Add throws on a repeated name.
        /// </summary>
        private Dictionary<string, DecisionTableCondition> conditions = new Dictionary<string, DecisionTableCondition>();
        /// <summary>
        /// Checks what conditions are true for the current properties.
        /// </summary>
        /// <param name="inputData"></param>
        /// <returns></returns>
        private Prirenor.UtilCommon.JSON.JSONObject SolveDecisionConditions(Prirenor.UtilCommon.JSON.JSONObject inputData)
        {
            Prirenor.UtilCommon.JSON.JSONObject solvedConditions = new Prirenor.UtilCommon.JSON.JSONObject();

            foreach (DecisionTableCondition condition in this.conditions.Values)
            {
                // Evaluate maps true to 1 and false to 0, matching the integers used in rule
                // expressions.
                solvedConditions.put(condition.Name, condition.Evaluate(inputData));
            }

            return solvedConditions;
        }

        /// <summary>
        /// Loads the information from the decision table.
        /// </summary>
        private void LoadTableInformation()
        {
            // Despite its name, resultsnode holds the input parameters. An "escape-char" entry
            // selects the two-argument constructor; otherwise the escape char stays empty and
            // SolveOutput does no escaping for that input.
            Prirenor.UtilCommon.JSON.JSONArray resultsnode = this.jsondata.getJSONArray("parameters"); // the inputs of the decision table
            Prirenor.UtilCommon.JSON.JSONArray columnsnode = this.jsondata.getJSONArray("output");

            this.parameters = new DecisionTableParameter[resultsnode.length()];
            for (int i = 0; i < resultsnode.length(); i++)
            {
                var currentResult = resultsnode.getJSONObject(i);
                string name = currentResult.getString("name");
                if (resultsnode.getJSONObject(i).has("escape-char"))
                {
                    string escapeChar = currentResult.getString("escape-char");
                    parameters[i] = new DecisionTableParameter(name, escapeChar);
                }
                else
                    parameters[i] = new DecisionTableParameter(name);
            }

            // Output names from "output" decide which keys every solved result has.
            this.results = new DecisionTableResult[columnsnode.length()];
            for (int i = 0; i < columnsnode.length(); i++)
            {
                var currentResult = columnsnode.getJSONObject(i);
                string name = currentResult.getString("name");
                results[i] = new DecisionTableResult(name);
            }

            // Conditions load last; Solve depends on all three collections being filled by the
            // constructor.
            this.LoadConditions();
        }

        /// <summary>
        /// Loads the conditions of the decision table defined on the "conditions" node.
        /// </summary>
        private void LoadConditions()
        {
            Prirenor.UtilCommon.JSON.JSONArray conditionsnode = this.jsondata.getJSONArray("conditions");

            for (int i = 0; i < conditionsnode.length(); i++)
            {
                Prirenor.UtilCommon.JSON.JSONObject currentNodePair = conditionsnode.getJSONObject(i);
                // Each condition entry is a one-key object mapping the condition name to its
                // expression text, e.g. {"noXpath":"empty(xpath)"}.
                string name = currentNodePair.names().getString(0);
                string conditionExpression = currentNodePair.getString(name);
                conditions.Add(name, new DecisionTableCondition(name, conditionExpression));
            }
        }
        #endregion HelperMethods
        #endregion Methods
    }
}
