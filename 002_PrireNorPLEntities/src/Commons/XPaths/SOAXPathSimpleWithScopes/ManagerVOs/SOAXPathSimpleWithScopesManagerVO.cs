namespace PrireNor.PL.Entities.Commons.XPaths.SOAXPathSimpleWithScopes.ManagerVOs
{
    using System;
    using System.Collections.Generic;

    using PrireNor.PL.Entities.Commons.Interfaces;
    using PrireNor.PL.Entities.Commons.XPaths.SOAXPathSimpleWithScopes.VOs;
    using PrireNor.PL.Entities.Commons.XPaths.XPathItems;
    using PrireNor.PL.Entities.PrireNorObjects.Entities;
    using PrireNor.PL.Entities.PrireNorObjects.Processes;
    using PrireNor.PL.Entities.PrireNorObjects.Scopes;
    using PrireNor.PL.PersistenceEngine;
    using PrireNor.PL.Entities.Validations.Advise;

    /// <summary>
    /// Converts between the dotted path text and SOAXPathSimpleWithScopesVO, resolving each
    /// dot-separated step against the context entity, task and workflow held by the wrapper.
    /// </summary>
    public class SOAXPathSimpleWithScopesManagerVO : IReusableValueObjetcManager<SOAXPathSimpleWithScopesVO, string>
    {
        #region IReusableValueObjetcManager<SOAXPathSimpleWithScopesVO,string> Members

        /// <summary>
        /// The wrapper passed in must be a SOAXPathSimpleWithScopesWrapper, because the casts below
        /// read its context entity, task and workflow. Parse errors go into errorList rather than
        /// being thrown.
        /// </summary>
        public SOAXPathSimpleWithScopesVO Deserialize(IReusableValueObjectWrapper wrapper, string valueLob, IPersistenceManager persistenceManager, AdviseDictionary errorList, Information innerAdvise)
        {
            Task task = ((SOAXPathSimpleWithScopesWrapper)wrapper).ContextTask;
            Workflow workflow = ((SOAXPathSimpleWithScopesWrapper)wrapper).ContextWorkflow;
            // When a task is given, its workflow replaces any workflow on the wrapper. Task scope
            // and workflow scope are then both searched within the same process.
            if (task != null)
            {
                //Always fill the workflow because the context task should always have at least the same workflow
                workflow = task.Workflow;
            }

            // A null or empty valueLob gives back null rather than a value object.
            return this.Parser(valueLob, ((SOAXPathSimpleWithScopesWrapper)wrapper).ContextEntity, task, workflow, persistenceManager, errorList, innerAdvise);
        }

        /// <summary>
        /// The text for a value object that failed to parse is its stored raw text, so an invalid
        /// path is kept as it was typed.
        /// </summary>
        public string Serialize(SOAXPathSimpleWithScopesVO valueObject)
        {
            return this.ToString(valueObject);
        }
        #endregion


        /// <summary>
        /// Serialize a simpleXPathWithScopes to a string
        /// </summary>
        /// <param name="simpleXPathWithScopes">The simpleXPathWithScopes to serialize</param>
        /// <returns>The serialized string</returns>
        public string ToString(SOAXPathSimpleWithScopesVO simpleXPathWithScopes)
        {
            // A value object built from unparsed text has no items. Returning the raw text keeps
            // an invalid path unchanged across a save and reload.
            if (!simpleXPathWithScopes.IsParsed || simpleXPathWithScopes.Items == null)
            {
                return simpleXPathWithScopes.UnparsedXpathText;
            }

            string xpathString = string.Empty;

            // Joins each item's text with a trailing dot, then drops the final dot. For example,
            // items Order, Customer and Name give "Order.Customer.Name".
            foreach (ISOASimpleXPathWithScopesItem item in simpleXPathWithScopes.Items)
            {
                xpathString += item.ValueItem + ".";
            }

            //Delete the last dot from the string
            xpathString = xpathString.Remove(xpathString.Length - 1);

            return xpathString;
        }
        /// <summary>
        /// It parses a string xpath to extract all items and context, it is the entry point for the parser
        /// </summary>
        /// <param name="xpath">The xpath to be parser</param>
        /// <param name="contextEntity">The context entity</param>
        /// <param name="task">The context task</param>
        /// <param name="persistenceManager">The DA</param>
        /// <param name="innerAdvise">If there is any error it adds an advise with this context</param>
        /// <returns>A SOAXpathSimpleWithScope value object</returns>
        private SOAXPathSimpleWithScopesVO Parser(string xpath, Entity contextEntity, Task task, Workflow workflow, IPersistenceManager persistenceManager, AdviseDictionary errorList, Information innerAdvise)
        {
            // An empty path has nothing to resolve, so no value object is built and no error is
            // logged.
            if (string.IsNullOrEmpty(xpath))
            {
                return null;
            }

            // The step count here is compared with the number of resolved items to decide whether
            // parsing fully succeeded.
            string textXpathOriginal = xpath;

            /*Decompose the xpath into a list of string*/
            List<string> listStr = new List<string>(textXpathOriginal.Split('.'));

            // ParserItems fills this list and stops at the first step it cannot resolve, so a
            // shorter list means the path is invalid.
            List<ISOASimpleXPathWithScopesItem> items = new List<ISOASimpleXPathWithScopesItem>();

            /*it iterates over the list of string and try parsing all items*/
            this.ParserItems(items, xpath, contextEntity, task, workflow, persistenceManager, errorList, innerAdvise);

            // The branch order gives the task precedence over the workflow as the context that is
            // stored. The counts decide between a parsed object built from items and an unparsed
            // one built from the raw text. For example, "A.B.C" with only 2 resolved items keeps
            // the text "A.B.C".
            SOAXPathSimpleWithScopesVO simpleXPathWithScopes;
            if (listStr.Count == items.Count && task != null)
            {
                simpleXPathWithScopes = new SOAXPathSimpleWithScopesVO(contextEntity, task, items);
            }
            else if (listStr.Count != items.Count && task != null)
            {
                simpleXPathWithScopes = new SOAXPathSimpleWithScopesVO(contextEntity, task, xpath);
            }
            else if (listStr.Count == items.Count && workflow != null)
            {
                simpleXPathWithScopes = new SOAXPathSimpleWithScopesVO(contextEntity, workflow, items);
            }
            else if (listStr.Count != items.Count && workflow != null)
            {
                simpleXPathWithScopes = new SOAXPathSimpleWithScopesVO(contextEntity, workflow, xpath);
            }
            else if (listStr.Count == items.Count)
            {
                simpleXPathWithScopes = new SOAXPathSimpleWithScopesVO(contextEntity, items);
            }
            else
            {
                simpleXPathWithScopes = new SOAXPathSimpleWithScopesVO(contextEntity, xpath);
            }

            return simpleXPathWithScopes;
        }

        /// <summary>
        /// It parses all items in the listStr from the context given in the param
        /// </summary>
        /// <param name="simpleXPathWithScopesItems">The list of SOAXPathSimpleWithScopesItem objects</param>
        /// <param name="xpath">The xpath in string format</param>
        /// <param name="contextEntity">The context entity given by the task</param>
        /// <param name="task">The context task given by the task</param>
        /// <param name="persistenceManager">The DA</param>
        /// <param name="innerAdvise">The advise container in case of any error </param>
        /// <returns>It returns the context entity</returns>
        protected Entity ParserItems(
            List<ISOASimpleXPathWithScopesItem> simpleXPathWithScopesItems,
            string xpath,
            Entity contextEntity,
            Task task,
            Workflow workflow,
            IPersistenceManager persistenceManager,
            AdviseDictionary errorList,
            Information innerAdvise)
        {
            // Each dot-separated step is resolved in turn, and contextEntity moves to whatever the
            // previous step points at.
            string textXpathOriginal = xpath;

            /*Decompose the xpath into a list of string*/
            List<string> listStr = new List<string>(textXpathOriginal.Split('.'));

            /* Default type of data it is a simpleVO and the file case is not considered */
            bool isFileAttribute = false;
            // When isEntity is false, the next step is skipped without resolving. This is set
            // after a workflow scope item whose type is an entity definition.
            bool isEntity = true;
            bool isFactItemXPath = false;

            // Steps are resolved left to right, because each one depends on the entity left in
            // contextEntity by the step before it.
            foreach (string xpathItem in listStr)
            {
                bool isEntityItem = false;
                // After skipping one step, the flags go back to normal so that later steps are
                // resolved again.
                if (!isEntity)
                {
                    isEntity = true;
                    isFileAttribute = false;
                    continue;
                }

                // try parsing the item
                if (this.TryParsingItem(simpleXPathWithScopesItems, xpath, xpathItem, persistenceManager, ref contextEntity, ref isFileAttribute, ref isEntityItem, ref isFactItemXPath))
                {
                    continue;
                }

                // If the item is a scope variable or task scope variable increase the items list by one
                if (isFileAttribute)
                {
                    continue;
                }

                ScopeItemDefinition scopeItemDefinition;
                // Task scope is checked before workflow scope, so a name defined in both resolves
                // to the task's definition.
                if (CommonSimpleXPathParser.IsTaskScope(xpathItem, task, persistenceManager, out scopeItemDefinition))
                {
                    // The item's position is the current list count, which gives it a zero-based
                    // index within the path.
                    simpleXPathWithScopesItems.Add(new ScopeAttributeItem(scopeItemDefinition, simpleXPathWithScopesItems.Count));

                    //The next attribute depends on item, The XPathItem is always an Entity
                    contextEntity = scopeItemDefinition.Entity;

                    // There is no need to search for an entity attribute
                }
                else if (CommonSimpleXPathParser.IsWorkflowScope(xpathItem, workflow, persistenceManager, out scopeItemDefinition))
                {
                    // An entity-definition scope item marks the next step to be skipped.
                    if (scopeItemDefinition.ItemType == (int)ScopeItemDefinitionTypes.EntityDefinition)
                    {
                        isFileAttribute = true;
                        isEntity = false;
                    }

                    simpleXPathWithScopesItems.Add(new ScopeAttributeItem(scopeItemDefinition, simpleXPathWithScopesItems.Count));

                    //The next attribute depends on item, if it is a var or a file it is not possiible to get the next attribute from itself
                    if (scopeItemDefinition.Entity != null)
                    {
                        contextEntity = scopeItemDefinition.Entity;
                    }

                    // There is no need to search for an entity attribute
                }
                else
                {
                    // Only the first unresolvable step is reported. The loop stops, so later steps
                    // are never checked and the item count stays below the step count.
                    Error error = new Error(string.Format(PrirenorObjectsErrorMessages.SOAXPathSimpleWithScopes_ErrorInvalidXPathItem, xpathItem, xpath));
                    error.InnerAdvise = innerAdvise;

                    errorList.Add(error);

                    // There are not scopes to search for an entity attribute
                    break;
                }
            }

            // Returns the entity reached after the last resolved step, which callers can use as
            // the context for any further path.
            return contextEntity;
        }

        /// <summary>
        /// It parses an item in the xPath
        /// </summary>
        /// <param name="simpleXPathItems">The list of simpleXPath items</param>
        /// <param name="xpath">The stringified xpath</param>
        /// <param name="xpathItem">The current xPath item</param>
        /// <param name="persistenceManager">The DA</param>
        /// <param name="contextEntity">The context of the item</param>
        /// <param name="isFactItemXPath">If true, the xpathItem is the first item of another xpath</param>
        /// <param name="isEntity">True if the xpathItem is an entity name</param>
        /// <param name="isFileAttribute">True if the xpathItem is a file attribute</param>
        /// <returns>True if the xpathItem was parsed correctly</returns>
        public bool TryParsingItem(List<ISOASimpleXPathWithScopesItem> simpleXPathItems, string xpath, string xpathItem, IPersistenceManager persistenceManager, ref Entity contextEntity, ref bool isFactItemXPath, ref bool isEntity, ref bool isFileAttribute)
        {
            #region File attribute
            // Only fileName or data, in any letter case, may follow a file attribute. The flag is
            // cleared first so that it applies to one step only.
            if (isFileAttribute)
            {
                /* Evaluate if it is a file attribute in this case it is impossible to get 
                 * the next attribute */
                isFileAttribute = false;
                if (xpathItem.Equals("fileName", StringComparison.InvariantCultureIgnoreCase)
                    || xpathItem.Equals("data", StringComparison.InvariantCultureIgnoreCase))
                {
                    simpleXPathItems.Add(new FileAttributeItem(xpathItem, simpleXPathItems.Count));
                    return true;
                }
            }

            #endregion

            #region Attribute of an XPathItem
            // The step right after a fact must name the fact's right entity. Any other name fails
            // this step rather than being tried as an attribute.
            if (isFactItemXPath)
            {
                isFactItemXPath = false;
                isEntity = true;

                if (IsSameEntity(contextEntity, xpathItem, ref simpleXPathItems, ref isEntity))
                {
                    return true;
                }
                else
                {
                    //Item value of the SubXpath not found!
                    return false;
                }
            }
            #endregion

            #region The same entity
            // A step that repeats the current entity's name is kept as an EntityItem, and the
            // context entity does not change.
            if (IsSameEntity(contextEntity, xpathItem, ref simpleXPathItems, ref isEntity))
            {
                return true;
            }
            #endregion

            #region Entity attribute
            PrireNor.PL.Entities.PrireNorObjects.Entities.Attribute entityAttribute;
            // Entity attributes are checked before facts, so a name that matches both resolves as
            // an attribute.
            if (CommonSimpleXPathParser.IsEntityAttribute(xpathItem, contextEntity, persistenceManager, out entityAttribute))
            {
                // A file-type attribute limits the next step to fileName or data.
                if (entityAttribute.AttributeType == (int)PrireNorAttributeTypes.File)
                {
                    // The next item does not exist only the word "fileName" and "data" is possible as the next item
                    isFileAttribute = true;
                }

                // The next step is resolved against the attribute's related entity. This may be
                // null for a plain value attribute, in which case only scope lookups can still
                // succeed.
                simpleXPathItems.Add(new EntityAttributeItem(entityAttribute, simpleXPathItems.Count));

                //The next attribute
                contextEntity = entityAttribute.RelatedEntity;

                // There are nothing to search
                return true;
            }
            #endregion

            #region Fact
            // A fact moves the context to its right entity and requires the next step to name that
            // entity.
            if (CommonSimpleXPathParser.IsFact(xpathItem, contextEntity, persistenceManager, out PrireNor.PL.Entities.PrireNorObjects.Entities.Fact fact))
            {
                //In the next item the Attribute of a XPath over an xpath needs not to have the ScopesAttributes
                isFactItemXPath = true;

                //"Add element to the list of xpathItems"
                simpleXPathItems.Add(new FactItem(fact, simpleXPathItems.Count));
                contextEntity = fact.RightEntity;

                // No element to search anymore
                return true;
            }
            #endregion

            // Hasn't been able to resolve the item
            return false;
        }
        #region Auxiliary Method
        /// <summary>
        /// It returns true if contextEntity is the same of XpathItem
        /// </summary>
        /// <param name="contextEntity">The context entity</param>
        /// <param name="xpathItem">The xpathItem</param>
        /// <param name="simpleXPathItems">The list of XPathItems</param>
        /// <param name="isEntity">Is an entity</param>
        /// <returns>True if contextEntity == XPath Item</returns>
        private static bool IsSameEntity(Entity contextEntity, string xpathItem, ref List<ISOASimpleXPathWithScopesItem> simpleXPathItems, ref bool isEntity)
        {
            // With no context entity there is nothing to compare against, so the step falls
            // through to the other checks.
            if (contextEntity == null)
            {
                return false;
            }

            // The entity name is compared ignoring case in the invariant culture, so "order" and
            // "Order" both match.
            if (contextEntity.Name.Equals(xpathItem, StringComparison.InvariantCultureIgnoreCase))
            {
                isEntity = true;
                simpleXPathItems.Add(new EntityItem(contextEntity, simpleXPathItems.Count));
                return true;
            }

            return false;
        }
        #endregion
    }
}
