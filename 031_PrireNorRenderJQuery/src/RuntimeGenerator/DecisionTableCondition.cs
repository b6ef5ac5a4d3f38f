using System;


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
    /// Decision Table conditions represent the conditions of the "decision-table" @JSON definition
    /// </summary>
    internal class DecisionTableCondition
    {

        /// <summary>
        /// Evaluates the given properties to see if a given condition is true.
        /// </summary>
        /// <param name="renderProperties"></param>
        /// <returns></returns>
        public delegate bool ConditionEvaluatorHandler(Prirenor.UtilCommon.JSON.JSONObject renderProperties);

        #region Attributes

        ConditionEvaluatorHandler evaluator;
        string evaluationproperty;
        string name = string.Empty;

        #endregion

        #region Properties
        /// <summary>
        /// Returns the name of the condition.
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
        }

        /// <summary>
        /// Returns the name of the render property that is being evaluated
        /// </summary>
        public string EvaluationProperty
        {
            get
            {
                return evaluationproperty;
            }
        }

        /// <summary>
        /// Returns the function that evaluates if the current condition is true or false
        /// </summary>
        public ConditionEvaluatorHandler Evaluator
        {
            get
            {
                return evaluator;
            }
        }
        #endregion Properties

        #region Constructors
        /// <summary>
        /// Builds a new decision table condition using the given parameters.
        /// </summary>
        /// <param name="conditionName">The name of the condition</param>
        /// <param name="conditionExpression">The expression that determines how the condition is being evaluated</param>
        public DecisionTableCondition(string conditionName, string conditionExpression)
        {
            this.name = conditionName;
            this.ParseConditionExpression(conditionExpression);
        }

        #endregion Constructors

        #region Methods


        /// <summary>
        /// Parses the condition to set the evaluation property and the condition evaluator.
        /// </summary>
        /// <param name="conditionExpression">The string @JSON representing the condition</param>
        private void ParseConditionExpression(string conditionExpression)
        {
            // Prefixes are tested in this order and matched with StartsWith, so an expression is
            // taken by the first keyword it begins with. A plain property name that happens to
            // start with one of these words is parsed as that function.
            if (conditionExpression.StartsWith("empty"))
            {
                evaluator = this.IsEmpty;
                // Every "(" and ")" is removed, so "empty(caption)" gives "caption". Parentheses
                // inside the argument are stripped too.
                evaluationproperty = conditionExpression.Replace("empty", "").Replace("(", "").Replace(")", "");
            }
            else if (conditionExpression.StartsWith("hasValue"))
            {
                evaluator = this.HasValue;
                evaluationproperty = conditionExpression.Replace("hasValue", "").Replace("(", "").Replace(")", "");
            }
            else if (conditionExpression.StartsWith("localizable"))
            {
                evaluator = this.Localizable;
                evaluationproperty = conditionExpression.Replace("localizable", "").Replace("(", "").Replace(")", "");
            }
            else if (conditionExpression.StartsWith("anyValueIsNotEmpty"))
            {
                evaluator = this.AnyValueIsNotEmpty;
                evaluationproperty = conditionExpression.Replace("anyValueIsNotEmpty", "").Replace("(", "").Replace(")", "");
            }
            else if (conditionExpression.StartsWith("equals"))
            {
                // The "equals" argument keeps its comma, so "equals(mode,edit)" gives "mode,edit".
                // The Equals evaluator splits it later.
                evaluator = this.Equals;
                evaluationproperty = conditionExpression.Replace("equals", "").Replace("(", "").Replace(")", "");
            }
            else
            {
                // With no known prefix, the whole expression is the property name and is read as a
                // boolean.
                evaluator = this.BooleanValue;
                evaluationproperty = conditionExpression;
            }
        }

        /// <summary>
        /// Checks if the property in evaluationproperty has no value in renderProperties
        /// </summary>
        /// <param name="renderProperties"></param>
        /// <returns></returns>
        public bool IsEmpty(Prirenor.UtilCommon.JSON.JSONObject renderProperties)
        {
            if (renderProperties.has(this.evaluationproperty))
            {
                // A property that is present but empty counts the same as a missing one.
                if (string.IsNullOrEmpty(renderProperties.getString(this.evaluationproperty)))
                {
                    return true;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks if the property in evaluationproperty has value in renderProperties
        /// </summary>
        /// <param name="renderProperties"></param>
        /// <returns></returns>
        public bool HasValue(Prirenor.UtilCommon.JSON.JSONObject renderProperties)
        {
            // A property that is absent also returns true, so HasValue is not the negation of
            // IsEmpty for missing keys.
            if (renderProperties.has(this.evaluationproperty))
            {
                if (string.IsNullOrEmpty(renderProperties.getString(this.evaluationproperty)))
                {
                    return false;
                }
                return true;
            }
            return true;
        }

        /// <summary>
        /// Evaluates the boolean value in evaluationproperty in the render properties
        /// </summary>
        /// <param name="renderProperties"></param>
        /// <returns></returns>
        public bool BooleanValue(Prirenor.UtilCommon.JSON.JSONObject renderProperties)
        {
            if (renderProperties.has(this.evaluationproperty))
            {
                // An empty string is treated as false before getBoolean is called, so getBoolean
                // never sees "".
                if (string.IsNullOrEmpty(renderProperties.getString(this.evaluationproperty)))
                {
                    return false;
                }
                return renderProperties.getBoolean(this.evaluationproperty);
            }
            return false;
        }

        /// <summary>
        /// True only when the property holds an entity GUID whose entity is a Catalog or
        /// MasterDetail. A missing, empty or unresolved entity gives false.
        /// </summary>
        public bool Localizable(Prirenor.UtilCommon.JSON.JSONObject parameters)
        {
            if (parameters.has(this.evaluationproperty))
            {
                string entityGuid = parameters.getString(this.evaluationproperty);

                if (string.IsNullOrEmpty(parameters.getString(this.evaluationproperty)))
                {
                    return false;
                }

                // Guid.Parse throws a FormatException when the value is not a GUID. This happens
                // before the entity lookup.
                int id = CEntityManager.GetEntityIdFromGuid(Guid.Parse(entityGuid));
                CEntity entity = CEntityManager.GetEntity(id);

                if (entity == null)
                    return false;

                return (entity.Type == Prirenor.Interfaces.Entities.EntityType.CATALOG || entity.Type == Prirenor.Interfaces.Entities.EntityType.MASTER_DETAIL);
            }
            return false;
        }

        /// <summary>
        /// Evaluates whether the condition is true or false here we map booleans to integers 
        /// true is 1 and false is 0.
        /// </summary>
        /// <param name="jsonRender"></param>
        /// <returns></returns>

        public int Evaluate(Prirenor.UtilCommon.JSON.JSONObject jsonRender)
        {
            // Conditions are stored as 1 or 0 so that MatchRule can compare them with the integer
            // values in each rule's expression.
            if (this.evaluator(jsonRender))
                return 1;
            return 0;
        }

        /// <summary>
        /// The property must hold a serialized JSON array. The result is true when any element is a
        /// non-empty object, a non-empty string, or any other non-null value.
        /// </summary>
        public bool AnyValueIsNotEmpty(Prirenor.UtilCommon.JSON.JSONObject obj)
        {
            if (obj.has(evaluationproperty))
            {
                // The "as" cast gives null when the parsed value is not an array, and the loop
                // below needs an array.
                Prirenor.UtilCommon.JSON.JSONArray serializedArray = Prirenor.UtilCommon.JSON.JSONParser.ParseJSON(obj.getString(evaluationproperty)) as Prirenor.UtilCommon.JSON.JSONArray;
                for (int i = 0; i < serializedArray.length(); i++)
                {
                    var value = serializedArray.get(i);
                    if (value == null)
                        continue;
                    if (value is Prirenor.UtilCommon.JSON.JSONObject)
                    {
                        if ((value as Prirenor.UtilCommon.JSON.JSONObject).names().length() > 0)
                            return true;
                    }
                    else if (value is string)
                    {
                        if (!string.IsNullOrEmpty(value as string))
                            return true;
                    }
                    else
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The argument must be "property,value", for example "mode,edit". The comparison is
        /// ordinal and case-sensitive, and an empty value never matches.
        /// </summary>
        public bool Equals(Prirenor.UtilCommon.JSON.JSONObject renderProperties)
        {
            string[] names = evaluationproperty.Split(',');

            if(renderProperties.has(names[0]))
            {
                string value = renderProperties.getString(names[0]);
                if (string.IsNullOrEmpty(value))
                {
                    return false;
                }
                // Only names[0] and names[1] are used. Text after a second comma is ignored, and a
                // missing comma throws IndexOutOfRangeException.
                if(value.Equals(names[1]))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion Methods
    }
}
