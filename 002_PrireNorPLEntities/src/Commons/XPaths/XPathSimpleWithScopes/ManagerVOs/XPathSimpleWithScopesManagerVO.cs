using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.Commons.Interfaces;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.Entities.Commons.XPaths.XPathItems;
using PrireNor.PL.Entities.PrireNorObjects.Scopes;
using PrireNor.PL.Entities.Commons.XPaths.XPathSimpleWithScopes.VOs;
using Attribute = PrireNor.PL.Entities.PrireNorObjects.Entities.Attribute;

namespace PrireNor.PL.Entities.Commons.XPaths.XPathSimpleWithScopes.ManagerVOs
{
    /// <summary>
    /// Value object manager for the simple xpath with scopes object
    /// </summary>
    public class XPathSimpleWithScopesManagerVO : IReusableValueObjetcManager<XPathSimpleWithScopesVO, string>
    {
        #region Methods

        /// <summary>
        /// It will create a vo based on a formatted text
        /// </summary>
        /// <param name="valueLob">Formatted text</param>
        /// <param name="persistenceManager">Persistence manager</param>
        /// <returns>Value object for the specify value as a string</returns>
        public XPathSimpleWithScopesVO Deserialize(IReusableValueObjectWrapper wrapper, string valueLob, IPersistenceManager persistenceManager, AdviseDictionary errorList, Information innerAdvise)
        {
            // A null, empty or whitespace-only text gives no value object at all, so callers must
            // handle a null result rather than an empty path.
            if (String.IsNullOrEmpty(valueLob) || String.IsNullOrEmpty(valueLob.Trim()))
            {
                return null;
            }

            // The wrapper is cast without a check, so this manager only works with an
            // XPathSimpleWithScopesWrapper; the wrapper decides which of task or workflow is set.
            return Parser(valueLob, ((XPathSimpleWithScopesWrapper)wrapper).ContextEntity, ((XPathSimpleWithScopesWrapper)wrapper).ContextTask, ((XPathSimpleWithScopesWrapper)wrapper).ContextWorkflow, persistenceManager, errorList, innerAdvise);
        }

        /// <summary>
        /// It will create a formatted text based on a vo
        /// </summary>
        /// <param name="valueObject">Value object for simple xpath with scopes</param>
        /// <returns>A string based on the information of the value object</returns>
        public string Serialize(XPathSimpleWithScopesVO valueObject)
        {
            return this.ToString(valueObject);
        }

        /// <summary>
        /// Parser the xpath with scopes
        /// </summary>
        /// <param name="xpath">Text of the xpath</param>
        /// <param name="persistenceManager">Persistence manager</param>
        /// <returns>Value object for the simple xpath with scopes</returns>
        private XPathSimpleWithScopesVO Parser(String xpath, Entity entityContext, Task task, Workflow workflow, IPersistenceManager persistenceManager, AdviseDictionary errorList, Information innerAdvise)
        {
            //------------------
            // Declarations
            //------------------
            char[] separator = { '.' };
            // Splitting on '.' keeps empty segments, so "a..b" counts three steps and the empty
            // one can never match, which forces the unparsed form.
            List<String> xpathItems = new List<string>(xpath.Split(separator));
            List<ISimpleXPathWithScopeItem> simpleXPathItems = new List<ISimpleXPathWithScopeItem>();

            // The returned context entity is not needed here; only how many items were added
            // matters for the comparison below.
            this.ParserItems(simpleXPathItems, xpath, entityContext, task, workflow, persistenceManager, errorList, innerAdvise);

            // Stays null when both task and workflow are set, since none of the four branches
            // below matches that case.
            XPathSimpleWithScopesVO xpathWithScopes = null;

            // Validates if it is a parsed vo
            if (xpathItems.Count == simpleXPathItems.Count && workflow == null)
            {
                // Every dotted step produced one item, so the path is stored as structured items
                // against the task.
                xpathWithScopes = new XPathSimpleWithScopesVO(entityContext, task, simpleXPathItems);
            }
            else if (xpathItems.Count != simpleXPathItems.Count && workflow == null)
            {
                // A count mismatch means some step was skipped or stopped early; the original text
                // is kept so it can be written back unchanged.
                xpathWithScopes = new XPathSimpleWithScopesVO(entityContext, task, xpath);
            }
            else if (xpathItems.Count == simpleXPathItems.Count && task == null)
            {
                // With no task, the workflow variant is chosen; when both task and workflow are
                // null the task branches above already took the case.
                xpathWithScopes = new XPathSimpleWithScopesVO(entityContext, workflow, simpleXPathItems);
            }
            else if (xpathItems.Count != simpleXPathItems.Count && task == null)
            {
                xpathWithScopes = new XPathSimpleWithScopesVO(entityContext, workflow, xpath);
            }

            return xpathWithScopes;
        }

        /// <summary>
        /// It parses entities and facts for the context entity specific value on the moment the
        /// method is called
        /// </summary>
        /// <param name="simpleXPathItems">Existing simple xpath items</param>
        /// <param name="xpath">XPath to parser</param>
        /// <param name="contextEntity">Context entity for the XPath</param>
        /// <param name="persistenceManager">Persistence manager</param>
        /// <param name="errorList">Error list</param>
        /// <returns>A boolean with the valid</returns>
        private bool ParserItems(List<ISimpleXPathWithScopeItem> simpleXPathItems, String xpath, Entity contextEntity, IPersistenceManager persistenceManager, AdviseDictionary errorList, Information innerAdvise, out Entity newContextEntity)
        {
            //------------------
            // Declarations
            //------------------
            char[] separator = { '.' };
            List<String> xpathItems = new List<string>(xpath.Split(separator));
            bool isValid = true;

            //------------------
            // Inicialization
            //------------------
            foreach (String reference in xpathItems)
            {
                // Attributes are tried before facts, so a name that is both resolves as an
                // attribute.
                if (CommonSimpleXPathParser.IsEntityAttribute(reference, contextEntity, persistenceManager, out Attribute entityAttribute))
                {
                    ISimpleXPathWithScopeItem simpleXPathItem;

                    // Both branches give the same value, since Count is 0 in the else branch; the
                    // position is the item's index in the shared list, including items added by
                    // earlier calls.
                    if (simpleXPathItems.Count > 0)
                    {
                        simpleXPathItem = new EntityAttributeItem(entityAttribute, simpleXPathItems.Count);
                    }
                    else
                    {
                        simpleXPathItem = new EntityAttributeItem(entityAttribute, 0);
                    }

                    simpleXPathItems.Add(simpleXPathItem);

                    // If the attribute has a related entity it will be the new context entity
                    // for the next references, otherwise just break the loop of references
                    if (entityAttribute.RelatedEntity != null)
                    {
                        contextEntity = entityAttribute.RelatedEntity;
                    }
                    else
                    {
                        // An attribute without a related entity ends the walk; any later steps are
                        // dropped silently and show up only as a count mismatch.
                        break;
                    }
                }
                else if (CommonSimpleXPathParser.IsFact(reference, contextEntity, persistenceManager, out Fact fact))
                {
                    ISimpleXPathWithScopeItem simpleXPathItem;

                    if (simpleXPathItems.Count > 0)
                    {
                        simpleXPathItem = new FactItem(fact, simpleXPathItems.Count);
                    }
                    else
                    {
                        simpleXPathItem = new FactItem(fact, 0);
                    }

                    simpleXPathItems.Add(simpleXPathItem);

                    // If the fact has a right entity it will be the new context entity
                    // for the next references
                    if (fact.RightEntity != null)
                    {
                        // The right entity becomes the context for the following step, the same
                        // way a related entity does for an attribute.
                        contextEntity = fact.RightEntity;
                    }
                    else
                    {
                        // The fact could not be found with context entity passed to the method
                        IAdvise error = new Error(String.Format(PrirenorObjectsErrorMessages.XPathSimpleWithScopesManager_ErrorInvalidContextEntity, xpath, reference));
                        error.InnerAdvise = innerAdvise;
                        errorList.Add(error);
                        // The fact item stays in the list even though it is reported as invalid,
                        // so the item count can still match the step count.
                        isValid = false;
                    }
                }
                else
                {
                    IAdvise error = new Error(String.Format(PrirenorObjectsErrorMessages.XPathSimpleWithScopesManager_ErrorInvalidXPathItem, xpath, reference));
                    error.InnerAdvise = innerAdvise;
                    errorList.Add(error);
                    isValid = false;
                }
            }

            // Passed back so the caller can continue from the entity reached by the last resolved
            // step.
            newContextEntity = contextEntity;

            return isValid;
        }

        /// <summary>
        /// It will parser entities and facts for the workflow/task and fetch 
        /// scp items depending on the type of process
        /// </summary>
        /// <param name="simpleXPathWithScopesItems">Existing simple xpath items</param>
        /// <param name="xpath">XPath to parser</param>
        /// <param name="contextEntity">Context entity for the XPath</param>
        /// <param name="task">Task object with the information</param>
        /// <param name="workflow">Workflow object with the information</param>
        /// <param name="persistenceManager">Persistence manager</param>
        /// <param name="errorList">Error list</param>
        /// <returns>The context entity after the last parsed item</returns>
        private Entity ParserItems(List<ISimpleXPathWithScopeItem> simpleXPathWithScopesItems, String xpath, Entity contextEntity, Task task, Workflow workflow, IPersistenceManager persistenceManager, AdviseDictionary errorList, Information innerAdvise)
        {
            // Gets the workflow information if the process is a task
            if (task != null)
            { workflow = task.Workflow; }

            //------------------
            // Declarations
            //------------------
            char[] separator = { '.' };
            // Each step is passed alone to the inner ParserItems, so that call only ever sees one
            // segment.
            List<String> xpathItems = new List<string>(xpath.Split(separator));

            //------------------
            // Inicialization
            //------------------
            foreach (String reference in xpathItems)
            {
                // Kept so a scope step can be compared against the entity in force before it, to
                // decide whether the previous error can be withdrawn.
                Entity contextEntityBackup = contextEntity;

                // When this fails it has already added an error to the list; the scope branches
                // below remove that error again if the step turns out to be a scope.
                bool entityOrFactParsed = this.ParserItems(simpleXPathWithScopesItems, reference, contextEntity, persistenceManager, errorList, innerAdvise, out Entity newContextEntity);

                if (entityOrFactParsed)
                {
                    contextEntity = newContextEntity;
                }
                // It will be validated if a scope has been parsed
                // against the workflow
                else if (CommonSimpleXPathParser.IsWorkflowScope(reference, workflow, persistenceManager, out ScopeItemDefinition scopeAttributeDefinition))
                {
                    ISimpleXPathWithScopeItem simpleXPathWithScopeItem;

                    if (simpleXPathWithScopesItems.Count > 0)
                    {
                        simpleXPathWithScopeItem = new ScopeAttributeItem(scopeAttributeDefinition, simpleXPathWithScopesItems.Count);
                    }
                    else
                    {
                        simpleXPathWithScopeItem = new ScopeAttributeItem(scopeAttributeDefinition, 0);
                    }

                    simpleXPathWithScopesItems.Add(simpleXPathWithScopeItem);

                    contextEntity = scopeAttributeDefinition.Entity;

                    // If the scope is not assigned to an entity it will break the loop
                    // of since it does not need to validate further items since there is nothing to parser
                    if (contextEntity == null)
                    {
                        // Withdraws the error the entity/fact attempt just added; with no entity
                        // behind the scope there is nothing left to resolve, so the walk stops.
                        errorList.Remove(errorList.Count - 1);
                        break;
                    }
                    else if (contextEntity.Id != contextEntityBackup.Id && errorList.Count > 0)
                    {
                        // Removes by Count - 1, assuming the last entry is the one just added for
                        // this step.
                        errorList.Remove(errorList.Count - 1);
                    }
                }
                // It will be validated if a scope has been parsed
                // against the task
                else if (CommonSimpleXPathParser.IsTaskScope(reference, task, persistenceManager, out scopeAttributeDefinition))
                {
                    ISimpleXPathWithScopeItem simpleXPathWithScopeItem;

                    if (simpleXPathWithScopesItems.Count > 0)
                    {
                        simpleXPathWithScopeItem = new ScopeAttributeItem(scopeAttributeDefinition, simpleXPathWithScopesItems.Count);
                    }
                    else
                    {
                        simpleXPathWithScopeItem = new ScopeAttributeItem(scopeAttributeDefinition, 0);
                    }

                    simpleXPathWithScopesItems.Add(simpleXPathWithScopeItem);

                    contextEntity = scopeAttributeDefinition.Entity;

                    // If the scope is not assigned to an entity it will break the loop
                    // of since it does not need to validate further items since there is nothing to parser
                    if (contextEntity == null)
                    {
                        errorList.Remove(errorList.Count - 1);
                        break;
                    }
                    else if (contextEntity.Id != contextEntityBackup.Id && errorList.Count > 0)
                    {
                        errorList.Remove(errorList.Count - 1);
                    }
                }
                else if (contextEntity.Id == contextEntityBackup.Id)
                {
                    // There was an error because the scope item is not valid for 
                    // entities or scopes dependind on the process type
                    //----- Generating error -----
                    IAdvise error = new Error(String.Format(PrirenorObjectsErrorMessages.XPathSimpleWithScopesManager_ErrorInvalidScopeItemAttribute, reference, xpath));
                    error.InnerAdvise = innerAdvise;
                    errorList.Add(error);
                    //----------------------------
                    break;
                }
            }

            // The value is the entity reached after the last resolved step, or null when a scope
            // without entity ended the walk.
            return contextEntity;
        }

        /// <summary>
        /// It will create a formatted text based on a simple xpath vo
        /// </summary>
        /// <param name="simpleXPathWithScopes">Simple xpath value object</param>
        /// <returns>A string based on the information of the value object</returns>
        private String ToString(XPathSimpleWithScopesVO simpleXPathWithScopes)
        {
            //------------------
            // 1. Validation
            //------------------
            if (!simpleXPathWithScopes.IsParsed || simpleXPathWithScopes.IsParsedWithErrors)
            {
                return simpleXPathWithScopes.UnparsedXpathText;
            }

            //------------------
            // 2. Process
            //------------------
            String result = String.Empty;

            foreach (ISimpleXPathWithScopeItem item in simpleXPathWithScopes.Items)
            {
                // Items are joined in list order with '.', e.g. items "Client", "Address", "City"
                // give "Client.Address.City".
                result += item.ValueItem + ".";
            }

            // Remove the last '.'
            result = result.Remove(result.Length - 1);

            return result;
        }
        #endregion
    }
}
