/*
 * Evaluates a parsed search tree against a JSON token and returns a boolean match or whatever the
 * operator produces. Eval dispatches on the node kind. Operator nodes evaluate their operand
 * subtrees against the same context and pass the results to an operator from OperatorFactory.
 * Constant nodes do a case-insensitive substring search through the JSON. Other nodes pass the
 * context through their evaluable children in order.
 */
using Prirenor.oData.Core.Query.Actions.Evaluators.Operators;
using Prirenor.oData.Core.Query.Actions.Parsers;
using Prirenor.oData.Core.Query.Actions.Parsers.Elements;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Prirenor.oData.Core.Query.Actions.Evaluators
{
    internal static class SearchEvaluatorExtension
    {
        public static object ParseAndEval(this SearchParser parser, JToken context, string expression)
        {
            return parser.Parse(expression).Eval(context);
        }
        
        /// <summary>
        /// A node that is neither operator nor constant and has no child list, such as a lexical
        /// token, yields null.
        /// </summary>
        public static object Eval(this Element<Search> element, object context)
        {
            // Is operator?
            if (element is OperatorElement<Search> operatorExpression)
            {
                return EvalOperator(context, operatorExpression);
            }

            // Is constant?
            if (element is ConstantElement<Search> constantExpression)
            {
                return EvalConstant(context, constantExpression);
            }

            if (element.Children != null)
            {
                return EvalChildren(element, context);
            }

            return null;
        }

        /// <summary>
        /// Walks the JSON recursively. An object matches if any property value matches, nested
        /// objects and arrays are searched the same way, and a scalar matches on its text. For
        /// example, {"title":"Blue Lamp"} with constant "lamp" matches because "blue lamp" contains
        /// "lamp".
        /// </summary>
        private static bool EvalConstant(object context, ConstantElement<Search> element)
        {
            if (context == null) return false;
            var value = element.Value;

            if (context is JObject contextObject)
            {
                return contextObject.Properties().Where(j => {

                    if (j.Value is JObject || j.Value is JArray) return EvalConstant(j.Value, element);

                    return Match(j.Value.ToString(), element.Value.ToString());

                }).Any();
            }

            if (context is JArray jarray)
            {

                return jarray.Children().Where(j => EvalConstant(j, element)).Any();

            }

            if (context is JValue JValue)
            {
                return Match(JValue.ToString(), value.ToString());
            }

            return false;
        }

        /// <summary>
        /// Both sides are lowercased, so "LAMP" finds "lamp", and an empty search term matches
        /// every value.
        /// </summary>
        private static bool Match(string a, string b)
        {
            return a.ToLower().Contains(b.ToLower());
        }

        /// <summary>
        /// Each child's result becomes the context for the next child, so with one child this
        /// returns that child's result. With no children the incoming context is returned
        /// unchanged.
        /// </summary>
        private static object EvalChildren(Element<Search> element, object context)
        {
            if (element.HasChildren)
            {
                foreach (Element<Search> child in element.EvaluableChildren())
                {
                    context = child.Eval(context);
                }
            }
            return context;
        }

        /// <summary>
        /// NOT uses only the first evaluable child, and every other operator uses the first and
        /// last. This relies on OperatorElement.AddChild absorbing the keyword so only operands
        /// remain as evaluable children.
        /// </summary>
        private static object EvalOperator(object context, OperatorElement<Search> element)
        {
            Operator currentOperator = null;
            if (element.IsUnary())
            {
                var firstChild = element.EvaluableChildren().First();
                currentOperator = OperatorFactory.GetOperator<Search>(element.OperatorType, firstChild.Eval(context), null);
            }
            else
            {
                var firstChild = element.EvaluableChildren().First();
                var lastChild = element.EvaluableChildren().Last();
                currentOperator = OperatorFactory.GetOperator<Search>(element.OperatorType, firstChild.Eval(context), lastChild.Eval(context));
            }
            return currentOperator.Eval();
        }
    }
}
