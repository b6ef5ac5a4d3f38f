/*
 * Turns the stored XPath text of an interface instance into a value object and back. Deserialize
 * gets the entity, task and workflow contexts of the instance from MappingXmlHelper.GetContexts.
 * It parses the text in the task scope when there is one, otherwise in the workflow scope, and
 * with neither it records an error and yields no value object. Serialize returns the wrapper's
 * Format text, so a round trip writes back whatever the wrapper holds.
 */
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces;
using PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.MappingXml;
using PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.MappingXml.Parser;
using PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.VOs;
using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.Entities.Commons.XPaths.SOAXPathSimpleWithScopes.VOs;
using System;

namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.ManagerVOs
{
    /// <summary>
    /// Interface Instance XPath Manager
    /// </summary>
    public class InterfaceInstanceEntityXPathManagerVo : IValueObjectManager<InterfaceInstance, InterfaceInstanceEntityXPathVo, string>
    {
        #region IValueObjectManager<InterfaceInstance,InterfaceInstanceEntityXPathVo,string> Members

        /// <summary>
        /// Parser xpath expression, and generates the respective InterfaceInstanceEntityXPathVo value object
        /// </summary>
        /// <param name="businessEntity"></param>
        /// <param name="valueLob">XPath expression</param>
        /// <param name="persistenceManager"></param>
        /// <param name="errorList"></param>
        /// <returns>InterfaceInstanceEntityXPathVo Value object</returns>
        public InterfaceInstanceEntityXPathVo Deserialize(InterfaceInstance businessEntity, string valueLob, IPersistenceManager persistenceManager, AdviseDictionary errorList)
        {
            // Null or empty text means no expression is stored, so no value object is built and no
            // error is added.
            if (String.IsNullOrEmpty(valueLob))
                return null;

            Entity entityContext;
            Task taskContext;
            Workflow workflowContext;

            // The three contexts come back through out parameters; any of them may be null, and
            // the branches below depend on which ones are set.
            MappingXmlHelper.GetContexts(businessEntity, persistenceManager, out entityContext, out taskContext, out workflowContext);

            var infoMsg = new Information();
            // The information message carries this instance's Id and the raw text, and it is
            // handed to the wrapper rather than added to errorList.
            infoMsg.Name = String.Format(PrirenorObjectsErrorMessages.InterfaceInstanceEntityXPathManager_XPathInformation, businessEntity.Id, valueLob);

            ///If context is task
            if (taskContext != null)
            {
                // Task scope wins: when both a task and a workflow context exist, the workflow one
                // is not used.
                return new InterfaceInstanceEntityXPathVo(new SOAXPathSimpleWithScopesWrapper(entityContext, taskContext, valueLob, persistenceManager, infoMsg));
            }
            ///If context is workflow
            if (workflowContext != null)
            {
                return new InterfaceInstanceEntityXPathVo(new SOAXPathSimpleWithScopesWrapper(entityContext, workflowContext, valueLob, persistenceManager, infoMsg));
            }

            // No scope found: unlike the parameter manager, which falls back to an entity-only
            // scope, this adds an error and returns null.
            errorList.Add(new Error(String.Format(PrirenorObjectsErrorMessages.InterfaceInstanceManager_ScopeDefinitionNotFound, businessEntity.Id)));
            return null;
        }

        /// <summary>
        /// Serialize a InterfaceInstanceEntityXPathVo value object, and returns the XPath Expression in string form
        /// </summary>
        /// <param name="valueObject"></param>
        /// <returns>XPath expression</returns>
        public string Serialize(InterfaceInstanceEntityXPathVo valueObject)
        {
            if (valueObject == null)
                return null;

            // Assigning ValueObject to itself runs its setter before Format is read; when parsing
            // failed the setter is skipped and Format is returned as stored.
            if (valueObject.XPath.IsParsedSuccesfully)
            {
                valueObject.XPath.ValueObject = valueObject.XPath.ValueObject;
            }

            return valueObject.XPath.Format;
        }

        #endregion
    }
}
