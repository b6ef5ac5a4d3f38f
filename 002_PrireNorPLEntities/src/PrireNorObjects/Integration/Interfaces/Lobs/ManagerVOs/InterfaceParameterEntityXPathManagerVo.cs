/*
 * Turns the stored XPath text of an interface parameter into a value object and back. Scopes come
 * from the parent InterfaceInstance, not from the parameter. The task scope is used when one is
 * found, then the workflow scope, and otherwise the expression is parsed with only the entity
 * context, so Deserialize adds no error for a missing scope. Serialize works the same way as in
 * InterfaceInstanceEntityXPathManagerVo.
 */
using System;

using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.Entities.Commons.XPaths.SOAXPathSimpleWithScopes.VOs;
using Vision.DA;

using PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.MappingXml;
using PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.VOs;


namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.ManagerVOs
{
    public class InterfaceParameterEntityXPathManagerVo : IValueObjectManager<InterfaceParameter, InterfaceParameterEntityXPathVo, string>
    {
        #region IValueObjectManager<InterfaceParameter,InterfaceParameterEntityXPathVo,string> Members

        /// <summary>
        /// Parser xpath expression, and generates the respective InterfaceParameterEntityXPathVo value object
        /// </summary>
        /// <param name="businessEntity"></param>
        /// <param name="valueLob">XPath expression</param>
        /// <param name="persistenceManager"></param>
        /// <param name="errorList"></param>
        /// <returns>InterfaceParameterEntityXPathVo Value object</returns>
        public InterfaceParameterEntityXPathVo Deserialize(InterfaceParameter businessEntity, string valueLob, IPersistenceManager persistenceManager, AdviseDictionary errorList)
        {
            
            // Input that CDAUtil.IsEmptyDB reports as empty gives null and no error.
            if (CDAUtil.IsEmptyDB(valueLob))
                return null;

            // GetContexts inspects the parent instance, so the parameter's InterfaceInstance link
            // decides which scope is used.
            InterfaceInstance instance = businessEntity.InterfaceInstance;
            
            Entity entityContext;
            Task taskContext;
            Workflow workflowContext;

            MappingXmlHelper.GetContexts(instance, persistenceManager, out entityContext, out taskContext, out workflowContext);
            if (taskContext != null)
            {
                workflowContext = taskContext.Workflow;
            }

            var infoMsg = new Information();
            // The message carries the parameter's Id and raw text and goes to the wrapper, not to
            // errorList.
            infoMsg.Name = String.Format(PrirenorObjectsErrorMessages.InterfaceParameterEntityXPathManager_XPathInformation, businessEntity.Id, valueLob);

            /// if taskContext not found, then try with scope workflow
            if (taskContext != null)
            {
                // Task scope comes first, as in the instance manager.
                return new InterfaceParameterEntityXPathVo(new SOAXPathSimpleWithScopesWrapper(entityContext, taskContext, valueLob, persistenceManager, infoMsg));
            }

            if (workflowContext != null)
            {
                return new InterfaceParameterEntityXPathVo(new SOAXPathSimpleWithScopesWrapper(entityContext, workflowContext, valueLob, persistenceManager, infoMsg));
            }
            // Fallback with only the entity context, so a parameter whose instance has no task or
            // workflow still gets a value object.
            return new InterfaceParameterEntityXPathVo(new SOAXPathSimpleWithScopesWrapper(entityContext, valueLob, persistenceManager, infoMsg));
        }

        /// <summary>
        /// Serialize a InterfaceParameterEntityXPathVo value object, and returns the XPath Expression in string form
        /// </summary>
        /// <param name="valueObject"></param>
        /// <returns>XPath expression</returns>
        public string Serialize(InterfaceParameterEntityXPathVo valueObject)
        {
            if (valueObject == null)
                return null;

            // Same self-assignment as in the instance manager: the ValueObject setter runs before
            // Format is read, and only after a successful parse.
            if (valueObject.XPath.IsParsedSuccesfully)
            {
                valueObject.XPath.ValueObject = valueObject.XPath.ValueObject;
            }
            
            return valueObject.XPath.Format;
        }

        #endregion
    }
}
