/*
 * Static helpers that resolve one XPath step name against persisted metadata: an entity attribute,
 * a fact whose left entity is the context entity, or a scope item of a workflow's or task's scope
 * definition. Each helper builds a filter string for IPersistenceManager.Query with the name
 * quote-escaped. It succeeds only when exactly one non-null row comes back, and hands that row out
 * through an out parameter that is null otherwise. XPathItemsToString joins step names back into
 * dotted text.
 */
using System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.Entities.PrireNorObjects.Scopes;
using PrireNor.PL.Entities.Commons.XPaths.XPathItems;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.Commons.XPaths
{
    internal class CommonSimpleXPathParser
    {
        /// <summary>
        /// Appends a dot after every item, so the result keeps a trailing dot: ["Policy","Holder"]
        /// gives "Policy.Holder.", and an empty list gives an empty string.
        /// </summary>
        public static string XPathItemsToString(List<string> xpathItems)
        {
            string xpath = string.Empty;
            foreach (var xpathItem in xpathItems)
                xpath += xpathItem + ".";
            return xpath;
        }

        /// <summary>
        /// Doubles every single quote so the name can sit inside a quoted literal of the query
        /// filter, e.g. it's becomes it''s; null passes through as null.
        /// </summary>
        private static string EscapeQueryValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #region IsEntityAttribute

        /// <summary>
        /// Determines whether [is entity attribute] [the specified xpath item].
        /// </summary>
        /// <param name="xpathItem">The xpath item.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="persistenceManager">The persistence manager.</param>
        /// <param name="attribute">The attribute.</param>
        /// <returns></returns>
        public static bool IsEntityAttribute(string xpathItem, Entity contextEntity, IPersistenceManager persistenceManager, out Attribute attribute)
        {
            // contextEntity must not be null; its integer id goes into the filter unquoted.
            attribute = null;
            string query = string.Format("attribName = '{0}' and idEnt = {1}", EscapeQueryValue(xpathItem), contextEntity.Id);
            List<Attribute> attribs = persistenceManager.Query<Attribute>(query);
            // Zero matches and several matches both count as not found, so an ambiguous name is
            // rejected rather than resolved to one row.
            if (attribs.Count == 1 && attribs[0] != null)
            {
                attribute = attribs[0];
                return true;
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Looks up a fact by name among those whose left entity is the context entity, with the
        /// same exactly-one-match rule as the attribute lookup.
        /// </summary>
        public static bool IsFact(string xpathItem, Entity contextEntity, IPersistenceManager persistenceManager, out Fact fact)
        {
            fact = null;
            string query = string.Format("factName = '{0}' and idLeftEntity = {1}", EscapeQueryValue(xpathItem), contextEntity.Id);
            List<Fact> facts = persistenceManager.Query<Fact>(query);
            if (facts.Count == 1 && facts[0] != null)
            {
                fact = facts[0];
                return true;
            }
            return false;
        }

        #region IsWorkflowScope

        /// <summary>
        /// Determines whether [is workflow scope] [the specified xpath item].
        /// </summary>
        /// <param name="xpathItem">The xpath item.</param>
        /// <param name="workflow">The workflow.</param>
        /// <param name="persistenceManager">The persistence manager.</param>
        /// <param name="scopeItemDefinition">The scope item definition.</param>
        /// <returns></returns>
        public static bool IsWorkflowScope(string xpathItem, Workflow workflow, IPersistenceManager persistenceManager, out ScopeItemDefinition scopeItemDefinition)
        {
            scopeItemDefinition = null;

            ScopeDefinition wfScope = null;
            // Without a workflow or its scope definition there is nothing to search, so false is
            // returned before any query runs.
            if (workflow != null && workflow.ScopeDefinition != null)
                wfScope = workflow.ScopeDefinition;
            else
                return false;

            string query = string.Format("sidName = '{0}' and idScopeDef = {1}", EscapeQueryValue(xpathItem), wfScope.Id);
            List<ScopeItemDefinition> sidefinitions = persistenceManager.Query<ScopeItemDefinition>(query);
            if (sidefinitions.Count == 1 && sidefinitions[0] != null)
            {
                scopeItemDefinition = sidefinitions[0];
                return true;
            }
            return false;
        }

        #endregion

        #region IsTaskScope

        /// <summary>
        /// Performs the same lookup as IsWorkflowScope but against the task's own scope definition,
        /// so one name can resolve differently per task.
        /// </summary>
        public static bool IsTaskScope(string xpathItem, Task task, IPersistenceManager persistenceManager, out ScopeItemDefinition scopeItemDefinition)
        {
            scopeItemDefinition = null;

            ScopeDefinition taskScope = null;
            if (task != null && task.ScopeDefinition != null)
                taskScope = task.ScopeDefinition;
            else
                return false;

            string query = string.Format("sidName = '{0}' and idScopeDef = {1}", EscapeQueryValue(xpathItem), taskScope.Id);
            List<ScopeItemDefinition> sidefinitions = persistenceManager.Query<ScopeItemDefinition>(query);
            if (sidefinitions.Count == 1 && sidefinitions[0] != null)
            {
                scopeItemDefinition = sidefinitions[0];
                return true;
            }
            return false;
        }

        #endregion
    }
}
