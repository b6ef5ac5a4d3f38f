using System;
using System.Collections.Generic;
using System.Linq;

using Prirenor.Cloud.Catalog.Client.Cache;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.XPath;
using Prirenor.Cloud.Catalog.Common.XPath.Elements;
using Prirenor.Cloud.Catalog.Common.XPath.Exceptions;

namespace Prirenor.Cloud.Catalog.Client.Processor.XPath
{
	internal static class XPathEvaluatorExtension
	{
		private static readonly XPathParser xpathParser = new XPathParser();
		/// <summary>
		/// Only these function types get their arguments rewritten into object identifiers; other
		/// functions have their arguments evaluated as plain expressions.
		/// </summary>
		private static readonly HashSet<XPathFunctionType> SpecialFunctions = new HashSet<XPathFunctionType>()
		{
			XPathFunctionType.RELATEDITEMS,
			XPathFunctionType.ENTITYLIST
		};

		/// <summary>The XPath part ignore set.</summary>
		private static readonly HashSet<string> XpathPartIgnoreSet = new HashSet<string>()
		{
			"@metadata",
			"@context",
			"@rule",
			"rule:"
		};

		/// <summary>The property ignore set.</summary>
		private static readonly HashSet<string> PropertyIgnoreSet = new HashSet<string>()
		{
			"id",
			"data",
			"filename"
		};

		/// <summary>
		/// Kept in a static field so the shared lookups can reach it, which means every
		/// ParseAndEval overwrites the action for all callers of this class.
		/// </summary>
		internal static Action<Guid, int, Dictionary<Guid, CatalogObject>> _synchronizeContentAction;

		internal static XPathParser Parser
		{
			get
			{
				return xpathParser;
			}
		}

		/// <summary>Parse And Eval</summary>
		/// <param name="parser">The parser</param>
		/// <param name="context">The context.</param>
		/// <param name="expression">The expression.</param>
		/// <param name="parameters">The evaluator parameters</param>
		/// <returns>the final string.</returns>
		/// <exception cref="XPathParserException"></exception>
		public static string ParseAndEval(this XPathParser parser, XPathContext context, string expression, XPathEvaluatorParameters parameters, Action<Guid, int, Dictionary<Guid, CatalogObject>> synchronizeContentAction, List<CatalogObject> changesetObjects)
		{
			parameters.EvaluatedXPath = expression;
			// Starts a fresh list for every evaluation, so references gathered by an earlier
			// expression on the same parameters are dropped.
			parameters.ReferencedObjects = new List<Guid>();
			parameters.IgnoreAllRemainingParts = false;
			_synchronizeContentAction = synchronizeContentAction;
			XPathElement root = parser.Parse(expression);
			return Eval(parser, root, context, parameters, changesetObjects);
		}

		/// <summary>Evaluates a specific element of an Xpath</summary>
		/// <param name="parser">The parser</param>
		/// <param name="root">The root.</param>
		/// <param name="context">The context.</param>
		/// <param name="parameters">The evaluator parameters</param>
		/// <returns>the final string.</returns>
		/// <exception cref="XPathParserException"></exception>
		public static string Eval(this XPathParser parser, XPathElement root, XPathContext context, XPathEvaluatorParameters parameters, List<CatalogObject> changesetObjects)
		{
			return Eval(root, context, parameters, changesetObjects);
		}

		/// <summary>The Eval.</summary>
		/// <param name="element">The element.</param>
		/// <param name="context">The context.</param>
		/// <param name="parameters">The evaluator parameters.</param>
		public static string Eval(this XPathElement element, XPathContext context, XPathEvaluatorParameters parameters, List<CatalogObject> changesetObjects)
		{
			// After an ignorable marker has been seen, the rest of the expression is copied
			// through unchanged.
			if (parameters.IgnoreAllRemainingParts)
				return element.GetFullToken();

			if (element.Type == XPathElementTypes.XpathPart)
				return EvalXPathPart(context, element, parameters, changesetObjects);

			XPathFunctionElement functionElement = element as XPathFunctionElement;
			if (functionElement != null)
				return EvalFunction(context, functionElement, parameters, changesetObjects);

			XPathWithElement withElement = element as XPathWithElement;
			if (withElement != null)
				return EvalWithExpression(context, withElement, parameters, changesetObjects);

			// Filters and arguments are evaluated against copies of the context, so moves made
			// inside a predicate do not leak into the path that follows it.
			if (element.IsXPathFilter() || element.IsArgument())
				return EvalParallelExpression(context, element, parameters, changesetObjects);

			if (element.Children != null)
				return EvalChildren(element, context, parameters, changesetObjects);

			return element.GetFullToken();
		}

		/// <summary>Eval Children</summary>
		/// <param name="element">Xpath element</param>
		/// <param name="context">current context</param>
		/// <param name="parameters">The evaluator parameters</param>
		/// <returns>the final string.</returns>
		private static string EvalChildren(XPathElement element, XPathContext context, XPathEvaluatorParameters parameters, List<CatalogObject> changesetObjects)
		{
			string output = "";
			if (!element.HasChildren)
				return output;

			output += EvaluateElements(element.Children, context, parameters, changesetObjects);
			return output;
		}

		/// <summary>Evaluates elements in sequence</summary>
		/// <param name="elements">Xpath elements</param>
		/// <param name="context">current context</param>
		/// <param name="parameters">The evaluator parameters</param>
		/// <returns>the final string.</returns>
		private static string EvaluateElements(IEnumerable<XPathElement> elements, XPathContext context,
			XPathEvaluatorParameters parameters, List<CatalogObject> changesetObjects)
		{
			string output = "";
			var originalContext = context;

			foreach (var element in elements)
			{
				// A "<" section is evaluated from the global context on a copy, so it starts again
				// from the top whatever the path had reached.
				if (element is XPathLexicalElement && ((XPathLexicalElement)element).Token == "<")
				{
					context = CloneContext(context);
					context.Context = context.GlobalContext;
					output += element.Token;
					continue;
				}

				if (element is XPathLexicalElement && ((XPathLexicalElement)element).Token == ">")
				{
					// ">" goes back to the context this sequence started with, which also drops
					// any moves made before the "<".
					context = originalContext;
					output += element.Token;
					continue;
				}

				output += Eval(element, context, parameters, changesetObjects);
				// Each step of a path moves the context, so "a/b" resolves b inside the entity
				// that a leads to.
				context = UpdateContext(context, element, parameters, changesetObjects);
			}

			return output;
		}

		/// <summary>Evaluates elements, each one on its own copy of the context</summary>
		/// <param name="elements">Xpath elements</param>
		/// <param name="context">current context</param>
		/// <param name="parameters">The evaluator parameters</param>
		/// <returns>the final string.</returns>
		private static string EvaluateElementsInParallel(IEnumerable<XPathElement> elements, XPathContext context,
			XPathEvaluatorParameters parameters, List<CatalogObject> changesetObjects)
		{
			string output = "";
			foreach (var element in elements)
			{
				// Each sibling gets its own copy, so one argument moving the context has no effect
				// on the next.
				XPathContext cloneContext = CloneContext(context);

				if (element.Children != null)
				{
					if (element.IsWithElements() || element.IsArguments())
					{
						output += EvaluateElementsInParallel(element.Children, cloneContext, parameters, changesetObjects);
						continue;
					}
				}

				output += Eval(element, cloneContext, parameters, changesetObjects);
			}

			return output;
		}

		/// <summary>Eval Attribute</summary>
		/// <param name="context">current context</param>
		/// <param name="element">The element</param>
		/// <param name="parameters">parameters</param>
		/// <returns>the final string.</returns>
		private static string EvalXPathPart(XPathContext context, XPathElement element,
			XPathEvaluatorParameters parameters, List<CatalogObject> changesetObjects)
		{
			var name = element.Token;
			// Tried first, so a real attribute or collection always wins over the ignore lists
			// below, even when its name matches one of them.
			var getChild = parameters.ContextValidator.GetChildByName(parameters.Root, context.Context, name, _synchronizeContentAction, changesetObjects);
			if (getChild != null && getChild.ElementFound != null)
				return AddReferencedObject(parameters, getChild.ElementFound.Value);

			// Surrogate keys have no object identifier of their own and are kept as written.
			if (getChild != null && getChild.IsSurrogateKey)
				return name;

			if (PropertyIgnoreSet.Contains(name.ToLower()))
				return name;

			// Matched as a substring, not as a whole name, so any token containing one of these
			// markers, such as "x@metadata", switches to pass-through mode.
			if (XpathPartIgnoreSet.Any(x => name.ToLower().Contains(x)))
			{
				parameters.IgnoreAllRemainingParts = true;
				return name;
			}

			// Unknown names fail the whole expression; nothing is skipped silently.
			throw new XPathParserException(string.Format("Attribute or collection '{0}' not found at entity {1} for path {2}", name, context.Context, parameters.EvaluatedXPath));
		}

		/// <summary>Clones current XPathContext</summary>
		/// <param name="context">current context</param>
		private static XPathContext CloneContext(XPathContext context)
		{
			return new XPathContext() { Context = context.Context, GlobalContext = context.GlobalContext };
		}

		/// <summary>Evaluates an XpathPart and changes the context if needed</summary>
		/// <param name="context">current context</param>
		/// <param name="element">The element</param>
		/// <param name="parameters">parameters</param>
		/// <returns>The context.</returns>
		private static XPathContext UpdateContext(XPathContext context, XPathElement element, XPathEvaluatorParameters parameters
			, List<CatalogObject> changesetObjects, bool cloneContext = false)
		{
			if (element.Token != null && element.IsXPathPart())
			{
				if (cloneContext)
					context = CloneContext(context);

				context = GetNextContext(context, element, parameters, changesetObjects);
			}

			return context;
		}

		/// <summary>Method GetNextContext</summary>
		/// <param name="context">The context</param>
		/// <param name="element">The element</param>
		/// <returns>The Context</returns>
		private static XPathContext GetNextContext(XPathContext context, XPathElement element, XPathEvaluatorParameters parameters, List<CatalogObject> changesetObjects)
		{
			var name = element.Token;
			// "id" is a property of the current entity and never moves the context.
			if (string.Compare(name, "id", StringComparison.OrdinalIgnoreCase) == 0)
				return context;

			//if there is no next context, the current context hasn't change
			if (context.Context != null)
			{
				var relatedEntity = parameters.ContextValidator.GetRelatedEntity(parameters.Root, context.Context, name, _synchronizeContentAction, changesetObjects);
				// A name that is not a relationship, such as a plain attribute, leaves the context
				// where it was.
				if (relatedEntity != null)
					context.Context = relatedEntity;
			}

			return context;
		}

		/// <summary>The add is referenced.</summary>
		/// <param name="parameters">The parameters.</param>
		/// <param name="referencedObject">The reference object.</param>
		/// <returns>The Reference Object</returns>
		private static string AddReferencedObject(XPathEvaluatorParameters parameters, Guid referencedObject)
		{
			parameters.ReferencedObjects.Add(referencedObject);

			// The "N" format gives 32 hex digits with no hyphens, so the identifier can be written
			// straight into the rewritten path.
			var referenced = referencedObject.ToString("N");
			return referenced;
		}

		/// <summary>Method EvalFunction</summary>
		/// <param name="context">The context</param>
		/// <param name="function">The function</param>
		/// <param name="parameters">The evaluator parameters</param>
		/// <returns>The output string</returns>
		private static string EvalFunction(XPathContext context, XPathFunctionElement function,
			XPathEvaluatorParameters parameters, List<CatalogObject> changesetObjects)
		{
			if (SpecialFunctions.Contains(function.FunctionType))
				return EvaluateSpecialFunctions(context, function, parameters, changesetObjects);

			// The first child is the identifier; its original token keeps the name as the user
			// wrote it.
			var functionName = (function.Children[0] as XPathFunctionIdentifierElement).OriginalToken;

			var o = function.Children.Skip(1);
			return functionName + EvaluateElementsInParallel(o, context, parameters, changesetObjects);
		}

		/// <summary>The Eval.</summary>
		/// <param name="element">The element.</param>
		/// <param name="context">The context.</param>
		/// <param name="parameters">The evaluator parameters.</param>
		/// <returns>The output string</returns>
		/// <exception cref="XPathParserException">XPath expression is wrong</exception>
		private static string EvalWithExpression(XPathContext context, XPathWithElement element,
				XPathEvaluatorParameters parameters, List<CatalogObject> changesetObjects)
		{
			// Children[0] is the "with" keyword and Children[1] is its argument, which is why the
			// rest starts at Skip(2).
			string output = element.Children[0].Token + " " + Eval(element.WithArgument, context, parameters, changesetObjects);
			// The elements after the argument are evaluated in the entity the argument leads to.
			context = UpdateContext(context, element.WithArgument, parameters, changesetObjects);

			var skipWithElement = element.Children.Skip(2);
			output += " " + EvaluateElementsInParallel(skipWithElement, context, parameters, changesetObjects);
			return output;
		}

		/// <summary>The Eval.</summary>
		/// <param name="element">The element.</param>
		/// <param name="context">The context.</param>
		/// <param name="parameters">The evaluator parameters.</param>
		private static string EvalParallelExpression(XPathContext context, XPathElement element,
				XPathEvaluatorParameters parameters, List<CatalogObject> changesetObjects)
		{
			// Full paths and expressions run on a copy, so the caller's context stays put for
			// later siblings.
			if (element.IsXPathPart() || element.IsXPathExpression())
			{
				XPathContext cloneContext = CloneContext(context);
				return Eval(element, cloneContext, parameters, changesetObjects);
			}

			if (element.Children == null)
				return Eval(element, context, parameters, changesetObjects);

			// The same context object is shared by every child here, and only path and expression
			// children get their own copy further down.
			string output = element.Children.Aggregate("", (current, child) => current + EvalParallelExpression(context, child, parameters, changesetObjects));

			return output;
		}

		/// <summary>The evaluate special functions.</summary>
		/// <param name="context">The element context.</param>
		/// <param name="function">The function.</param>
		/// <param name="parameters">The XPath evaluator parameters.</param>
		/// <returns>The output string.</returns>
		private static string EvaluateSpecialFunctions(XPathContext context, XPathFunctionElement function, XPathEvaluatorParameters parameters, List<CatalogObject> changesetObjects)
		{
			if (function.FunctionType == XPathFunctionType.RELATEDITEMS)
				return EvaluateRelatedItemsAndEntityListFunction(context, function, parameters, changesetObjects);

			if (function.FunctionType == XPathFunctionType.ENTITYLIST)
				return EvaluateRelatedItemsAndEntityListFunction(context, function, parameters, changesetObjects);

			// Reached only if SpecialFunctions gains a type that has no branch here.
			throw new Exception("Unknown special function");
		}

		/// <summary>The evaluate related items function.</summary>
		/// <param name="context">The element context.</param>
		/// <param name="function">The function.</param>
		/// <param name="parameters">The XPath evaluator parameters.</param>
		/// <returns>The output string as an element property.</returns>
		private static string EvaluateRelatedItemsAndEntityListFunction(XPathContext context,
			XPathFunctionElement function, XPathEvaluatorParameters parameters, List<CatalogObject> changesetObjects)
		{
			var functionName = (function.Children[0] as XPathFunctionIdentifierElement).OriginalToken;
			var o = function.Children.Skip(1);
			var arguments = function.GetArguments();

			foreach (var child in o)
			{
				if (child.Type == XPathElementTypes.Arguments)
					functionName += EvaluateRelatedItemsFunctionArguments(context, function, parameters, arguments, child, changesetObjects);
				else
					functionName += Eval(child, context, parameters, changesetObjects);
			}

			return functionName;
		}

		/// <summary>The evaluate related items function arguments.</summary>
		/// <param name="context">The element context.</param>
		/// <param name="function">The function.</param>
		/// <param name="parameters">The XPath evaluator parameters.</param>
		/// <param name="arguments">The list of function arguments in the current element.</param>
		/// <param name="element">The evaluating element.</param>
		/// <returns>The output string.</returns>
		private static string EvaluateRelatedItemsFunctionArguments(XPathContext context, XPathFunctionElement function,
		XPathEvaluatorParameters parameters, List<XPathElement> arguments, XPathElement element, List<CatalogObject> changesetObjects)
		{
			var output = "";
			// The first argument must be a constant entity name, or the cast fails; it is used to
			// resolve the other arguments.
			var relatedEntityName = ((XPathConstantElement)arguments[0]).Value.ToString();
			foreach (var child in element.Children)
			{
				if (child == arguments[0])
				{
					var entityGuid = parameters.ContextValidator.GetEntityGuid(parameters.Root, relatedEntityName);
					if (entityGuid != null)
					{
						// An entity name that cannot be resolved is left out of the output, with
						// no quotes and no error.
						output += "'" + AddReferencedObject(parameters, entityGuid.Value) + "'";
					}

					continue;
				}

				if (function.FunctionType == XPathFunctionType.RELATEDITEMS && child == arguments[1])
				{
					// For RelatedEntityFilter the second argument names an attribute of the
					// related entity, so it is looked up there and not in the current context.
					var entityGuid = parameters.ContextValidator.GetEntityGuid(parameters.Root, relatedEntityName);
					object o = ((XPathConstantElement)child).Value;
					var childGetChildByName = parameters.ContextValidator.GetChildByName(parameters.Root, entityGuid, o.ToString(), _synchronizeContentAction, changesetObjects);
					if (childGetChildByName != null && childGetChildByName.ElementFound != null)
					{
						var result = childGetChildByName.ElementFound;
						output += "'" + AddReferencedObject(parameters, result.Value) + "'";
					}

					continue;
				}

				// The filter is the third argument of RelatedEntityFilter but the second of
				// RelatedEntityListFilter, and in both it is optional.
				if ((function.FunctionType == XPathFunctionType.RELATEDITEMS && arguments.Count > 2 && child == arguments[2]) ||
					 (function.FunctionType == XPathFunctionType.ENTITYLIST && arguments.Count > 1 && child == arguments[1]))
				{
					object o = ((XPathConstantElement)child).Value;
					// The filter text is resolved inside the related entity, and this changes the
					// caller's context object, not a copy.
					context.Context = parameters.ContextValidator.GetEntityGuid(parameters.Root, relatedEntityName);
					var result = ParseAndEvaluateRelatedItemsFunctionFilter(context, o.ToString(), parameters, changesetObjects);
					// Escaped quotes are unescaped before parsing and escaped again here so the
					// result can sit inside a quoted literal. For example, a'b comes out as
					// 'a\'b'.
					output += "'" + result.Replace("'", "\\'") + "'";
					continue;
				}

				output += Eval(child, context, parameters, changesetObjects);
			}

			// After the call the context stays on the related entity, so path steps that follow
			// the function resolve there.
			context.Context = parameters.ContextValidator.GetEntityGuid(parameters.Root, relatedEntityName);

			return output;
		}

		/// <summary>The evaluate related items function filter.</summary>
		/// <param name="context">The element context.</param>
		/// <param name="expression">The filter expression.</param>
		/// <param name="parameters">The XPath evaluator parameters.</param>
		/// <returns>The expression without the filter language extensions.</returns>
		private static string ParseAndEvaluateRelatedItemsFunctionFilter(XPathContext context, string expression,
		XPathEvaluatorParameters parameters, List<CatalogObject> changesetObjects)
		{
			// An empty or null filter is passed through as it is and never reaches the parser.
			if (string.IsNullOrEmpty(expression))
				return expression;

			var filter = expression.Replace("\\'", "'");
			var expressionTree = xpathParser.Parse(filter);
			var output = EvalParallelExpression(context, expressionTree, parameters, changesetObjects);

			return output;
		}
	}
}
