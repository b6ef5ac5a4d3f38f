using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.PL.Entities.Commons.Interfaces;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.Entities.Commons.XPaths.XPathItems;
using PrireNor.PL.Entities.Commons.XPaths.XPathSimple.VOs;
using Attribute = PrireNor.PL.Entities.PrireNorObjects.Entities.Attribute;

namespace PrireNor.PL.Entities.Commons.XPaths.XPathSimple.ManagerVOs
{
    /// <summary>
    /// Value object manager for the simple xpath object
    /// </summary>
    public class SimpleXpathManagerVO : IReusableValueObjetcManager<SimpleXpathVO, string>
    {
        #region Methods

        /// <summary>
        /// It will create a vo based on a formatted text
        /// </summary>
        /// <param name="valueLob">Formatted text</param>
        /// <param name="persistenceManager">Persistence manager</param>
        /// <returns>Value object for the specify value as a string</returns>
        public SimpleXpathVO Deserialize(IReusableValueObjectWrapper wrapper, string valueLob, IPersistenceManager persistenceManager, AdviseDictionary errorList, Information innerAdvise)
        {
            // Null, empty or whitespace text yields a null value object, which Serialize turns
            // back into null.
            if (String.IsNullOrEmpty(valueLob) || String.IsNullOrEmpty(valueLob.Trim()))
            {
                return null;
            }

            //------------------
            // Declarations
            //------------------
            char[] separator = { '.' };
            String xpath = valueLob;
            // Empty segments from consecutive or trailing dots are counted, so such text always
            // ends unparsed.
            List<String> rawXpathItems = new List<string>(xpath.Split(separator));
            List<ISimpleXPathItem> simpleXPathItems = new List<ISimpleXPathItem>();
            Entity contextEntity = ((SimpleXpathWrapper)wrapper).ContextEntity;

            //----- Validate entity items -----
            this.ParserItems(simpleXPathItems, xpath, contextEntity, persistenceManager, errorList, innerAdvise);

            // Validates if it is a parsed vo            
            SimpleXpathVO xpathItems = rawXpathItems.Count != simpleXPathItems.Count ? new SimpleXpathVO(contextEntity, xpath) : new SimpleXpathVO(contextEntity, simpleXPathItems);

            return xpathItems;
        }

        /// <summary>
        /// It will create a formatted text based on a vo
        /// </summary>
        /// <param name="valueObject">Value object for simple xpath</param>
        /// <returns>A string based on the information of the value object</returns>
        public string Serialize(SimpleXpathVO valueObject)
        {
            if (valueObject == null)
            {
                return null;
            }

            return this.ToString(valueObject);
        }

        /// <summary>
        /// Parser the xpath and validates it against the entity context
        /// </summary>
        /// <param name="xpath">Text of the xpath</param>
        /// <param name="entityContext">Entity context</param>
        /// <param name="persistenceManager">Persistence manager</param>
        /// <returns>The id of the last context entity</returns>
        public int ParserItems(List<ISimpleXPathItem> simpleXPathItems, String xpath, Entity entityContext, IPersistenceManager persistenceManager, AdviseDictionary errorList, Information innerAdvise)
        {
            //------------------
            // Declarations
            //------------------
            char[] separator = { '.' };
            List<String> xpathItems = new List<string>(xpath.Split(separator));

            //------------------
            // Inicialization
            //------------------
            foreach (String reference in xpathItems)
            {
                // Attributes win over facts for the same name.
                if (CommonSimpleXPathParser.IsEntityAttribute(reference, entityContext, persistenceManager, out Attribute entityAttribute))
                {
                    ISimpleXPathItem simpleXPathItem;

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
                        entityContext = entityAttribute.RelatedEntity;
                    }
                    else
                    {
                        // An attribute without a related entity stops the walk; remaining steps
                        // are left unresolved.
                        break;
                    }
                }
                else if (CommonSimpleXPathParser.IsFact(reference, entityContext, persistenceManager, out Fact fact))
                {
                    ISimpleXPathItem simpleXPathItem;

                    if (simpleXPathItems.Count > 0)
                    {
                        simpleXPathItem = new FactItem(fact, simpleXPathItems.Count);
                    }
                    else
                    {
                        simpleXPathItem = new FactItem(fact, 0);
                    }

                    simpleXPathItems.Add(simpleXPathItem);
                    // A fact with a right entity makes it the new context entity; a fact without
                    // one stops the walk, like an attribute without a related entity.
                    if (fact.RightEntity != null)
                    {
                        entityContext = fact.RightEntity;
                    }
                    else
                    {
                        break;
                    }
                }
                else
                {
                    IAdvise error = new Error(innerAdvise);
                    error.Name = String.Format(PrirenorObjectsErrorMessages.SimpleXPathManager_ErrorInvalidXPathItem, xpath, reference);
                    // An unresolved step is reported but the loop goes on with the same context
                    // entity.
                    errorList.Add(error);
                }

            }

            // Returns the Id of the context entity reached, which needs that entity to be non-null
            // at the end.
            return entityContext.Id;
        }

        /// <summary>
        /// It will create a formatted text based on a simple xpath vo
        /// </summary>
        /// <param name="simpleXPath">Simple xpath value object</param>
        /// <returns>A string based on the information of the value object</returns>
        public String ToString(SimpleXpathVO simpleXPath)
        {
            //------------------
            // 1. Validation
            //------------------
            if (!simpleXPath.IsParsed || simpleXPath.IsParsedWithErrors)
            {
                return simpleXPath.UnparsedXpathText;
            }

            //------------------
            // 2. Process
            //------------------
            String result = String.Empty;

            foreach (ISimpleXPathItem item in simpleXPath.Items)
            {
                result += item.ValueItem + ".";
            }

            // Remove the last '.'
            result = result.Remove(result.Length - 1);

            return result;
        }
        #endregion
    }
}
