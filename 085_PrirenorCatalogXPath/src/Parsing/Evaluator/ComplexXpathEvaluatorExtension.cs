/*
 * Resolves an expression against catalog metadata and returns the Guid of whatever its last step
 * reaches. GetGuidFromLastXpathElement parses the text with XPathParser, loads the base CEntity
 * for the given Guid, and hands both to ExpressionEval, which dispatches on the element kind. Path
 * parts step from a CEntity to one of its attributes, facts or related entities, and child
 * sequences pass the context on from step to step. Arguments, embedded expressions and functions
 * evaluate their operands as checks or as alternatives. Once the context stops being an entity,
 * later path parts give null, and results of any unrecognized type map to a null Guid.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Prirenor.Expression.XPath;
using Prirenor.Expression.XPath.Elements;
using PrireNor.EntityManager;

namespace Prirenor.Catalog.XPath.Parsing.Evaluator
{
	/// <summary>
	/// This class evaluates complex xpath expressions sush as
	/// appConfig.Properties{showNames} = "1" and openHire.Attr
	/// </summary>
	public static class ComplexXpathEvaluatorExtension
	{
		public static Guid? GetGuidFromLastXpathElement(this XPathParser parser, string expression, Guid baseElementGuid)
		{
			XPathElement resultElement = parser.Parse(expression);
			// The loaded entity is passed as both the current and the original context, so
			// embedded expressions restart from it.
			object context = LoadBaseElementFromGuid(baseElementGuid);
			object metadataLookupResult = ExpressionEval(resultElement, context, context);
			return GetGuidFromMetadataLookupResult(metadataLookupResult);
		}

		/// <summary>
		/// Only the four metadata types below carry a Guid; anything else, such as a constant token
		/// returned by ExpressionEval, yields null.
		/// </summary>
		private static Guid? GetGuidFromMetadataLookupResult(object metadataLookupResult)
		{
			if (metadataLookupResult == null)
				return null;

			if (metadataLookupResult is CEntity)
				return (metadataLookupResult as CEntity).GuidEnt;

			if (metadataLookupResult is CAttribute)
				return (metadataLookupResult as CAttribute).GuidAttrib;

			if (metadataLookupResult is CFact)
				return (metadataLookupResult as CFact).GuidFact;

			if (metadataLookupResult is PrireNor.ContextManager.ScopeItemDefinition)
				return (metadataLookupResult as PrireNor.ContextManager.ScopeItemDefinition).GetGuid();
			return null;
		}

		/// <summary>
		/// Any failure in CEntityManager.GetEntity is swallowed, and an entity whose Id is -1
		/// counts as not found; both give a null context, under which path parts evaluate to null.
		/// </summary>
		private static object LoadBaseElementFromGuid(Guid baseElementGuid)
		{
			try
			{
				CEntity entity = CEntityManager.GetEntity(baseElementGuid);
				if (entity != null && entity.Id != -1)
					return entity;
			}
			catch (Exception)
			{
				// Ignore cache exceptions
			}
			return null;
		}

		/// <summary>
		/// The order of the checks matters: lexical elements are dropped first, functions are
		/// tested before embedded expressions and constants, and the generic children fold applies
		/// only when no specific kind matched.
		/// </summary>
		private static object ExpressionEval(this XPathElement element, object context, object originalContext)
		{
			if (element is XPathLexicalElement)
				return null;

			if (element.IsXPathPart())
				return EvalXPathPart(element, context);

			if (element.IsArgument())
				return EvalArgument(element, context, originalContext);

			if (element.IsXPathFilter())
				return EvalXPathFilter(element, context, originalContext);

			var function = element as XPathFunctionElement;
			if (function != null)
				return EvalFunction(context, function);

			if (element.IsEmbeddedXPathExpression())
				return EvalXPathExpression(element, originalContext);

			if (element.IsConstant())
				return element.Token;

			if (element.Children != null)
				return EvalChildren(element, context, originalContext);

			return null;
		}

		/// <summary>
		/// Path parts resolve only against a CEntity, so after a step that ends on an attribute or
		/// a fact, any further part returns null.
		/// </summary>
		private static object EvalXPathPart(XPathElement element, object context)
		{
			CEntity entity = context as CEntity;
			if (entity != null)
				return GetChildXpathPartFromEntity(element, entity);
			return null;
		}

		/// <summary>
		/// Lookup precedence is attributes, then facts, then user-associated attributes, then the
		/// literal "id" or the surrogate key, which return the entity itself. Attributes and facts
		/// that point to another entity return that entity, so the next step continues there;
		/// otherwise they are returned as leaves. The "id" comparison here is case-sensitive.
		/// </summary>
		private static object GetChildXpathPartFromEntity(XPathElement element, CEntity entity)
		{
			object retval = null;
			if (entity.Attributes.ContainsKey(element.Token))
			{
				CAttribute attrEntity = entity.Attributes[element.Token];

				if (attrEntity.RelatedEntity != null)
				{
					retval = attrEntity.RelatedEntity;
				}
				else
				{
					retval = attrEntity;
				}
			}
			else if (entity.Facts.ContainsKey(element.Token))
			{
				CFact fact = entity.Facts[element.Token];

				if (fact.RightEntity != null)
				{
					retval = fact.RightEntity;
				}
				else
				{
					retval = fact;
				}
			}
			else if (entity.AttributesAssociatedUser.Contains(element.Token))
			{
				CAttribute attribute = entity.AttributesAssociatedUser[element.Token];

				if (attribute.RelatedEntity != null)
				{
					retval = attribute.RelatedEntity;
				}
				else
				{
					retval = attribute;
				}
			}
			else if ("id" == element.Token || entity.SurrogateKey == element.Token)
			{
				retval = entity;
			}
			return retval;
		}

		/// <summary>
		/// Folds the evaluable children left to right, each in the context the previous one
		/// produced; for a.b, the base entity leads to a's related entity, where b is then looked
		/// up.
		/// </summary>
		private static object EvalChildren(XPathElement element, object context, object originalContext)
		{
			if (element.HasChildren)
			{
				foreach (XPathElement inChild in element.EvaluableChildren())
				{
					context = ExpressionEval(inChild, context, originalContext);
				}
			}
			return context;
		}

		private static object EvalXPathFilter(XPathElement element, object context, object originalContext)
		{
			// Only the second child is evaluated, in the current context, and its result stands
			// for the whole filter.
			return ExpressionEval(element.Children[1], context, originalContext);
		}

		/// <summary>
		/// Operands serve only as an existence check: the first one that yields null makes the
		/// whole argument null; otherwise the context comes back unchanged.
		/// </summary>
		private static object EvalArgument(XPathElement element, object context, object originalContext)
		{
			foreach (XPathElement inChild in element.Children)
			{
				if (inChild is XPathLexicalElement)
					continue;

				if (inChild.IsOperator())
					continue;

				if (ExpressionEval(inChild, context, originalContext) == null)
				{
					return null;
				}
			}
			return context;
		}

		/// <summary>
		/// Restarts from the original base context instead of the current one, and returns that
		/// original context when every child resolves.
		/// </summary>
		private static object EvalXPathExpression(XPathElement element, object originalContext)
		{
			foreach (XPathElement inChild in element.Children)
			{
				if (inChild is XPathLexicalElement)
					continue;

				if (ExpressionEval(inChild, originalContext, originalContext) == null)
				{
					return null;
				}
			}
			return originalContext;
		}

		private static object EvalFunction(object context, XPathFunctionElement function)
		{
			if (SpecialFunctions.Contains(function.FunctionType))
			{
				return EvaluateSpecialFunctions(context, function);
			}

			// Non-special functions skip their first child and evaluate the remaining children
			// side by side from the same context.
			return EvaluateElementsInParallel(function.Children.Skip(1), context);
		}

		/// <summary>
		/// Every type added to SpecialFunctions needs a branch here; otherwise it throws.
		/// </summary>
		private static object EvaluateSpecialFunctions(object context, XPathFunctionElement function)
		{
			if (function.FunctionType == XPathFunctionType.RELATEDITEMS)
				return EvaluateRelatedItemsFunction(context, function);

			throw new Exception("Unknown special function");
		}

		private static object EvaluateRelatedItemsFunction(object context, XPathFunctionElement function)
		{
			// The first argument is cast to XPathConstantElement, so any other argument kind
			// throws InvalidCastException; the context plays no part in the lookup.
			var queryString = ((XPathConstantElement)function.GetArguments()[0]).Value.ToString();
			return CEntityManager.GetEntity(queryString);
		}

		private static object EvalParallelExpression(object context, XPathElement element, XPathEvaluatorExtraParameters extraParameters)
		{
			if (element.IsXPathPart() || element.IsXPathExpression())
				return ExpressionEval(element, context, extraParameters);

			if (element.Children == null)
				return ExpressionEval(element, context, extraParameters);

			// Other elements concatenate the string forms of their children's results, and a null
			// child adds nothing.
			return element.Children.Aggregate("", (current, child) => current + EvalParallelExpression(context, child, extraParameters));
		}

		/// <summary>
		/// Unlike EvalChildren, these elements are not chained: each starts from the same context,
		/// and the last non-null result wins, so results E1 then null return E1. Nested groups
		/// recurse, and their result replaces the current one even when it is only the starting
		/// context.
		/// </summary>
		private static object EvaluateElementsInParallel(IEnumerable<XPathElement> elements, object context)
		{
			object resultingContext = context;
			foreach (XPathElement element in elements)
			{
				if (element.IsWithElements() || element.IsArguments())
				{
					resultingContext = EvaluateElementsInParallel(element.Children, context);
				}
				else
				{
					object elementResult = ExpressionEval(element, context, context);
					if (elementResult != null)
					{
						resultingContext = elementResult;
					}
				}
			}
			return resultingContext;
		}

		/// <summary>
		/// Function types routed to EvaluateSpecialFunctions instead of the generic evaluation.
		/// </summary>
		private static readonly HashSet<XPathFunctionType> SpecialFunctions = new HashSet<XPathFunctionType>
		                                                         	{
		                                                         		XPathFunctionType.RELATEDITEMS
		                                                         	};
	}
}
