/*
 * Picks the one outgoing path of an ad hoc exclusive split when a work item enters it. onEnter
 * fetches the live task definition and passes its successors to getValidTransitions, which calls
 * evalExpression for each conditional successor in list order. evalExpression builds a text
 * expression from a successor's conditions and fills its variables from the work item's scope
 * through TransformValue. It then evaluates that expression. The resulting list holds exactly one
 * successor, or a ProcessException is thrown, and that list goes to the process's
 * DoAdhocTransitions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Prirenor.Metadata.Process.AdHoc;
using Prirenor.Injection;
using PrireNor.Web.Interfaces.AdhocProcesses;
using Prirenor.Expression;
using Prirenor.Expression.Elements.Literals;
using PrireNor.Defs;


using PrireNor.PAL;
using PrireNor.WFES.ExceptionManagement.WFE;
using Prirenor.UtilCommon;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.WFES.ProcessEngine.AdhocProcesses;

namespace PrireNor.WFES
{
    public class AdhocXOrSplitTask : CSplitTask
    {
        public AdhocXOrSplitTask()
            : base()
        { }

        public override void onEnter(ETaskEventType tskEvtType, CWorkItem workItem)
        {            
            ILiveProcessTaskService service = ServiceLocator.GlobalLazyComponentForLegacyCode<ILiveProcessTaskService>.Service;
            Guid guidAdhocProcess = workItem.Process.IdAdhocProcess.Value;
            AdhocTask adHocTask = service.GetTask(guidAdhocProcess, this.IdAdhocTask.Value);

            workItem.Process.DoAdhocTransitions(workItem, this.getValidTransitions(workItem, adHocTask.Successors));
        }

        /// <summary>
        /// Return validate transition, else or with some valid expression (but no else transition was provided)
        /// </summary>
        private List<Successor> getValidTransitions(CWorkItem workItem, List<Successor> transitions)
        {
            // Precedence is fixed. The first successor in list order whose non-empty expression is
            // true wins and ends the scan. Failing that, the first else successor is taken, then
            // the first successor with no conditions, and otherwise a ProcessException is thrown.
            // Example: with [A false, B else, C no conditions, D true] the result is D; if D were
            // false it would be B.
            List<Successor> validTransitions = new List<Successor>();

            // Get "else" and transitions with expression        
            Successor secondValidTransition = null;            
            Successor elseTransition = null;

            foreach (Successor transition in transitions)
            {
                if (transition.IsElse)
                {
                    // Only the first else successor is kept, and later ones are ignored.
                    if (elseTransition == null)
                        elseTransition = transition;
                    continue;
                }
                else
                {
                    Expression transitionExpression = transition.Expression;
                    // A null expression or a null or empty Conditions list counts as having no
                    // condition, so the successor is never evaluated and can only be an
                    // unconditional fallback.
                    bool hasExpression = transitionExpression != null && transitionExpression.Conditions != null && transitionExpression.Conditions.Count > 0;

                    if (hasExpression && this.evalExpression(workItem.Scope, transitionExpression))
                    {
                        validTransitions.Add(transition);
                        // Stopping here keeps the split to a single path, even if later conditions
                        // would also be true.
                        break;
                    }

                    if (!hasExpression && secondValidTransition == null)
                        secondValidTransition = transition;
                }              
            }

            // If no valid transition was found, get "else" or with some valid expression (but no else transition was provided)
            if (validTransitions.Count == 0)
            {
                if (elseTransition != null)
                    validTransitions.Add(elseTransition);                
                else if (secondValidTransition != null)
                    validTransitions.Add(secondValidTransition);    
                else
                    throw new ProcessException(BaseApplicationException.ENumberError.ExceptionProcessNoValidTransition,
                        string.Format(Prirenor.UtilCommon.CResources.GetResourceString("CTask_NoValidTrasitionsGo", "No valid transitions to go from Task (id:{0}) "),
                                                      workItem.Task.Id));
            }

            return validTransitions;
        }

        /// <summary>
        /// Gets the condition value formatted for the expression string
        /// </summary>
        private object getFormattedValue(Condition condition)
        {
            // Strings and Guids are wrapped in single quotes so the parser reads them as literals,
            // while other values go in as their default text. Example: the string abc becomes
            // 'abc', and the number 10 stays 10.
            if ((condition.Value is string || condition.Value is Guid))
                return string.Format("'{0}'", condition.Value);
            return condition.Value;
        }

        /// <summary>
        /// Evaluate the expression
        /// </summary>
        private bool evalExpression(IScopeable scope, Expression expression)
        {
            StringBuilder expressionString = new StringBuilder();
            int iCnt = 0;

            // Genrate expression string
            foreach (Condition condition in expression.Conditions)
            {                
                // Each condition becomes "Property Oper Value". Any operator whose text contains
                // "is", found by a substring test, takes no value. Example: Property Amount, Oper
                // >, Value 10 gives "Amount > 10".
                expressionString.Append(condition.Property).Append(" " + condition.Oper + " ")   
                    .Append(condition.Oper.Contains("is") ? string.Empty : this.getFormattedValue(condition));
                iCnt++;

                // The joiner goes only between conditions, never after the last one. AllConditions
                // gives AND, and any other EvaluationType gives OR. Example: two conditions under
                // AllConditions give "A > 1 AND B = 'x'".
                if (iCnt < expression.Conditions.Count)
                {
                    string operand = expression.EvaluationType == EvaluationType.AllConditions ? "AND" : "OR";
                    expressionString.Append(" ").Append(operand).Append(" ");
                }
            }

            // Evaluate the expression
            ExpressionParser parser = new ExpressionParser();
            parser.ParseExpression(expressionString.ToString(), false);
            // Each variable named in the expression is resolved as an XPath against the scope. The
            // scope is cast to IXPathable, so it must implement that interface.
            foreach (VariableLiteral literal in parser.VariableLiterals.Values)
            {
                string varName = literal.GetName().Trim();
                object script = ((IXPathable)scope).getXPath(varName);
                object tValue = TransformValue(scope, varName, script);

                parser.VariableLiterals[varName].InternalValue = tValue;
            }

            // The result is cast to bool, so the built expression must evaluate to a boolean.
            return (bool)parser.EvalExpression();
        }

        /// <summary>
        /// Converts adhoc types to un-adhoc equivalents
        /// </summary>
        private static object TransformValue(IScopeable scope, string varName, object value)
        {
            // Entities are reduced to a comparable key: a generic entity to its Guid and any other
            // entity to its id.
            var res = value as IBaseEntity;
            if (res != null)
            {
                var generic = res as IGenericBaseEntity;
                if (generic != null)
                {
                    value = generic.GetGuid();
                }
                else
                {
                    value = res.getId();
                }
            }
            else if (scope is IAdhocCaseScope && ((IAdhocCaseScope)scope).GetPropertyType(varName) == "System.DateTime")
            {
                // Transform dates for SOAP transaction, in order to make it possible to compare
                if (value is string)
                {
                	// For a DateTime property of an ad hoc case scope, a string value is parsed
                	// with the JSON date format under the invariant culture. ParseExact throws if
                	// the text doesn't match that format.
                	value = DateTime.ParseExact((string)value, DateTimeDefinitions.jsonDateTimeFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo);
                }
                else if (value == null)
                {
                    // A null date becomes DateTime.MinValue, so the parser still receives a
                    // DateTime to compare.
                    value = DateTime.MinValue;
                }
            }

            return value;
        }        
    }
}
