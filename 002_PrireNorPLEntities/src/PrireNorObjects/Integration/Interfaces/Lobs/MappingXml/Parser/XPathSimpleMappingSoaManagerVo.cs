/*
 * Turns a dot-separated mapping path into a list of typed path items and back into text.
 * Deserialize takes the task, workflow and entity from the wrapper and hands the text to Parser.
 * Parser calls ParserItems, which resolves each fragment in turn against a moving context entity:
 * first as an entity attribute, the entity itself or a fact, then as a workflow or task scope
 * variable, then as a file sub-attribute. Each unresolved fragment adds an error to errorList, and
 * the value object is then built from the raw text instead of the items. Serialize returns that
 * raw text, or joins the items' ValueItem strings with dots.
 */
using System.Collections.Generic;
using System.Linq;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.Entities.Commons.Interfaces;
using PrireNor.PL.Entities.Commons.XPaths;
using PrireNor.PL.Entities.Commons.XPaths.XPathItems;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.MappingXml.Parser
{
    /// <summary>
    /// Class used to deserilize and serilize to SimpleType SOA
    /// </summary>
    public class XPathSimpleMappingSoaManagerVo : IReusableValueObjetcManager<XPathSimpleMappingSoaVo, string>
    {
        /// <summary>
        /// List of extra file atributes
        /// </summary>
        private static readonly List<string> FileAttributes = new List<string>(new[] { "fileName", "data" });

        /// <summary>
        /// The wrapper must be an XPathSimpleMappingSoaWrapper or the cast throws. When a context
        /// task is present, its Workflow replaces the wrapper's context workflow, so scope lookups
        /// use the task's workflow.
        /// </summary>
        public XPathSimpleMappingSoaVo Deserialize(IReusableValueObjectWrapper wrapper, string valueLob, IPersistenceManager persistenceManager, AdviseDictionary errorList, Information innerAdvise)
        {
            var xpathWrapper = (XPathSimpleMappingSoaWrapper)wrapper;
            var contextTask = xpathWrapper.ContextTask;
            Workflow workflow = xpathWrapper.ContextWorkflow;
            if (contextTask != null)
            {
                workflow = contextTask.Workflow;
            }

            return this.Parser(valueLob, xpathWrapper.ContextEntity, contextTask, workflow, persistenceManager, errorList, innerAdvise);
        }

        public string Serialize(XPathSimpleMappingSoaVo valueObject)
        {
            return ToString(valueObject);
        }

        /// <summary>
        /// Chooses among six constructors. A task takes precedence over a workflow, and with
        /// neither only the entity is given. On success the parsed items are passed; on failure the
        /// original text is passed, while the errors already added by ParserItems stay in
        /// errorList.
        /// </summary>
        public XPathSimpleMappingSoaVo Parser(string xpath, Entity entityContext, Task task, Workflow workflow, IPersistenceManager persistenceManager, AdviseDictionary errorList, Information innerAdvise)
        {
            List<IXPathItem> items;
            var result = ParserItems(out items, xpath, entityContext, task, workflow, persistenceManager, errorList, innerAdvise);
            XPathSimpleMappingSoaVo simpleXPath = null;

            if (result && task != null)
            {
                simpleXPath = new XPathSimpleMappingSoaVo(entityContext, task, items);
            }
            else if (!result && task != null)
            {
                simpleXPath = new XPathSimpleMappingSoaVo(entityContext, task, xpath);
            }
            else if (result && workflow != null)
            {
                simpleXPath = new XPathSimpleMappingSoaVo(entityContext, workflow, items);
            }
            else if (!result && workflow != null)
            {
                simpleXPath = new XPathSimpleMappingSoaVo(entityContext, workflow, xpath);
            }
            else if (result)
            {
                simpleXPath = new XPathSimpleMappingSoaVo(entityContext, items);
            }
            else
            {
                simpleXPath = new XPathSimpleMappingSoaVo(entityContext, xpath);
            }

            return simpleXPath;
        }

        /// <summary>
        /// Parses a simple item
        /// </summary>
        public static bool TryParseSimpleItem(List<IXPathItem> simpleXPathItems, string xpathFragment, Entity contextEntity, IPersistenceManager persistenceManager, string xpath, AdviseDictionary errorList, Information innerAdvise, out Entity newContextEntity, out Attribute lastAttribute, ref bool lastItemFact)
        {
            // Tries the fragment as an entity attribute, then as the context entity's own name,
            // then as a fact. Each match appends an item whose index is the list's current count.
            // lastAttribute is cleared first and only an attribute match sets it, so any other
            // outcome hands null back to the caller.
            lastAttribute = null;
            bool result;
            bool lastItemIsFact = false;

            // The attribute test is skipped when the previous fragment was a fact, so after a fact
            // this method matches the fragment only as the entity name or as a fact.
            if (!lastItemFact && CommonSimpleXPathParser.IsEntityAttribute(xpathFragment, contextEntity, persistenceManager, out Attribute attributeDefinition))
            {
                // Entity attribute
                ISimpleXPathWithScopeItem item2 = new EntityAttributeItem(attributeDefinition, simpleXPathItems.Count);
                simpleXPathItems.Add(item2);
                // The context moves to the attribute's related entity; if that is null,
                // ParserItems skips this method for the next fragment.
                contextEntity = attributeDefinition.RelatedEntity;
                result = true;
                lastAttribute = attributeDefinition;
            }
            else if (IsSameEntity(xpathFragment, contextEntity, out Entity entity))
            {
                // The same entity
                ISimpleXPathWithScopeItem item2 = new EntityItem(entity, simpleXPathItems.Count);
                simpleXPathItems.Add(item2);
                result = true;
            }
            else if (CommonSimpleXPathParser.IsFact(xpathFragment, contextEntity, persistenceManager, out Fact factDefinition))
            {
                // Fact
                ISimpleXPathWithScopeItem item2 = new FactItem(factDefinition, simpleXPathItems.Count);
                lastItemIsFact = true;
                simpleXPathItems.Add(item2);
                // A fact without a right-hand entity still leaves its item in the list, but it
                // reports ContextEntityNotFound and returns false. ParserItems then goes on to try
                // the same fragment as a scope or file item.
                if (factDefinition.RightEntity != null)
                {
                    contextEntity = factDefinition.RightEntity;
                    result = true;
                }
                else
                {
                    Error error = new Error(string.Format(PrirenorObjectsErrorMessages.XPathSimpleMappingSOA_ContextEntityNotFound, xpath, xpathFragment));
                    error.InnerAdvise = innerAdvise;
                    errorList.Add(error);
                    result = false;
                }
            }
            else
            {
                result = false;
            }

            newContextEntity = contextEntity;
            // Overwritten on every call, so it is true only when this fragment matched a fact.
            lastItemFact = lastItemIsFact;
            return result;
        }

        /// <summary>
        /// Parses a scope item
        /// </summary>
        private static bool TryParseScopeItem(List<IXPathItem> simpleXPathWithScopesItems, string xpathFragment, Entity contextEntity, Task task, Workflow workflow, IPersistenceManager persistenceManager, string xpath, AdviseDictionary errorList, Information innerAdvise, out Entity newContextEntity)
        {
            bool result = true;

            // Workflow scope variables are checked before task scope variables; on a match the
            // context moves to the variable's entity.
            if (CommonSimpleXPathParser.IsWorkflowScope(xpathFragment, workflow, persistenceManager, out PrireNor.PL.Entities.PrireNorObjects.Scopes.ScopeItemDefinition scopeVariableDefinition))
            {
                // Scope
                ISimpleXPathWithScopeItem item2 = new ScopeAttributeItem(scopeVariableDefinition, simpleXPathWithScopesItems.Count);
                simpleXPathWithScopesItems.Add(item2);
                contextEntity = scopeVariableDefinition.Entity;
            }
            else if (CommonSimpleXPathParser.IsTaskScope(xpathFragment, task, persistenceManager, out scopeVariableDefinition))
            {
                // Scope
                ISimpleXPathWithScopeItem item2 = new ScopeAttributeItem(scopeVariableDefinition, simpleXPathWithScopesItems.Count);
                simpleXPathWithScopesItems.Add(item2);
                contextEntity = scopeVariableDefinition.Entity;
            }
            else
            {
                result = false;
            }

            newContextEntity = contextEntity;

            return result;
        }

        /// <summary>
        /// Accepts only "fileName" or "data", and only right after an attribute whose AttributeType
        /// is 1002. newContextEntity is null on every return, so no simple item can follow a file
        /// item.
        /// </summary>
        public static bool TryParseFileItem(List<IXPathItem> simpleXPathItems, string xpathFragment, Entity contextEntity, Attribute lastAttribute, AdviseDictionary errorList, Information innerAdvise, out Entity newContextEntity)
        {
            newContextEntity = null;
            if (lastAttribute != null)
            {
                bool completeFolder = false;
                if (FileAttributes.Contains(xpathFragment))
                {
                    switch (lastAttribute.AttributeType)
                    {
                        case 1002:
                            completeFolder = true;
                            break;
                    }

                    if (completeFolder)
                    {
                        // File attribute
                        FileAttributeItem item2 = new FileAttributeItem(xpathFragment, simpleXPathItems.Count);
                        simpleXPathItems.Add(item2);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Walks every fragment even after a failure, adding one InvalidXPathItem error per
        /// unresolved fragment, and returns false if any fragment failed. The matched items stay in
        /// the list. A null xpath throws at Split.
        /// </summary>
        private static bool ParserItems(out List<IXPathItem> simpleXPathItems, string xpath, Entity contextEntity, Task task, Workflow workflow, IPersistenceManager persistenceManager, AdviseDictionary errorList, Information innerAdvise)
        {
            Entity ctxEntity = contextEntity;
            Attribute lastAttribute = null;
            bool lastItemIsFact = false;
            bool result = true;

            simpleXPathItems = new List<IXPathItem>();

            // First at all, we must split the xpath in parts
            foreach (string xpathFragment in xpath.Split('.'))
            {
                // A file fragment can only be reached when ctxEntity is null here, because a
                // failed TryParseSimpleItem call resets lastAttribute to null. For A.B.fileName,
                // where B is an attribute of type 1002 with no related entity, B leaves ctxEntity
                // null. This test is then skipped for fileName, and the file branch still sees B.
                if (ctxEntity != null && TryParseSimpleItem(simpleXPathItems, xpathFragment, ctxEntity, persistenceManager, xpath, errorList, innerAdvise, out contextEntity, out lastAttribute, ref lastItemIsFact))
                {
                    // entity.attribute
                    // entity.fact
                    ctxEntity = contextEntity;
                }
                else if (TryParseScopeItem(simpleXPathItems, xpathFragment, ctxEntity, task, workflow, persistenceManager, xpath, errorList, innerAdvise, out contextEntity))
                {
                    // scope
                    ctxEntity = contextEntity;
                    // A scope breaks the link to any earlier attribute, so a file fragment cannot
                    // follow a scope.
                    lastAttribute = null;
                }
                else if (TryParseFileItem(simpleXPathItems, xpathFragment, ctxEntity, lastAttribute, errorList, innerAdvise, out contextEntity))
                {
                    // Files
                    ctxEntity = contextEntity;
                    lastAttribute = null;
                }
                else
                {
                    Error error = new Error(string.Format(PrirenorObjectsErrorMessages.XPathSimpleMappingSOA_InvalidXPathItem, xpathFragment, xpath));
                    error.InnerAdvise = innerAdvise;
                    errorList.Add(error);
                    result = false;
                }
            }

            return result;
        }

        private static bool IsSameEntity(string xpathItem, Entity contextEntity, out Entity entity)
        {
            entity = null;

            // string.Compare with two arguments is case-sensitive and uses the current culture;
            // contextEntity must not be null.
            if (string.Compare(contextEntity.Name, xpathItem) == 0)
            {
                entity = contextEntity;
                return true;
            }

            return false;
        }

        private static string ToString(XPathSimpleMappingSoaVo simpleXPath)
        {
            if (!simpleXPath.IsParsed)
            {
                return simpleXPath.UnparsedXpathText;
            }

            var xpath = string.Empty;

            // Items
            foreach (ISOASimpleXPathWithScopesItem scopeItem in simpleXPath.Items)
            {
                xpath += scopeItem.ValueItem + ".";
            }

            // With no items the string is empty, and Remove(-1) throws
            // ArgumentOutOfRangeException.
            xpath = xpath.Remove(xpath.Length - 1);

            return xpath;
        }
    }
}
