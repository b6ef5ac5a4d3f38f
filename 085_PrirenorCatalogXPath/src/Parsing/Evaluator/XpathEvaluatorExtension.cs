/*
 * Walks a parsed XPath tree and rebuilds it as a string in which each resolved attribute, fact,
 * scope attribute and entity name is replaced by the pointer guid of a new CatalogReference
 * collected in XPathEvaluatorExtraParameters. Eval dispatches on element kind. Paths are walked in
 * order, with each resolved part moving the context to the related entity through the static
 * entity connector. Filters, function arguments and with-expression arguments start from clones of
 * the context. The entity connector must be assigned before any path is evaluated, and the extra
 * parameters object carries state across the whole evaluation, including a flag that stops further
 * resolution.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.BusinessEntities.Catalog;
using Prirenor.Catalog.XPath.Parsing.XPath;
using Prirenor.Expression.XPath;
using Prirenor.Expression.XPath.Elements;

namespace Prirenor.Catalog.XPath.Parsing.Evaluator
{
    /// <summary>
    /// Per-evaluation state: the references found so far, the referer guid put on each, the
    /// expression text for error messages, the reference type of the first resolved part, and the
    /// flag that turns later elements into raw text.
    /// </summary>
    internal class XPathEvaluatorExtraParameters
    {
        internal List<CatalogReference> detectedReferences = new List<CatalogReference>();
        internal List<CatalogReference> DetectedReferences
        {
            get
            {
                return detectedReferences;
            }
        }
        internal Guid Referer
        {
            get;
            set;
        }
        internal String EvaluatedXPath
        {
            get;
            set;
        }
        internal Boolean IgnoreAllRemainingParts
        {
            get;
            set;
        }
        internal Int32? ReferenceType
        {
            get;
            set;
        }
    }

    internal static class XpathEvaluatorExtension
    {
        private static XPathParser xpathParser = new XPathParser();

        /// <summary>
        /// Null until the EntityConnector setter runs; EvalXPathPart and GetNextContext dereference
        /// it without a check.
        /// </summary>
        private static IEntityConnector entityConnector = null;

        private static HashSet<XPathFunctionType> SpecialFunctions = new HashSet<XPathFunctionType>() 
        {
            XPathFunctionType.RELATEDITEMS, 
            XPathFunctionType.ENTITYLIST
        };

        /// <summary>
        /// Parts equal to one of these, ignoring case, end resolution for the rest of the
        /// evaluation.
        /// </summary>
        private static HashSet<String> XpathPartIgnoreSet = new HashSet<String>() { "@metadata", "@context", "rule:" };

        /// <summary>
        /// Parts matching these, ignoring case, are kept as written and do not move the context.
        /// </summary>
        private static HashSet<String> XpathPartReservedWordsSet = new HashSet<string>() { "id", "data", "filename" };
        
        internal static XPathParser Parser
        {
            get
            {
                return xpathParser;
            }
        }

        internal static IEntityConnector EntityConnector
        {
            set
            {
                entityConnector = value;
            }
        }

        internal static IRuleConnector RuleConnector { get; set; } = new RuleConnector();

        public static String ParseAndEval(this XPathParser parser, XPathReferenceContext context, String expression, XPathEvaluatorExtraParameters extraParameters)
        {
            // A zero global context is replaced by the starting entity, which is what a '<' in the
            // expression later resets the context entity to.
            if (context.IdGlobalContext == 0)
            {
                context.IdGlobalContext = context.IdContextEntity;
            }

            extraParameters.EvaluatedXPath = expression;
            XPathElement root = parser.Parse(expression);
            return Eval(parser, root, context, extraParameters);
        }

        public static String Eval(this XPathParser parser, XPathElement root, XPathReferenceContext context, XPathEvaluatorExtraParameters extraParameters)
        {
            return Eval(root, context, extraParameters);
        }

        public static String Eval(this XPathElement element, XPathReferenceContext context, XPathEvaluatorExtraParameters extraParameters)
        {
            // Once a part has set this flag, every later element, composite or not, is emitted as
            // its full original token.
            if (extraParameters.IgnoreAllRemainingParts)
            {
                return element.GetFullToken();
            }
            // Order matters: a path part is resolved before the function, with, filter/argument
            // and generic composite checks, and anything else falls back to its raw token.
            if (element.IsXPathPart())
            {
                return EvalXPathPart(context, element, extraParameters);
            }
            var function = element as XPathFunctionElement;
            if (function != null)
            {
                return EvalFunction(context, function, extraParameters);
            }
            var withExp = element as XPathWithElement;
            if (withExp != null)
            {
                return EvalWithExpression(context, withExp, extraParameters);
            }
            if (element.IsXPathFilter() || element.IsArgument())
            {
                return EvalParallelExpression(context, element, extraParameters);
            }
            if (element.Children != null)
            {
                return EvalChildren(element, context, extraParameters);
            }
            return element.GetFullToken();
        }

        private static String EvalChildren(XPathElement element, XPathReferenceContext context, XPathEvaluatorExtraParameters extraParameters)
        {
            String val = "";
            if (!element.HasChildren)
            {
                return val;
            }
            val += EvaluateElements(element.Children, context, extraParameters);
            return val;
        }

        private static String EvaluateElements(IEnumerable<XPathElement> elements, XPathReferenceContext context, XPathEvaluatorExtraParameters extraParameters)
        {
            String val = "";
            var originalContext = context;
            
            foreach (var child in elements)
            {
                // Between '<' and '>', parts resolve against a copy whose context entity is the
                // global one; '>' returns to the context object this call received.
                if(child is XPathLexicalElement && child.Token == "<")
                {
                    context = CloneContext(context);
                    context.IdContextEntity = context.IdGlobalContext;
                    val += child.Token;
                    continue;
                }
                if (child is XPathLexicalElement && child.Token == ">")
                {
                    context = originalContext;
                    val += child.Token;
                    continue;
                }
                val += Eval(child, context, extraParameters);
                // Advancing after each child is what makes a path like a/b resolve b on the entity
                // that a points to. GetNextContext changes the object passed in, so outside
                // brackets the caller's context object moves too.
                context = UpdateContext(context, child);
            }

            return val;
        }

        private static String EvaluateElementsInParallel(IEnumerable<XPathElement> elements, XPathReferenceContext context, XPathEvaluatorExtraParameters extraParameters)
        {
            String val = "";
            
            foreach (var child in elements)
            {
                // Each sibling gets its own clone, so one argument's navigation never changes
                // where the next argument starts.
                var newContext = CloneContext(context);
                if (child.IsWithElements() || child.IsArguments())
                {
                    val += EvaluateElementsInParallel(child.Children, newContext, extraParameters);
                    continue;
                }                
                val += Eval(child, newContext, extraParameters);
            }

            return val;
        }

        private static String EvalXPathPart(XPathReferenceContext context, XPathElement element, XPathEvaluatorExtraParameters extraParameters)
        {
            var part = element.Token;
            var attributeGuid = entityConnector.GetAttributeGuidByName(context.IdContextEntity, part);
            if (attributeGuid.HasValue)
            {
                // The ?? operator keeps the type set by the first resolved part: an attribute or
                // fact gives 2, a scope attribute gives 1, and later parts leave it unchanged.
                extraParameters.ReferenceType = extraParameters.ReferenceType ?? 2;
                return AddReference(extraParameters, attributeGuid.Value);
            }
            var factGuid = entityConnector.GetFactGuidByName(context.IdContextEntity, part);
            if (factGuid.HasValue)
            {
                extraParameters.ReferenceType = extraParameters.ReferenceType ?? 2;
                return AddReference(extraParameters, factGuid.Value);
            }
            var scopeAttributeGuid = entityConnector.GetScopeAttributeGuidByName(context.IdScopeDef, part);
            if (scopeAttributeGuid.HasValue)
            {
                extraParameters.ReferenceType = extraParameters.ReferenceType ?? 1;
                return AddReference(extraParameters, scopeAttributeGuid.Value);
            }
            // Reserved words and the context entity's surrogate key are valid parts without a
            // catalog reference, so they pass through unchanged.
            if (XpathPartReservedWordsSet.Contains(part.ToLower()))
            {
                return part;
            }
            if (context.IdContextEntity > 0 && part.Equals(entityConnector.GetEntitySurrogateKeyName(context.IdContextEntity), StringComparison.OrdinalIgnoreCase))
            {
                return part;
            }            
            // An exact ignore word such as @metadata stops resolution of everything after it; a
            // part that merely contains rule: is returned as is without stopping resolution.
            if (XpathPartIgnoreSet.Contains(part.ToLower()))
            {
                extraParameters.IgnoreAllRemainingParts = true;
                return part;
            }
            if (part.ToLower().Contains("rule:"))
            {
                return part;
            }
            // Any part that matched nothing above fails the evaluation, naming the part, the
            // current entity id and the whole expression.
            throw new XPathExpressionException(String.Format("Attribute or collection '{0}' not found at entity {1}", part, context.IdContextEntity), extraParameters.EvaluatedXPath);
        }

        private static String AddReference(XPathEvaluatorExtraParameters extraParameters, Guid targetGuid)
        {
            var reference = new CatalogReference(extraParameters.Referer, targetGuid);
            extraParameters.DetectedReferences.Add(reference);
            // The returned text is the reference pointer guid in N format, 32 hex digits with no
            // hyphens, and it replaces the name in the output.
            return reference.ReferencePointerGuid.ToString("N");
        }

        private static XPathReferenceContext CloneContext(XPathReferenceContext context)
        {
            // Copies the three ids into a new context so the copy can be moved without affecting
            // the source.
            return new XPathReferenceContext(context.IdGlobalContext, context.IdScopeDef, context.IdContextEntity);
        }

        private static XPathReferenceContext UpdateContext(XPathReferenceContext context, XPathElement element, Boolean cloneContext = false)
        {
            // Only path parts with a token move the context; cloneContext lets a caller keep its
            // own object unchanged.
            if (element.Token != null && element.IsXPathPart())
            {
                if (cloneContext)
                {
                    context = CloneContext(context);
                }
                context = GetNextContext(context, element);
            }
            return context;
        }

        private static XPathReferenceContext GetNextContext(XPathReferenceContext context, XPathElement element)
        {
            var token = element.Token;
            if (XpathPartReservedWordsSet.Contains(token.ToLower()))
            {
                return context;
            }            
            // Entity context takes precedence over the scope definition; a scope item is consulted
            // only when there is no positive entity id.
            if (context.IdContextEntity > 0)
            {
                String surrogateKeyName = entityConnector.GetEntitySurrogateKeyName(context.IdContextEntity);
                if (String.Equals(token, surrogateKeyName, StringComparison.OrdinalIgnoreCase))
                {
                    return context;
                }

                var idRelatedEntity = entityConnector.GetRelatedEntity(context.IdContextEntity, token);
                // A name that has no related entity, or that relates to 0, leaves the context
                // where it is, so plain scalar attributes end navigation without error.
                if (idRelatedEntity.HasValue && idRelatedEntity != 0)
                {
                    context.IdContextEntity = idRelatedEntity.Value;
                }
            }
            else if (context.IdScopeDef > 0)
            {
                var idRelatedEntity = entityConnector.GetRelatedEntityForScopeItemDefinition(context.IdScopeDef, token);
                if (idRelatedEntity.HasValue && idRelatedEntity > 0)
                {
                    context.IdContextEntity = idRelatedEntity.Value;
                }
            }
            return context;
        }

        private static String EvalFunction(XPathReferenceContext context, XPathFunctionElement function, XPathEvaluatorExtraParameters extraParameters)
        {
            if (SpecialFunctions.Contains(function.FunctionType))
            {
                return EvaluateSpecialFunctions(context, function, extraParameters);
            }
            // Children[0] is cast to the function identifier; its original token is written back,
            // and the remaining children are evaluated as independent arguments.
            var functionId = ((XPathFunctionIdentifierElement)function.Children[0]).OriginalToken;
            var argumentElements = function.Children.Skip(1);
            return functionId + EvaluateElementsInParallel(argumentElements, context, extraParameters);
        }

        private static String EvalWithExpression(XPathReferenceContext context, XPathWithElement element, XPathEvaluatorExtraParameters extraParameters)
        {
            // Children[0] supplies the with keyword and WithArgument the navigated path. Children
            // from index 2 onward are evaluated against the context after UpdateContext has been
            // applied to that argument.
            var left = element.Children[0].Token + " " + Eval(element.WithArgument, context, extraParameters);
            context = UpdateContext(context, element.WithArgument);
            var argumentElements = element.Children.Skip(2);
            return left + " " + EvaluateElementsInParallel(argumentElements, context, extraParameters);
        }

        private static String EvalParallelExpression(XPathReferenceContext context, XPathElement element, XPathEvaluatorExtraParameters extraParameters)
        {
            // Parts and full expressions are evaluated on a clone; leaves use the context
            // directly; other composites recurse child by child and concatenate the results.
            if (element.IsXPathPart() || element.IsXPathExpression())
            {
                var newContext = CloneContext(context);
                return Eval(element, newContext, extraParameters);
            }
            
            if (element.Children == null)
            {
                return Eval(element, context, extraParameters);
            }
            else
            {
                return element.Children.Aggregate("", (current, child) => current + EvalParallelExpression(context, child, extraParameters));
            }
        }

        private static String EvaluateSpecialFunctions(XPathReferenceContext context, XPathFunctionElement function, XPathEvaluatorExtraParameters extraParameters)
        {
            // Both special function types go through the same handler, which tells them apart by
            // FunctionType.
            if (function.FunctionType == XPathFunctionType.RELATEDITEMS)
            {
                return EvaluateRelatedItemsAndEntityListFunction(context, function, extraParameters);
            }
            
            if (function.FunctionType == XPathFunctionType.ENTITYLIST)
            {
                return EvaluateRelatedItemsAndEntityListFunction(context, function, extraParameters);
            }

            throw new Exception("Unknown special function");
        }

        private static String EvaluateRelatedItemsAndEntityListFunction(XPathReferenceContext context, XPathFunctionElement function, XPathEvaluatorExtraParameters extraParameters)
        {
            var functionId = ((XPathFunctionIdentifierElement)function.Children[0]).OriginalToken;

            var argumentElements = function.Children.Skip(1);

            // GetArguments supplies the argument elements that the handler compares by reference
            // against each child of the Arguments element.
            var arguments = function.GetArguments();

            foreach (var argument in argumentElements)
            {
                if (argument.Type == XPathElementTypes.Arguments)
                {
                    functionId += EvaluateRelatedItemsFunctionArguments(context, function, extraParameters, arguments, argument);
                }
                else
                {
                    functionId += Eval(argument, context, extraParameters);
                }
            }

            return functionId;
        }

        private static String EvaluateRelatedItemsFunctionArguments(XPathReferenceContext context, XPathFunctionElement function, XPathEvaluatorExtraParameters extraParameters, List<XPathElement> arguments, XPathElement element)
        {
            String result = "";
            // The first argument must be a constant holding an entity name, which is used for
            // every lookup below.
            String entity = ((XPathConstantElement)arguments[0]).Value.ToString();

            foreach (var child in element.Children)
            {
                // Children are matched by reference. Argument 0 becomes the quoted entity
                // reference. For RELATEDITEMS, argument 1 becomes the quoted attribute reference
                // and is dropped if the attribute is unknown. The filter (argument 2 for
                // RELATEDITEMS, argument 1 for ENTITYLIST) is evaluated as its own XPath.
                // Separators and anything else go through Eval.
                if (child == arguments[0])
                {
                    var guid = entityConnector.GetEntityGuid(entity);
                    result += "'" + AddReference(extraParameters, guid) + "'"; // entity
                }                
                else if (function.FunctionType == XPathFunctionType.RELATEDITEMS && child == arguments[1])
                {
                    var value = ((XPathConstantElement)child).Value;
                    var attributeGuid = entityConnector.GetAttributeGuidByName(entityConnector.GetEntityId(entity), value.ToString());
                    if (attributeGuid.HasValue)
                    {
                        result += "'" + AddReference(extraParameters, attributeGuid.Value) + "'"; // attribute
                    }
                }
                else if ((function.FunctionType == XPathFunctionType.RELATEDITEMS && arguments.Count > 2 && child == arguments[2]) ||
                         (function.FunctionType == XPathFunctionType.ENTITYLIST && arguments.Count > 1 && child == arguments[1]))
                {
                    var filter = ((XPathConstantElement)child).Value;
                    // The filter resolves against the named entity rather than the surrounding
                    // context. Single quotes in its result are backslash-escaped so it still fits
                    // inside the quoted argument: for example, a result containing 'x' becomes
                    // \'x\'.
                    context.IdContextEntity = entityConnector.GetEntityId(entity);
                    String result2 = ParseAndEvaluateRelatedItemsFunctionFilter(context, filter.ToString(), extraParameters);
                    result += "'" + result2.Replace("'", "\\'") + "'";
                }
                else
                {
                    result += Eval(child, context, extraParameters);
                }
            }
            // This writes into the caller's context object, so after the call its context entity
            // is the named entity.
            context.IdContextEntity = entityConnector.GetEntityId(entity);

            return result;
        }

        private static String ParseAndEvaluateRelatedItemsFunctionFilter(XPathReferenceContext context, String expression, XPathEvaluatorExtraParameters extraParameters)
        {
            // Null or empty filters are returned unchanged without parsing.
            if (String.IsNullOrEmpty(expression))
            {
                return expression;
            }

            // Uses the shared static parser rather than the parser that started the evaluation.
            XPathElement root = xpathParser.Parse(expression);
            return EvalParallelExpression(context, root, extraParameters);
        }
    }
}
