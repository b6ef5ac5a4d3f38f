/*
 * Checks XPath expressions against catalog metadata by parsing them into an element tree and
 * walking it, with a metadata object as the current context. MetadataEval sends each element to a
 * handler by its kind, and EvalXPathPart steps from the context to the named child. A child can be
 * reached from a cache entity, a scope definition, an entity, an attribute, or a by-name
 * dictionary of entities or scope items. As the walk goes, handlers push the objects they visit
 * onto a shared Stack<object>. The public entry points run the same walk: one reports whether a
 * non-null result came back, one turns the last result into a Guid, and one returns the stack.
 */
using Prirenor.Catalog.XPath.Parsing.Util;
using Prirenor.Expression.XPath;
using Prirenor.Expression.XPath.Elements;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Cache.Entities;
using Prirenor.Metadata.Entities;
using PrireNor.ContextManager;
using PrireNor.EntityManager;
using PrireNor.Web.Interfaces.ContextManager;
using Prirenor.RulesAnalysis.Cache;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Prirenor.Catalog.XPath.Parsing.Evaluator
{
    public static class XpathValidatorExtension
    {
        /// <summary>
        /// Resolves the base element, then runs the walk. An unknown Guid loads null, so
        /// MetadataEval returns null and the expression counts as invalid. Unlike the other two
        /// entry points, this one pushes the base element onto the stack even when it is null or
        /// the empty Guid.
        /// </summary>
        public static bool IsXpathValid(this XPathParser parser, string expression, Guid baseElementGuid, XPathReferenceCache cache)
        {
			XPathElement element = parser.Parse(expression);

			object baseElement = LoadBaseElementFromCatalogStore(baseElementGuid);

            Stack<object> stackContext = new Stack<object>();
            stackContext.Push(baseElement);

			return MetadataEval(element, baseElement, baseElement, stackContext) != null;
		}

        /// <summary>
        /// Returns the id of the object the walk ends on, or null when the walk fails or ends on an
        /// object type that carries no id, such as a dictionary or a Guid.
        /// </summary>
        public static Guid? FindGuidOfLastXpathElement(this XPathParser parser, string expression, Guid baseElementGuid, XPathReferenceCache cache)
        {
            XPathElement element = parser.Parse(expression);
            
            var stackContext = new Stack<object>();

			object baseElement = LoadBaseElementFromCatalogStore(baseElementGuid);
			if (baseElement != null)
			{
				// The empty Guid is left off the stack, so that case starts with an empty stack.
				// Any other base object, including a non-Guid one, is pushed.
				if (!(baseElement is Guid) || ((Guid)baseElement) != Guid.Empty)
				{
                    stackContext.Push(baseElement);
				}
			}

			var metadataLookupResult = MetadataEval(element, baseElement, baseElement, stackContext);
            return GetGuidFromMetadataLookupResult(metadataLookupResult);
        }

		/// <summary>
		/// Runs the same walk as FindGuidOfLastXpathElement but returns the stack, with the most
		/// recently visited object on top. A nested Stack&lt;object&gt; entry comes from a filter
		/// child.
		/// </summary>
		public static Stack<object> FindStackOfXpathElement(this XPathParser parser, string expression, Guid baseElementGuid, XPathReferenceCache cache)
		{
			XPathElement element = parser.Parse(expression);

			var stackContext = new Stack<object>();

			object baseElement = LoadBaseElementFromCatalogStore(baseElementGuid);
			if (baseElement != null)
			{
				if (!(baseElement is Guid) || ((Guid)baseElement) != Guid.Empty)
				{
					stackContext.Push(baseElement);
				}
			}

			// The result is not used here; the walk is run only for the stack entries it pushes.
			var metadataLookupResult = MetadataEval(element, baseElement, baseElement, stackContext);

			return stackContext;
		}

		/// <summary>
		/// Maps both families of metadata types, the cache C-types and the metadata entities and
		/// scopes, to their identifier. Any other type gives null.
		/// </summary>
		private static Guid? GetGuidFromMetadataLookupResult(object metadataLookupResult)
        {
            if(metadataLookupResult is null)
            {
                return null;
            }
            if (metadataLookupResult is CEntity)
            {
                return ((CEntity)metadataLookupResult).GuidEnt;
            }
            if (metadataLookupResult is CAttribute)
            {
                return ((CAttribute)metadataLookupResult).GuidAttrib;
            }
            if (metadataLookupResult is CFact)
            {
                return ((CFact)metadataLookupResult).GuidFact;
            }
            if (metadataLookupResult is ScopeItemDefinition)
            {
                return ((ScopeItemDefinition)metadataLookupResult).GetGuid();
            }
            if (metadataLookupResult is Entity)
            {
                return ((Entity)metadataLookupResult).Id;
            }
            if (metadataLookupResult is Attrib)
            {
                return ((Attrib)metadataLookupResult).Id;
            }
            if (metadataLookupResult is Fact)
            {
                return ((Fact)metadataLookupResult).Id;
            }
            if (metadataLookupResult is Prirenor.Metadata.Scopes.ScopeItemDefinition)
            {
                return ((Prirenor.Metadata.Scopes.ScopeItemDefinition)metadataLookupResult).Id;
            }
            return null;
        }

		/// <summary>
		/// Tries the lookups in order and keeps the first non-null one: entity (including virtual
		/// ones), then process scope items grouped by name, then attribute. The empty Guid is
		/// returned boxed as-is without any lookup. EvalFunction later turns that value into the
		/// all-entities dictionary.
		/// </summary>
		private static object LoadBaseElementFromCatalogStore(Guid baseElementGuid)
		{
			// check Entity load
			Func<object> GetEntityFromMetadata = () =>
				ServiceLocator
					.GlobalLazyComponentForLegacyCode<IEntityCache>
					.Service
					.GetEntityWithVirtual(baseElementGuid);

			// check process context load
			Func<object> GetProcessStartingPointContextFromMetadata = () =>
			{
				var result = Prirenor.Injection.ServiceLocator
					.GlobalLazyComponentForLegacyCode<IProcessCache>
					.Service
					.GetScopeItemDefinitionsByParentIdGroupedByName(baseElementGuid);

				// An empty dictionary is treated as not found, so the ?? chain falls through to
				// the attribute lookup.
				if(result is null || result.Count <= 0)
                {
					return null;
                }

				return result;
			};

			// check Atrib load
			Func<object> GetAttributeFromMetadata = () =>
				Prirenor.Injection.ServiceLocator
					.GlobalLazyComponentForLegacyCode<IEntityCache>
					.Service
					.GetAttribute(baseElementGuid);

			// returns the first not-null result
			return (Guid.Empty == baseElementGuid) 
				? Guid.Empty 
				: (GetEntityFromMetadata() ?? GetProcessStartingPointContextFromMetadata() ?? GetAttributeFromMetadata());
		}

		#region Replace BusinessEntity to Entity and ProcessExecution to ProcessStartingPoint

		/// <summary>
		/// The order of these checks matters because the first match wins. A function element is
		/// also checked against the earlier predicates before it reaches EvalFunction. A null
		/// context stops evaluation at once, so a failed step makes every later step fail too.
		/// </summary>
		private static object MetadataEval(this XPathElement element, object context, object originalContext, Stack<object> stackContext)
        {
			if (context is null)
			{
				return null;
			}

			if (element is XPathLexicalElement)
			{
				return null;
			}

			// A path step moves the context to the named child and returns that child.
			if (element.IsXPathPart())
			{
				return EvalXPathPart(element, context, stackContext);
			}

			if (element.IsArgument())
			{
				return EvalArgument(element, context, originalContext, stackContext);
			}

			if (element.IsXPathFilter())
			{
				return EvalFilter(element, context, originalContext, stackContext);
			}

			if (element.IsFunction())
			{
				return EvalFunction(element as XPathFunctionElement, context, originalContext, stackContext);
			}

			// An embedded expression is evaluated from the original base context, not from the
			// current step.
			if (element.IsEmbeddedXPathExpression())
			{
				return EvalXPathExpression(element, originalContext, stackContext);
			}

			// A constant counts as a check here. It must resolve as a child of the context, but
			// the context itself is returned, not the child. Resolving it can still push entries
			// onto the stack.
			if (element.IsConstant() && EvalXPathPart(element, context, stackContext) != null)
			{
				return context;
			}

			// Any other element with children is evaluated by chaining its children one after
			// another.
			if (element.Children != null)
			{
				return EvalChildren(element, context, originalContext, stackContext);
			}

			return null;
		}

		/// <summary>
		/// Chooses the lookup by the runtime type of the context. A context of any type not listed,
		/// such as a Guid, gives null.
		/// </summary>
		private static object EvalXPathPart(XPathElement element, object context, Stack<object> contextStack)
		{
			if (context is null)
			{
				return null;
			}

			object result = null;

			if (context is CEntity)
			{
				var crmEntity = (CEntity)context;
				result = GetChildXpathPartFromCEntity(element, crmEntity, contextStack);
			}
			else if (context is ScopeDefinition)
			{
				var crmScopeDefinition = (ScopeDefinition)context;
				result = GetChildXpathPartFromScopeDefinition(element, crmScopeDefinition);
			}
			else if(context is Entity)
			{
				var entity = (Entity)context;
				result = GetChildXpathPartFromEntity(element, entity, contextStack);
			}
			else if(context is Attrib)
			{
				var attrib = (Attrib)context;
				result = GetChildXpathPartFromAttrib(element, attrib, contextStack);
			}
			// Entity collection by name, when a child of the static entities was requested
			else if (context is IReadOnlyDictionary<string, Entity>)
			{
                // The token comes from the constant's value when the element is a constant with a
                // non-null value; otherwise it falls back to the raw token. The dictionary is
                // keyed by entity name.
                var collection = (element is XPathConstantElement ? ((XPathConstantElement)element).Value?.ToString() : null) ?? element.Token;
				var dictionary = (IReadOnlyDictionary<string, Entity>)context;
				if (dictionary.ContainsKey(collection))
				{
					// The parent id is pushed before the entity, so the entity ends up on top of
					// the stack.
					if(dictionary[collection].ParentId != null)
                    {
						contextStack.Push(dictionary[collection].ParentId.Value);
					}
					contextStack.Push(dictionary[collection]);
					result = dictionary[collection];
				}
            }
            // GetProcessStartingPointContextFromMetadata when the first element was requested 
            else if (context is IReadOnlyDictionary<string, Prirenor.Metadata.Scopes.ScopeItemDefinition>)
            {
                var dictionary = context as IReadOnlyDictionary<string, Prirenor.Metadata.Scopes.ScopeItemDefinition>;
                // Unlike the entity dictionary branch above, this lookup uses the raw token and
                // never the constant's value.
                if (dictionary.ContainsKey(element.Token))
                {
                    contextStack.Push(dictionary[element.Token]);
                    var processStartingPointDefinition = dictionary[element.Token];

                    // When the scope item points at an entity, the walk carries on from that
                    // element, which is loaded through the same three-step lookup. A dangling
                    // reference throws instead of returning null, so the exception leaves the
                    // public methods rather than yielding false or null.
                    if(processStartingPointDefinition.RelatedEntity != null)
                    {
                        result = LoadBaseElementFromCatalogStore(processStartingPointDefinition.RelatedEntity.Value);

                        if (result is null)
                        {
                            throw new Exception($"Entity of process context not found '{processStartingPointDefinition.RelatedEntity.Value}'");
                        }
                    }
                    else
                    {
                        result = processStartingPointDefinition;
                    }
                }
            }

            return result;
		}


		/// <summary>
		/// Return not null if the requested child only buelds with the context, similar to what a normal relation is.
		/// A child  of a attribute type when the type is a entity the child will refence the entity metadata not the attribute itself,
		/// or if the child is id 
		/// </summary>
		/// <param name="element">Requested child</param>
		/// <param name="attrib">Context</param>
		/// <param name="contextStack">To push the posible new context.</param>
		private static object GetChildXpathPartFromAttrib(XPathElement element, Attrib attrib, Stack<object> contextStack)
		{
			// The token comes from the constant's value when the element is a constant with a
			// non-null value; otherwise it falls back to the raw token.
			var token = (element is XPathConstantElement ? ((XPathConstantElement)element).Value?.ToString() : null) ?? element.Token;

			object result = null;

            // 1.  @id, @data, @filename
            if ("id".Equals(token, StringComparison.InvariantCultureIgnoreCase))
			{
				result = attrib;
			}
			else if ("data".Equals(token, StringComparison.InvariantCultureIgnoreCase))
			{
				result = attrib;
			}
			else if ("filename".Equals(token, StringComparison.InvariantCultureIgnoreCase))
			{
				result = attrib;
			}

			if (result != null)
            {
                // The attribute is pushed only if it is not already on top, so steps such as @id
                // followed by @data leave a single entry.
                if (!contextStack.Any() || result != contextStack.Peek())
                {
                    contextStack.Push(result);
                }
            }

            return result;
        }
		#endregion


		/// <summary>
		/// Looks up the token in this order: attributes, facts, user-associated attributes, then id
		/// or the surrogate key, then any token starting with '@'. Attribute and fact matches are
		/// pushed onto the stack, but user-associated attribute matches are not. A related or
		/// right-side entity is returned in place of the attribute or fact, so the next step
		/// navigates into that entity.
		/// </summary>
		private static object GetChildXpathPartFromCEntity(XPathElement element, CEntity entity, Stack<object> contextStack)
        {
            object result = null;

            // The token comes from the constant's value when the element is a constant with a
            // non-null value; otherwise it falls back to the raw token.
            var token = (element is XPathConstantElement ? ((XPathConstantElement)element).Value?.ToString() : null) ?? element.Token;

            // 1. Attributes
            if (entity.Attributes.ContainsKey(token))
            {
                CAttribute att = entity.Attributes[token];
                contextStack.Push(att);
                if (att.RelatedEntity != null)
                {
                    result = att.RelatedEntity;
                }
                else
                {
                    result = att;
                }
            }

            // 2. Facts    
            else if (entity.Facts.ContainsKey(token))
            {
                CFact fact = entity.Facts[token];
                contextStack.Push(fact);
                if (fact.RightEntity != null)
                {
                    result = fact.RightEntity;
                }
                else
                {
                    result = fact;
                }
            }

            // 3. Attributes Associated User   
            else if (entity.AttributesAssociatedUser.ContainsKey(token))
            {
                CAttribute att = entity.AttributesAssociatedUser[token];
                if (att.RelatedEntity != null)
                {
                    result = att.RelatedEntity;
                }
                else
                {
                    result = att;
                }
            }
            else if ("id".Equals(token, StringComparison.CurrentCultureIgnoreCase) || entity.SurrogateKey.Equals(token, StringComparison.CurrentCultureIgnoreCase))
            {
                result = entity;
            }
            else if (token[0] == '@')
            {
                result = entity;
            }
            return result;
        }

        /// <summary>
        /// Follows the same order as the CEntity version, but adds inheritance and the user system
        /// attributes. The steps after the inheritance step are never tried for an entity that
        /// extends another; they are reached only through the recursion, on the first ancestor
        /// without a base.
        /// </summary>
        private static object GetChildXpathPartFromEntity(XPathElement element, Entity entity, Stack<object> contextStack)
        {
            object result = null;

			// Unlike the other token reads, a constant here always uses its value, even when that
			// value is null, with no fallback to the raw token.
			var token = element.IsConstant() ? ((XPathConstantElement)element).Value?.ToString() : element.Token;

			// 1. Attributes
			if (entity.HasAttribute(token))
            {
                Attrib attrib = entity.GetAttribute(token);
                contextStack.Push(attrib);
                if (attrib.RelatedEntity.HasValue)
                {
                    result = attrib.GetRelatedEntity();
                }
                else
                {
                    result = attrib;
                }
            }

            // 2. Facts    
            else if (entity.HasFact(token))
            {
                var fact = entity.GetFact(token);
                contextStack.Push(fact);
                // An empty right-side Guid means the fact has no target entity, so the fact itself
                // becomes the result.
                if (fact.RightEntity != Guid.Empty)
                {
                    result = fact.GetRightEntity();
                }
                else
                {
                    result = fact;
                }
            }
            // 3. Extends
            else if (entity.ExtendsFrom.HasValue)
            {
                // Get parent entity and delegate
                var parentEntity = ServiceLocator
                    .GlobalLazyComponentForLegacyCode<IEntityCache>
                    .Service
                    .GetEntity(entity.ExtendsFrom.Value);

                // The parent is pushed before the recursive call, so an inherited attribute sits
                // above its declaring entity on the stack. Deeper base chains push each ancestor
                // in turn.
                contextStack.Push(parentEntity);

                result = GetChildXpathPartFromEntity(element, parentEntity, contextStack);
			}

            // 4. Security
            else if (EntityIsWFUSERAndXpathElementReferencesUserAttrib(element, entity))
            {
                result = entity;
            }

            // 5. Meta @id o @identificador
            else if (XpathElementIsTheIdentityAttribute(element, entity))
            {
                result = entity;
            }
            // @data
            else if (XpathElementReferencesAttributeData(element))
            {
                result = entity;
            }
            return result;
        }

        /// <summary>
        /// Only a system entity whose catalog name matches WFUSER, ignoring case, accepts these
        /// four user fields, which are matched ignoring case. For any other entity this returns
        /// false.
        /// </summary>
        private static bool EntityIsWFUSERAndXpathElementReferencesUserAttrib(XPathElement element, Entity entity)
        {
            var result = false;

            // The token comes from the constant's value when the element is a constant with a
            // non-null value; otherwise it falls back to the raw token.
            var token = (element is XPathConstantElement ? ((XPathConstantElement)element).Value?.ToString() : null) ?? element.Token;

			if (entity.IsSystem == true && "WFUSER".Equals(entity.CatalogName, StringComparison.InvariantCultureIgnoreCase))
			{
				result = token.Equals("fullname", StringComparison.InvariantCultureIgnoreCase) ||
						 token.Equals("username", StringComparison.InvariantCultureIgnoreCase) ||
						 token.Equals("domain", StringComparison.InvariantCultureIgnoreCase) ||
						 token.Equals("contactEmail", StringComparison.InvariantCultureIgnoreCase);
			}
            return result;
        }

        /// <summary>
        /// Compares the raw token, never a constant's value, ignoring case.
        /// </summary>
        private static bool XpathElementReferencesAttributeData( XPathElement element)
        {
            return "data".Equals(element.Token, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Passing true to string.Compare makes the id match ignore case, like the surrogate-key
        /// comparison.
        /// </summary>
        private static bool XpathElementIsTheIdentityAttribute(XPathElement element, Entity entity)
        {
            return string.Compare("id", element.Token, true) == 0 || entity.SurrogateKey.Equals(element.Token, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Scans every item and compares names exactly, with case counting. If several items share
        /// the name, the last one wins. Nothing is pushed onto the stack for scope items.
        /// </summary>
        private static object GetChildXpathPartFromScopeDefinition(XPathElement element, IScopeDefinition scopeDefinition)
        {
            object result = null;
            foreach (ScopeItemDefinition item in scopeDefinition.getItems())
            {
                if (item.getName() == element.Token)
                {
                    result = item;
                }
            }

            return result;
        }

        /// <summary>
        /// Evaluates the children of this XPath element with the current context.
        /// If the element is a function, only the arguments of the function are evaluated, with the included XPath context.
        /// </summary>
        private static object EvalChildren(XPathElement element, object context, object originalContext, Stack<object> stackContext, bool parallel = false, bool functionWithoutXPathNotation = false)
        {
            // In sequential mode each child is evaluated against the previous child's result,
            // which chains path steps. In parallel mode the context is left unchanged, but a null
            // from any child sets it to null. Because a null context makes every later
            // MetadataEval return null, the context stays null from then on. So parallel succeeds
            // only if all children resolve, and it then returns the incoming context.
            if (element.HasChildren)
            {
                bool arguments = element.IsArguments();
                
				foreach (XPathElement child in element.EvaluableChildren())
                {
                    // Each child records onto its own stack, which is merged into the caller's
                    // stack only when the child's result is adopted below.
                    var stackElement = new Stack<object>();

                    object partialResult = null;
                    var constantEvaluated = false;
                    if (arguments || element.IsFunction())
                    {
                        if (child.IsConstant())
                        {
                            // scope context functions without XPath notation are considered strings in their arguments and we shouldn't try to evaluate them
                            if (functionWithoutXPathNotation && XPathHasQuotes(child.Token))
                            {
                                // A quoted string argument ends evaluation of the whole element
                                // with null, and the remaining children are skipped.
                                return null;
                            }

                            var token = ((XPathConstantElement) child).Value?.ToString();
                            constantEvaluated = true;

                            if (!string.IsNullOrWhiteSpace(token))
                            {
								// The constant's text is parsed as a nested XPath. It is tried
								// first relative to the current context, then as an absolute
								// reference against all entities by name.
								var innerXpathElements = new XPathParser().Parse(token);
								 
								var allEntitiesDictionary = ServiceLocator
									.GlobalLazyComponentForLegacyCode<IEntityCache>
									.Service
									.GetAllEntitiesByName();

								partialResult = MetadataEval(innerXpathElements, context, originalContext, stackElement) ?? MetadataEval(innerXpathElements, allEntitiesDictionary, allEntitiesDictionary, stackElement);
                            }
                        }
                    }

                    if (!constantEvaluated)
                    {
						partialResult = MetadataEval(child, context, originalContext, stackElement);
                    }

					// Inside an argument list, a child's result is adopted only if it is an
					// entity, attribute or fact, or if the current context is not one. For
					// example, with an Entity as the context, a child that resolves to null is
					// ignored and the context stays the same.
					if (!arguments || IsAMetadataObject(partialResult) || !IsAMetadataObject(context))
                    {
                        if (stackElement.Count > 0)
                        {
                            if (child.IsXPathFilter())
                            {
                                // A filter child's entries are pushed as one nested Stack object
                                // rather than flattened.
                                stackContext.Push(stackElement);
                            }
                            else
                            {
                                AddAllToStack(stackContext, stackElement);
                            }
                        }

                        if (!parallel)
                        {
                            // Sequential mode hands this child's result on as the context for the
                            // next child.
                            context = partialResult;
                        }
                        else
                        {
                            if (partialResult == null)
                            {
                                context = null;
                            }
                        }
                    }

                }
            }
            return context;
        }

        private static bool XPathHasQuotes(string token)
        {
            return token.Contains("\"") || token.Contains("'");
        }

        private static object EvalParallelChildren(XPathElement element, object context, object originalContext, Stack<object> stackContext)
        {
            return EvalChildren(element, context, originalContext, stackContext, true);
        }

        /// <summary>
        /// Enumerating a Stack goes from top to bottom. For example, if A then B were pushed onto
        /// stackToAdd, the first loop pushes B then A onto invertedStack, which then enumerates A,
        /// B. Pushing those onto mainStack leaves B on top, the same order as the source.
        /// </summary>
        private static void AddAllToStack(Stack<object> mainStack, Stack<object> stackToAdd)
        {
            // We need to invert the order because a Stack push in first out order
            var invertedStack = new Stack<object>();
            foreach (var element in stackToAdd)
            {
                invertedStack.Push(element);
            }
            foreach (var element in invertedStack)
            {
                mainStack.Push(element);
            }
        }

        /// <summary>
        /// Only the second child is evaluated, so a filter element must have at least two children.
        /// That child is treated as an argument against the current context.
        /// </summary>
        private static object EvalFilter(XPathElement element, object context, object originalContext, Stack<object> stackContext)
        {
            return EvalArgument(element.Children[1], context, originalContext, stackContext);
        }

        /// <summary>
        /// Returns the context unchanged when all relevant children resolve, and null as soon as
        /// one fails. It acts as a check rather than a navigation step.
        /// </summary>
        private static object EvalArgument(XPathElement element, object context, object originalContext, Stack<object> stackContext)
        {
            if (element.HasChildren)
            {
                foreach (var child in element.Children)
                {
                    //we must skip this the instances that are not relevant for this analysis:
                    //the operators, the constants, the CollectionFunctionIdentifier
                    //if any of these cases are found, we can skip the evaluation
                    if (child is XPathLexicalElement ||
                        child.IsOperator() ||
                        child.IsConstant() ||
                        child.Type.Equals("CollectionFunctionIdentifier") ||
                        child == null ||
                        (child.Token != null && child.Token.Contains("@"))
                        )
                    {
                        continue;
                    }
                    //otherwise, continue the evaluation
                    if (MetadataEval(child, context, originalContext, stackContext) == null)
                    {
                        return null;
                    }
                }
            }
            else
            {
                // A childless constant is accepted without evaluation.
                if (!(element is XPathConstantElement))
                {
                    if (MetadataEval(element, context, originalContext, stackContext) == null)
                    {
                        return null;
                    }
                }
            }

            return context;
        }

        /// <summary>
        /// Only the metadata entity types count here. The cache C-types, scope items and
        /// dictionaries do not.
        /// </summary>
        private static bool IsAMetadataObject(object obj)
        {
            return obj is Entity || obj is Attrib || obj is Fact;
        }

        /// <summary>
        /// Each non-lexical child must resolve from the original base context. The original context
        /// is returned, not the last child's result.
        /// </summary>
        private static object EvalXPathExpression(XPathElement element, object originalContext, Stack<object> stackContext)
        {
            foreach (var child in element.Children)
            {
                if (child is XPathLexicalElement)
                {
                    continue;
                }
                if (MetadataEval(child, originalContext, originalContext, stackContext) == null)
                {
                    return null;
                }
            }

            return originalContext;
        }

        /// <summary>
        /// Evaluates a function call by its function type. When the function has no argument list,
        /// its children are chained in order. Collection filter and scalar functions chain their
        /// arguments and keep only the entities they visit. A conditional checks its last argument
        /// against the result of its first. Every other function needs all of its arguments to
        /// resolve against the same context.
        /// </summary>
        private static object EvalFunction(XPathFunctionElement function, object context, object originalContext, Stack<object> stackContext)
        {
            var argumentElement = function.EvaluableChildren().FirstOrDefault(c => c.IsArguments());
            var functionWithoutXPathNotation = FunctionWithouXPathNotation(function.FunctionType);
            // The empty Guid base means no starting element, so the function resolves against all
            // entities by name. That dictionary also becomes the original context for embedded
            // expressions.
            if (context is Guid && (Guid)context == Guid.Empty)
            {
				context = ServiceLocator
					.GlobalLazyComponentForLegacyCode<IEntityCache>
					.Service
					.GetAllEntitiesByName();
				originalContext = context;
            }
            if (argumentElement == null)
            {
                return EvalChildren(function, context, originalContext, stackContext, false, functionWithoutXPathNotation);
            }

            if (function.FunctionType == XPathFunctionType.CATALOG_COLLECTION_FILTER || function.FunctionType == XPathFunctionType.CATALOG_COLLECTION_FILTER_MIN ||
                function.FunctionType == XPathFunctionType.CATALOG_COLLECTION_FILTER_NOT || function.FunctionType == XPathFunctionType.CATALOG_COLLECTION_SCALAR)
            {
                var stackChild = new Stack<object>();
                // Collection arguments are chained in order on a separate stack, so the path
                // walked inside the filter does not leak onto the caller's stack.
                context = EvalChildren(argumentElement, context, originalContext, stackChild, false, functionWithoutXPathNotation);

                if (context == null)
                {
                    return null;
                }
                
                if (stackChild != null && stackChild.Any())
                {
                    // Only Entity entries are copied to the caller's stack. Iterating goes top
                    // first, so these entities end up in reverse order on stackContext.
                    foreach (var item in stackChild)
                    {
                        if (item is Entity)
                        {
                            stackContext.Push(item);
                        }
                    }
                }
            }
            else if (function.FunctionType == XPathFunctionType.CONDITIONAL)
            {
                // The first argument's result becomes the context for the last argument. That
                // result is returned whether or not the last argument resolves, though the last
                // argument can still push entries onto the stack.
                var firstArg = MetadataEval(argumentElement.EvaluableChildren().FirstOrDefault(), context, originalContext, stackContext);
                EvalChildren(argumentElement.EvaluableChildren().Last(), firstArg, originalContext, stackContext, false, functionWithoutXPathNotation);
                return firstArg;                
            }
            // The arguments are evaluated in parallel mode, so the call fails if any argument
            // fails. Each argument is checked against the same context.
            return EvalParallelChildren(argumentElement, context, originalContext, stackContext);
        }

        /// <summary>
        /// Marks function types whose constant arguments are plain strings. A quoted argument of
        /// such a function makes EvalChildren return null instead of being parsed as an XPath.
        /// </summary>
        private static bool FunctionWithouXPathNotation(XPathFunctionType functionType)
        {
            if (functionType == XPathFunctionType.FORMAT ||
                functionType == XPathFunctionType.FORMATDATE ||
                functionType == XPathFunctionType.FORMATDATETIME ||
                functionType == XPathFunctionType.SUBSTRING ||
                functionType == XPathFunctionType.SUBSTRING_BEFORE ||
                functionType == XPathFunctionType.SUBSTRING_AFTER ||
                functionType == XPathFunctionType.CONCAT ||
                functionType == XPathFunctionType.CONTAINS ||
                functionType == XPathFunctionType.STARTS_WITH ||
                functionType == XPathFunctionType.TRANSLATE)
            {
                return true;
            }
            return false;
        }
	}
}
