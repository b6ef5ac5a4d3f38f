/*
 * Evaluates a parsed XPath element tree against a context object, choosing the handling by element
 * kind. Path parts go through XpathExpression, bracketed filters through FilterExpression and
 * functions through an expression factory; constants return their value, and with-elements build a
 * JSON object. Any other element with children has them evaluated left to right, each child's
 * result becoming the context for the next. A list context is handled by evaluating each item,
 * flattening list results and dropping nulls, and a one-item result is unwrapped to that item. The
 * root context and the XPath context travel in the extra parameters object.
 */
using System.Collections;
using PrireNor.PAL;
using Prirenor.Expression.XPath;
using Prirenor.Expression.XPath.Elements;
using System;
using Prirenor.Expression;
using PrireNor.PAL.XPath;
using System.Collections.Generic;
using Prirenor.UtilCommon.JSON;
using PrireNor.Cache;

namespace PrireNor.EntityManager.PAL.XPath.Evaluator
{
    internal static class XPathEvaluatorExtension
    {
        public static void Print(this XPathElement element, int tabs = 0)
        {
            #region Print

            if (element.Children != null)
                foreach (XPathElement child in element.Children)
                    child.Print(tabs + 1);

            #endregion
        }

        public static void Print(this XPathParser parser, XPathElement root)
        {
            #region Print

            root.Print(0);

            #endregion
        }

        #region ParseAndEval

        /// <summary>
        /// Parses and evaluates in one call; the parsed tree is not returned, so each call parses
        /// again.
        /// </summary>
        public static object ParseAndEval(
            this XPathParser parser,
            object context,
            string expression,
            XPathEvaluatorExtraParameters extraParameters = null)
        {
            var element = parser.Parse(expression);
            return parser.Eval(element, context, extraParameters);
        }

        #endregion

        public static object Eval(
            this XPathParser parser,
            XPathElement root,
            object context,
            XPathEvaluatorExtraParameters extraParameters = null)
        {
            #region Eval

            // A new parameters object is made when none is given. A given one is changed in place,
            // so its RootContext is overwritten by this call's context.
            extraParameters = extraParameters ?? new XPathEvaluatorExtraParameters();
            // A direct cast: null passes, but any other context that is not IXPathable, an
            // ArrayList included, throws InvalidCastException here.
            extraParameters.RootContext = (IXPathable) context;
            string xpathContext = extraParameters.XPathContext ?? "";
            return root.Eval(context, xpathContext, extraParameters);

            #endregion
        }

        public static object Eval(
            this XPathElement element,
            object context,
            string xpathContext,
            XPathEvaluatorExtraParameters extraParameters)
        {
            #region Eval

            // The kind checks run in order and the first match decides, so an element that is both
            // a path part and a filter is handled as a path part.
            if (element is XPathLexicalElement)
            {
                return null;
            }

            // Check the element kind
            if (element.IsXPathPart())
            {
                return EvalXPathPart(context, element, xpathContext);
            }

            if (element.IsXPathFilter())
            {
                return EvalXPathFilter(context, element, extraParameters);
            }

            var functionElement = element as XPathFunctionElement;
            if (functionElement != null)
            {
                return EvalFunction(context, functionElement, xpathContext, extraParameters);
            }

            var constantElement = element as XPathConstantElement;
            if (constantElement != null)
            {
                return constantElement.Value;
            }

            var withElement = element as XPathWithElement;
            if (withElement != null)
            {
                return EvalWithExpression(context, withElement, xpathContext, extraParameters);
            }

            // Check the children element and recursively evaluates it
            if (element.Children != null)
            {
                // When HasChildren is false, EvalChildren returns the incoming context unchanged.
                return EvalChildren(element, context, xpathContext, extraParameters);
            }

            return null;

            #endregion
        }

        #region EvalXPathPart

        private static object EvalXPathPart(object context, XPathElement element, string xpathContext)
        {
            #region EvalXPathPart

            if (context == null) return null;

            var contextAsIXpathable = context as IXPathable;
            if (contextAsIXpathable != null)
            {
                // A single IXPathable context is evaluated directly with the current xpathContext.
                return
                    new XpathExpression(contextAsIXpathable, element.Token,
                        xpathContext)
                        .eval();
            }

            // A context that is neither IXPathable nor ArrayList gives null.
            var contextAsArrayList = context as ArrayList;
            if (contextAsArrayList == null)
            {
                return null;
            }

            var resultList = new ArrayList();
            // The typed foreach casts each item to IXPathable, so a list holding other types
            // throws InvalidCastException.
            foreach (IXPathable item in contextAsArrayList)
            {
                var result = new XpathExpression(item, element.Token, xpathContext).eval();
                var resultAsList = result as ArrayList;
                if (resultAsList != null)
                {
                    // List results are flattened into the output with nulls removed. For example,
                    // items that yield [a, null], b and null give [a, b].
                    resultList.AddRange(FilterNotNullElementsFromCollection(resultAsList));
                    continue;
                }

                if (result != null) resultList.Add(result);
            }

            // Unwraps a single result, so callers get either one object or an ArrayList, which may
            // be empty.
            if (resultList.Count == 1) return resultList[0];
            return resultList;

            #endregion
        }

        private static ICollection FilterNotNullElementsFromCollection(ArrayList listOfEvaluatedExpression)
        {
            ArrayList notNullCollection = new ArrayList();
            foreach (object evaluatedExpression in listOfEvaluatedExpression)
            {
                if (evaluatedExpression != null) 
                {
                    notNullCollection.Add(evaluatedExpression);
                }
            }
            return notNullCollection;
        }

        #endregion

        #region Children Evaluation

        private static object EvalChildren(
            XPathElement element,
            object context,
            string xpathContext,
            XPathEvaluatorExtraParameters extraParameters)
        {
            #region EvalChildren

            if (element.HasChildren)
            {
                foreach (XPathElement childElement in element.EvaluableChildren())
                {
                    var evaluated = childElement.Eval(context, xpathContext, extraParameters);
                    // After the first path part has run, later children get an empty xpathContext,
                    // so only children up to that point see the caller's value.
                    if (childElement.IsXPathPart()) xpathContext = "";

                    // Each child's result, null included, becomes the context of the next child.
                    // For a path followed by a function, the function receives the path's result.
                    context = evaluated;
                }
            }

            return context;

            #endregion
        }

        #endregion

        #region EvalXPathFilter

        private static object EvalXPathFilter(
            object context,
            XPathElement element,
            XPathEvaluatorExtraParameters extraParameters)
        {
            #region EvalXPathFilter

            if (context == null) return null;
            // The filter text is rebuilt from its tokens, and its first and last characters are
            // stripped. For example, "[a=1]" becomes "a=1". Text shorter than two characters makes
            // Substring throw.
            string finalToken = element.CombineTokens("");
            string finalClearedToken = finalToken.Substring(1, finalToken.Length - 2);

            // Uses the root context and XPathContext held in extraParameters, not the local
            // context or xpathContext. extraParameters must not be null here; parser.Eval ensures
            // this.
            string replacedToken = CEMUtil.replaceFilter(finalClearedToken, extraParameters.RootContext,
                extraParameters.XPathContext);

            return new FilterExpression(context, replacedToken, extraParameters.RootContext, extraParameters.XPathContext).eval();

            #endregion
        }
        #endregion

        #region EvalFunction

        private static object EvalFunction(
            object context,
            XPathFunctionElement element,
            string xpathContext,
            XPathEvaluatorExtraParameters extraParameters)
        {
            #region EvalFunction

            var contextAsArrayList = context as ArrayList;

            /* 
             * If we are evaluating an expression we need to evaluate it for each instance.
             */
            if (element.FunctionType == XPathFunctionType.EXPRESSION && contextAsArrayList != null)
            {
                return EvalFunctionForArrayListContext(context, element, xpathContext, extraParameters);
            }

            return EvalFunctionForXPathableContext(context, element, xpathContext, extraParameters);

            #endregion
        }

        private static object EvalFunctionForXPathableContext(
            object context,
            XPathFunctionElement element,
            string xpathContext,
            XPathEvaluatorExtraParameters extraParameters)
        {
            #region EvalFunction

            // TASKCONTEXT ignores the incoming context and evaluates the element's children
            // against the case context held in the operation cache.
            if (element.FunctionType == XPathFunctionType.TASKCONTEXT)
            {
                object value = CCacheManager.OperationCache.GetData("CASE_RULE", "CASECONTEXT");
                return EvalChildren(element, value, xpathContext, extraParameters);
            }

            var functionParameters = CreateFunctionParameters(context, element, xpathContext, extraParameters);
            var evaluationExpression = XPathEvaluatorExpressionFactory.GetExpression(element.FunctionType, context,
                xpathContext, extraParameters, functionParameters);

            return evaluationExpression.eval();

            #endregion
        }

        private static object EvalFunctionForArrayListContext(
            object context,
            XPathFunctionElement element,
            string xpathContext,
            XPathEvaluatorExtraParameters extraParameters)
        {
            #region EvalFunction

            var returnList = new ArrayList();
            var contextAsArrayList = context as ArrayList;
            foreach (var arrayContext in contextAsArrayList)
            {
                // Each list item is its own context, with the same flattening, null dropping and
                // one-item unwrapping as EvalXPathPart.
                var result = EvalFunctionForXPathableContext(arrayContext, element, xpathContext, extraParameters);
                var resultAsList = result as ArrayList;
                if (resultAsList != null)
                {
                    returnList.AddRange(FilterNotNullElementsFromCollection(resultAsList));
                    continue;
                }

                if (result != null) returnList.Add(result);
            }

            if (returnList.Count == 1) return returnList[0];
            return returnList;

            #endregion
        }

        private static XPathFunctionParameters CreateFunctionParameters(
            object context,
            XPathFunctionElement element,
            string xpathContext,
            XPathEvaluatorExtraParameters extraParameters)
        {
            #region CreateFunctionParameters

            var arguments = element.GetArguments();

            // Create Parameters
            var functionParameters = new XPathFunctionParameters();

            // Add context if it is post order
            if (element.PostOrder)
            {
                functionParameters.Add("context", context);
            }

            if (arguments != null)
                foreach (XPathElement item in arguments)
                {
                    // ALIASFORMATVALUE arguments are passed as their raw text without evaluation;
                    // all others are evaluated against the same context and xpathContext.
                    var argumentValue = element.FunctionType == XPathFunctionType.ALIASFORMATVALUE
                        ? item.CombineTokens("")
                        : item.Eval(context, xpathContext, extraParameters);
                    var originalArgumentValue = item.CombineTokens("");
                    var finalArgumentValue = originalArgumentValue;
                    // For GETENTITYNAME, a string argument is replaced by its raw text minus the
                    // first and last characters, so 'Holder' becomes Holder, and the evaluated
                    // value is discarded.
                    if (element.FunctionType == XPathFunctionType.GETENTITYNAME && item.Type == "String")
                    {
                        // If the function is EntityName the argument cannot have ' or ", we clean it
                        argumentValue = originalArgumentValue.Substring(1, originalArgumentValue.Length - 2);
                    }

                    // Each parameter is keyed by the argument's source text; for example, an
                    // argument written 1+1 is added under "1+1" with its evaluated value.
                    functionParameters.Add(finalArgumentValue, argumentValue);
                }

            return functionParameters;

            #endregion
        }

        private static JSONObject EvalWithExpression(
            object context,
            XPathWithElement withExpression,
            string xpathContext,
            XPathEvaluatorExtraParameters extraParameters)
        {
            #region EvalWithExpression

            // The with-argument is evaluated once. Each entry is then evaluated against that
            // result with an empty xpathContext and stored in the JSON object under its key.
            var withContext = withExpression.WithArgument.Eval(context, xpathContext, extraParameters);
            var resultElements = withExpression.WithElements;
            var resultObject = new JSONObject();
            foreach (KeyValuePair<string, XPathElement> element in resultElements)
            {
                resultObject.put(element.Key, element.Value.Eval(withContext, "", extraParameters));
            }

            return resultObject;

            #endregion
        }

        #endregion
    }
}
