/*
 * Converts a multi-instance target XPath between its stored string and MultiInstanceTargetXPathVO.
 * It follows the loop cardinality manager's steps: resolve the context Entity named after the
 * owning application, build a SimpleXpathWrapper over the string in that context, and wrap its
 * ValueObject. Serialize renders TargetXPath through SimpleXpathManagerVO.ToString.
 */
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.MultiInstanceProperty.MultiInstanceTargetXPath.VOs;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.Entities.Commons.XPaths.XPathSimple.VOs;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.Entities.Commons.XPaths.XPathSimple.ManagerVOs;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.MultiInstanceProperty.MultiInstanceTargetXPath.ManagerVO
{
    /// <summary>
    /// This class extends from the IValueObjectManager class
    /// </summary>
    public class MultiInstanceTargetXPathManagerVO : IValueObjectManager<PrireNor.PL.Entities.PrireNorObjects.Processes.MultiInstanceProperty, MultiInstanceTargetXPathVO, string>
    {
        #region Public methods

        /// <summary>
        /// This method converts from XML to VOs
        /// </summary>
        /// <param name="valueLob">Value Lob in XML</param>
        /// <param name="persistenceManager">Persistence Manager</param>
        /// <param name="businessEntity">Block</param>
        /// <param name="errorList">List of errors</param>
		public MultiInstanceTargetXPathVO Deserialize(PrireNor.PL.Entities.PrireNorObjects.Processes.MultiInstanceProperty businessEntity, string valueLob, IPersistenceManager persistenceManager, AdviseDictionary errorList)
		{            
			//Get MultiInstanceTargetXPath definition context Entity
            string entityContextName = businessEntity.TaskOwner.Workflow.WorkflowClass.Category.Application.Name;
            // There is no early return for a null valueLob here, so the lookup runs regardless.
            // The name is null-coalesced to empty and its single quotes are doubled before it goes
            // inside the quoted filter.
            System.Collections.Generic.List<Entity> contextEntityResults = persistenceManager.Query<Entity>(string.Format("entName = '{0}'", (entityContextName ?? string.Empty).Replace("'", "''")));
            // With no matching entity, an Error naming the context is added and null is returned,
            // so no wrapper is built.
            if (contextEntityResults.Count == 0)
            {
                errorList.Add(new Error(
                    string.Format(PrirenorObjectsErrorMessages.MultiInstanceTargetXPath_InvalidContextEntity, entityContextName)
                ));

                return null;
            }

            //Add AdviseName
            Information targetXPathInformation = new Information();
            // The information name combines the property's Id and the raw lob; a null lob formats
            // as an empty string.
            targetXPathInformation.Name = string.Format(
                PrirenorObjectsErrorMessages.MultiInstanceTargetXPathManager_XPathInformation, 
                businessEntity.Id, 
                valueLob
            );

            // When the name matches several entities, only the first one is passed as context.
            SimpleXpathWrapper targetXpathWrapper = new SimpleXpathWrapper(
                valueLob, 
                persistenceManager, 
                targetXPathInformation, 
                contextEntityResults[0]
            );

            MultiInstanceTargetXPathVO multiInstanceTargetXPathVO = new MultiInstanceTargetXPathVO(targetXpathWrapper.ValueObject);

            return multiInstanceTargetXPathVO;
		}
		
		/// <summary>
        /// This method converts from VOs format to XML from for task message
        /// </summary>
        /// <param name="valueObject">Value Object</param>
        /// <returns>XML Structure</returns>
		public string Serialize(MultiInstanceTargetXPathVO valueObject)
		{
            // valueObject is dereferenced directly, so a null argument throws.
            SimpleXpathManagerVO xpathManager = new SimpleXpathManagerVO();
            return xpathManager.ToString(valueObject.TargetXPath);
		}

        #endregion
	}
}
