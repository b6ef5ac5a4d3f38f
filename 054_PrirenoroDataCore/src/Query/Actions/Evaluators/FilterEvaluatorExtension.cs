/*
 * Evaluates a parsed filter expression tree against a JSON context and returns the result, usually
 * a boolean. Eval sends each element to one handler by kind. Variables read properties from a
 * JObject or gather them across a JArray, and operators evaluate their arguments and pass them to
 * OperatorFactory. Lambda functions run their body once per array item, and functions evaluate
 * their arguments into FunctionParameters for FunctionEvaluatorFactory. Any other element with
 * children is evaluated child by child, and each result becomes the context for the next.
 */
using System.Collections.Generic;
using System.Linq;
using Prirenor.oData.Core.Exceptions;
using Prirenor.oData.Core.Query.Actions.Evaluators.Functions;
using Prirenor.oData.Core.Query.Actions.Parsers;
using Prirenor.oData.Core.Query.Actions.Parsers.Elements;
using Newtonsoft.Json.Linq;

namespace Prirenor.oData.Core.Query.Actions.Evaluators
{
    public static class FilterEvaluatorExtension
    {
        /// <summary>
        /// An empty or null expression matches everything by returning true. Otherwise the
        /// expression is parsed and its tree is evaluated against the context.
        /// </summary>
        public static object ParseAndEval(this FilterParser parser, object context, string expression)
        {
            if (string.IsNullOrEmpty(expression))
            {
                return true;
            }
            return parser.Parse(expression).Eval(context);
        }

        /// <summary>
        /// The kinds are tested in this order, so a variable never reaches the operator or function
        /// checks. LambdaFunctionElement is tested before FunctionElement, so a lambda element that
        /// would also pass that cast takes the lambda path. An element that matches no kind and has
        /// no children yields null.
        /// </summary>
        public static object Eval(this Element<Filter> element, object context)
        {
            if (element.IsVariable())
            {
                return EvalVariable(context, element);
            }
            var operatorElement = element as OperatorElement<Filter>;
            if (operatorElement != null)
            {
                return EvalOperator(context, operatorElement);
            }
            var elementFunction = element as LambdaFunctionElement<Filter>;
            if (elementFunction != null)
            {
                return EvalLambdaFunction(context, elementFunction);
            }
            var functionElement = element as FunctionElement<Filter>;
            if (functionElement != null)
            {
                return EvalFunction(context, functionElement);
            }
            var constant = element as ConstantElement<Filter>;
            if (constant != null)
            {
                // A DateTime constant goes through Convert.ToDateTime, which parses a string with
                // the current culture.
                if (constant.Type == "DateTime")
                {
                    return System.Convert.ToDateTime(constant.Value);
                }
                return constant.Value;
            }
            if (element.Children != null)
            {
                return EvalChildren(context, element);
            }
            return null;
        }

        #region Privates

        /// <summary>
        /// On a JObject this returns the property named by the token, or null if it is missing. On
        /// a JArray, each JObject item that has the property adds its value and other items are
        /// skipped, so [{a:1},{b:2},{a:3}] with token a yields [1,3]. Any other context, including
        /// null, gives null.
        /// </summary>
        private static object EvalVariable(object context, Element<Filter> element)
        {
            if (context == null)
            {
                return null;
            }
            var jObject = context as JObject;
            if (jObject != null)
            {
                return jObject[element.Token];
            }
            var jArray = context as JArray;
            if (jArray != null)
            {
                var resultList = new List<object>();
                foreach (var jToken in jArray.Children())
                {
                    var jo = jToken as JObject;
                    if (jo != null && jo.Property(element.Token) != null)
                    {
                        resultList.Add(EvalVariable(jToken, element));
                    }
                }
                return new JArray(resultList);
            }
            return null;
        }

        /// <summary>
        /// Each child's result is passed in as the context for the next child, so the last result
        /// is returned. With no children, the context itself comes back.
        /// </summary>
        private static object EvalChildren(object context, Element<Filter> element)
        {
            if (element.HasChildren)
            {
                foreach (var e in element.EvaluableChildren())
                {
                    var value = Eval(e, context);
                    context = value is JToken ? (JToken)value : value;
                }
            }
            return context;
        }

        /// <summary>
        /// A unary operator takes its first evaluable child and passes null as the second argument.
        /// A binary operator takes the first and last evaluable children. For IN, the right side
        /// stays an unevaluated element so that InOperator can read the literal list from its
        /// children.
        /// </summary>
        private static object EvalOperator(object context, OperatorElement<Filter> element)
        {
            Operators.Operator exp = null;
            if (element.IsUnary())
            {
                var arg = element.EvaluableChildren().First();
                exp = Operators.OperatorFactory.GetOperator<Filter>(element.OperatorType, Eval(arg, context), null);
            }
            else
            {
                var arg1 = element.EvaluableChildren().First();
                var arg2 = element.EvaluableChildren().Last();
                if (element.OperatorType == OperatorType.IN)
                {
                    exp = Operators.OperatorFactory.GetOperator<Filter>(element.OperatorType, Eval(arg1, context), arg2);
                }
                else
                {
                    exp = Operators.OperatorFactory.GetOperator<Filter>(element.OperatorType, Eval(arg1, context), Eval(arg2, context));
                }
            }
            return exp.Eval();
        }

        private static object EvalFunction(object context, FunctionElement<Filter> element)
        {
            var parameters = CreateFunctionParameters(context, element);
            var function = FunctionEvaluatorFactory.GetFunction(element.FunctionType, parameters);
            return function.Eval();
        }

        /// <summary>
        /// Needs an array context and throws otherwise. The per-item bools are passed under the key
        /// values, which the factory reads at position 0 for ANY and ALL.
        /// </summary>
        private static object EvalLambdaFunction(object context, LambdaFunctionElement<Filter> element)
        {
            if (!(context is JArray))
            {
                throw new oDataInvalidLambaFunctionContext(element.FunctionType.ToString());
            }
            var iterableContext = context as JArray;
            var variable = element.Variable;
            var result = iterableContext.Select(j => EvalLambdaFunctionItem(element, variable, j)).ToList();
            var function = FunctionEvaluatorFactory.GetFunction(element.FunctionType, new FunctionParameters { { "values", result } });
            return function.Eval();
        }

        /// <summary>
        /// Binds the item to the lambda variable in a fresh one-property JObject, so the body
        /// resolves the variable through EvalVariable. A body that does not yield a boxed bool
        /// makes the cast throw.
        /// </summary>
        private static bool EvalLambdaFunctionItem(LambdaFunctionElement<Filter> element, string variable, JToken j)
        {
            var tempContext = new JObject();
            tempContext.Add(new JProperty(variable, j));
            return (bool) Eval(element.GetArguments().First(), tempContext);
        }

        /// <summary>
        /// Every argument is evaluated against the same context and stored under its combined token
        /// text. The factory later reads the values by position, so this order decides which value
        /// becomes Variable, Argument or Index.
        /// </summary>
        private static FunctionParameters CreateFunctionParameters(object context, FunctionElement<Filter> element)
        {
            var args = element.GetArguments();
            var parameters = new FunctionParameters();
            if (args != null)
            {
                foreach (var arg in args)
                {
                    var value = Eval(arg, context);
                    var key = arg.CombineTokens("");
                    parameters.Add(key, value);
                }
            }
            return parameters;
        }

        #endregion
    }
}
