/*
 * Static helpers for parsed xpath expressions: one checks whether a raw expression string is
 * simple, and the others find which entity an expression finally points at. The application
 * context entity is found by querying the persistence manager for an entity whose entName equals
 * the application name. The workflow class and task overloads walk up to that name and pass it to
 * the string overload. The three GetCurrentContext overloads share one walk for complex, simple
 * and simple-with-scopes wrappers: they read the parsed items in order, and each recognised item
 * replaces the context. If the last item is an entity attribute with a related entity, the context
 * moves to that entity. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.VOs;
using PrireNor.PL.Entities.Commons.XPaths.XPathItems;
using PrireNor.PL.Entities.Commons.XPaths.XPathSimple.VOs;
using PrireNor.PL.Entities.Commons.XPaths.XPathSimpleWithScopes.VOs;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.Commons.XPaths.Commons
{
    /// <summary>
    /// Abstract with only static members, so it is never instantiated and callers use the type
    /// name.
    /// </summary>
    public abstract class CommonXPathUtil
    {
        /// <summary>
        /// If a passed expression has a simple syntax
        /// </summary>
        /// <param name="xpathExpression">Xpath to analyze</param>
        /// <returns>True if the expression has not scopes</returns>
        public static bool IsSimpleXpath(string xpathExpression)
        {
            // Simple means neither '[' nor '(' appears anywhere in the text. For example,
            // "Customer/Name" gives true, while "Customer[Id=1]/Name" and "count(x)" give false. A
            // null expression throws instead of returning a result.
            return xpathExpression.IndexOfAny(new[] { '[', '(' }) < 0;
        }

        /// <summary>
        /// Retrieves the application context entity.
        /// </summary>
        /// <param name="applicationName">The application name.</param>
        /// <param name="persistenceManager">Underline persistence manager.</param>
        /// <returns>
        /// the Entity that represents the context of the application
        /// </returns>
        public static Entity GetApplicationContextEntity(
            string applicationName,
            IPersistenceManager persistenceManager)
        {
            // Each single quote is doubled so the name stays inside the quoted literal of the
            // filter: an application called Sales'Ops becomes Sales''Ops. A null name stays null,
            // and string.Format writes it as empty text.
            string escapedName = applicationName == null ? null : applicationName.Replace("'", "''");
            List<Entity> entities =
                persistenceManager.Query<Entity>(string.Format("entName = '{0}'", escapedName));

           // A null or empty result gives null. With several matches, only the first one is used,
           // in whatever order Query returns them.
           if(entities == null || entities.Count == 0)
                return null;

           Entity entity = entities[0];
           return entity;
        }

        /// <summary>
        /// Retrieves the application entity.
        /// </summary>
        /// <param name="workflowClass">The workflow class.</param>
        /// <param name="persistenceManager">The persistence manager.</param>
        /// <returns>The application context entity.</returns>
        public static Entity GetApplicationContextEntity(
            WorkflowClass workflowClass,
            IPersistenceManager persistenceManager)
        {
            // Walks Category and then Application to reach the name. A null link on that chain
            // throws a NullReferenceException before any query runs.
            string applicationName = workflowClass.Category.Application.Name;
            return (GetApplicationContextEntity(applicationName, persistenceManager));
        }

        /// <summary>
        /// Retrieves the application entity.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <param name="persistenceManager">The persistence manager.</param>
        /// <returns>The application context entity.</returns>
        public static Entity GetApplicationContextEntity(
            Task task,
            IPersistenceManager persistenceManager)
        {
            // The chain here is longer (Workflow, WorkflowClass, Category, Application), and any
            // null link throws before the query.
            string applicationName =
                task.Workflow.WorkflowClass.Category.Application.Name;

            return (GetApplicationContextEntity(applicationName, persistenceManager));
        }

        /// <summary>
        /// Retrieves the current context of a complex Xpath.
        /// </summary>
        /// <param name="xpath">The container.</param>
        /// <returns>Current context of a complex xpath.</returns>
        public static Entity GetCurrentContext(
            XPathComplexWrapper xpath)
        {
            Entity currentContext = null;
            // An unparsed wrapper, or one whose parse failed, returns null. This is the same
            // result as when no item sets a context.
            if (!xpath.IsParsed || !xpath.IsParsedSuccesfully)
                return null;

            IXPathItem lastXpath = null;

            foreach (IXPathItem xpathItem in xpath.ValueObject.Items)
            {
                IXPathItem xpathItemToUse = xpathItem;
                
                // A ComplexItem is unwrapped to its inner item, so both the type switch and the
                // final related-entity check see the wrapped item, never the wrapper.
                if(xpathItem is ComplexItem)
                    xpathItemToUse = ((ComplexItem)(xpathItem)).Item;

                // Kept for the check after the loop. It ends as the last item, whether or not that
                // item changed the context.
                lastXpath = xpathItemToUse;

                // Each matching item overwrites the context, so the last item that resolves to an
                // entity wins. Items of other types, or items whose entity is null, leave the
                // previous context in place.
                switch (xpathItemToUse.Type)
                {
                    case XPathItemType.EntityAttribute:
                        var entityAttributeItem = xpathItemToUse as EntityAttributeItem;
                        if (entityAttributeItem != null && entityAttributeItem.Attribute.Entity != null)
                        {
                            currentContext = entityAttributeItem.Attribute.Entity;
                        }
                        break;
                    case XPathItemType.Fact:
                        var factItem = xpathItemToUse as FactItem;
                        if (factItem != null && factItem.Fact.RightEntity != null)
                        {
                            // A fact moves the context to its RightEntity, not to any other entity
                            // on the fact.
                            currentContext = factItem.Fact.RightEntity;
                        }
                        break;
                    
                    case XPathItemType.ScopeAttribute:
                        var scopeAttributeItem = xpathItemToUse as ScopeAttributeItem;
                        if (scopeAttributeItem != null && scopeAttributeItem.ScopeAttribute.Entity != null)
                        {
                            currentContext = scopeAttributeItem.ScopeAttribute.Entity;
                        }
                        break;
                }
            }

            // Worked case: items [fact whose RightEntity is Customer, attribute of Customer whose
            // RelatedEntity is Address] leave Customer after the loop, and this step then returns
            // Address. If that attribute had no RelatedEntity, Customer would be returned. If the
            // last item were the fact, its RightEntity would be returned.
            if (lastXpath != null && lastXpath.Type == XPathItemType.EntityAttribute)
            {
                var entityAttributeItem = lastXpath as EntityAttributeItem;
                if (entityAttributeItem != null && entityAttributeItem.Attribute.RelatedEntity != null)
                {
                    currentContext = entityAttributeItem.Attribute.RelatedEntity;
                }
            }

            return currentContext;
        }

        /// <summary>
        /// Retrieves the current context of simple xpath.
        /// </summary>
        /// <param name="xpath">The container.</param>
        /// <returns>the current context of simple xpath.</returns>
        public static Entity GetCurrentContext(
            SimpleXpathWrapper xpath)
        {
            Entity currentContext = null;

            if (!xpath.IsParsed || !xpath.IsParsedSuccesfully)
            {
                return null;
            }

            IXPathItem lastXpath = null;

            foreach (IXPathItem xpathItem in xpath.ValueObject.Items)
            {
                lastXpath = xpathItem;

                // Same walk as the complex overload, but with no ComplexItem unwrapping.
                // ScopeAttribute items are not handled here, so they never change the context.
                switch (xpathItem.Type)
                {
                    case XPathItemType.EntityAttribute:
                        var entityAttributeItem = xpathItem as EntityAttributeItem;
                        if (entityAttributeItem != null && entityAttributeItem.Attribute.Entity != null)
                        {
                            currentContext = entityAttributeItem.Attribute.Entity;
                        }
                        break;
                    case XPathItemType.Fact:
                        var factItem = xpathItem as FactItem;
                        if (factItem != null && factItem.Fact.RightEntity != null)
                        {
                            currentContext = factItem.Fact.RightEntity;
                        }
                        break;
                }
            }

            // Same final step as the other overloads: a trailing entity attribute with a related
            // entity moves the context to that entity.
            if (lastXpath != null && lastXpath.Type == XPathItemType.EntityAttribute)
            {
                var entityAttributeItem = lastXpath as EntityAttributeItem;
                if (entityAttributeItem != null && entityAttributeItem.Attribute.RelatedEntity != null)
                {
                    currentContext = entityAttributeItem.Attribute.RelatedEntity;
                }
            }

            return currentContext;
        }

        /// <summary>
        /// Retrieves the current context of simple with scope xpath.
        /// </summary>
        /// <param name="xpath">The container.</param>
        /// <returns>the current context of simple with scope xpath.</returns>
        public static Entity GetCurrentContext(
            XPathSimpleWithScopesWrapper xpath)
        {
            Entity currentContext = null;

            if (!xpath.IsParsed || !xpath.IsParsedSuccesfully)
            {
                return null;
            }

            IXPathItem lastXpath = null;

            foreach (IXPathItem xpathItem in xpath.ValueObject.Items)
            {
                lastXpath = xpathItem;

                // Same rules as the complex overload, including ScopeAttribute items, but each
                // item is used as it is, with no ComplexItem unwrapping.
                switch (xpathItem.Type)
                {
                    case XPathItemType.EntityAttribute:
                        var entityAttributeItem = xpathItem as EntityAttributeItem;
                        if (entityAttributeItem != null && entityAttributeItem.Attribute.Entity != null)
                        {
                            currentContext = entityAttributeItem.Attribute.Entity;
                        }
                        break;
                    case XPathItemType.Fact:
                        var factItem = xpathItem as FactItem;
                        if (factItem != null && factItem.Fact.RightEntity != null)
                        {
                            currentContext = factItem.Fact.RightEntity;
                        }
                        break;

                    case XPathItemType.ScopeAttribute:
                        var scopeAttributeItem = xpathItem as ScopeAttributeItem;
                        if (scopeAttributeItem != null && scopeAttributeItem.ScopeAttribute.Entity != null)
                        {
                            currentContext = scopeAttributeItem.ScopeAttribute.Entity;
                        }
                        break;
                }
            }

            if (lastXpath != null && lastXpath.Type == XPathItemType.EntityAttribute)
            {
                var entityAttributeItem = lastXpath as EntityAttributeItem;
                if (entityAttributeItem != null && entityAttributeItem.Attribute.RelatedEntity != null)
                {
                    currentContext = entityAttributeItem.Attribute.RelatedEntity;
                }
            }

            return currentContext;
        }
    }
}
