/*
 * Converts a multi-instance loop cardinality between its stored string and
 * MultiInstanceLoopCardinalityVO. Deserialize walks from the MultiInstanceProperty up to its
 * application name and looks up the Entity with that name. It then builds a SimpleXpathWrapper
 * over the string in that entity's context, and the wrapper's ValueObject becomes the VO.
 * Serialize goes the other way through SimpleXpathManagerVO.ToString. Deserialize reports a
 * missing entity through errorList and returns null, so callers must handle a null result.
 */
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.MultiInstanceProperty.MultiInstanceLoopCardinality.VOs;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.Entities.Commons.XPaths.XPathSimple.VOs;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.Entities.Commons.XPaths.XPathSimple.ManagerVOs;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.MultiInstanceProperty.MultiInstanceLoopCardinality.ManagerVO
{
    /// <summary>
    /// This class extends from the IValueObjectManager class
    /// </summary>
    public class MultiInstanceLoopCardinalityManagerVO : IValueObjectManager<PrireNor.PL.Entities.PrireNorObjects.Processes.MultiInstanceProperty, MultiInstanceLoopCardinalityVO, string>
    {
        #region Public methods

        /// <summary>
        /// This method converts from XML to VOs
        /// </summary>
        /// <param name="valueLob">Value Lob in XML</param>
        /// <param name="persistenceManager">Persistence Manager</param>
        /// <param name="businessEntity">Block</param>
        /// <param name="errorList">List of errors</param>
        public MultiInstanceLoopCardinalityVO Deserialize(PrireNor.PL.Entities.PrireNorObjects.Processes.MultiInstanceProperty businessEntity, string valueLob, IPersistenceManager persistenceManager, AdviseDictionary errorList)
        {
            // A null lob yields a null VO with no error added and no query run.
            if (valueLob == null)
                return null;

            //Get MultiInstanceLoopCardinality definition context Entity
            string entityContextName = businessEntity.TaskOwner.Workflow.WorkflowClass.Category.Application.Name;
            // The application name is reached through five links without null checks. A null name
            // becomes an empty string and single quotes are doubled, so a name like Sales'Ops
            // queries entName = 'Sales''Ops'.
            System.Collections.Generic.List<Entity> contextEntityResults = persistenceManager.Query<Entity>(string.Format("entName = '{0}'", (entityContextName ?? string.Empty).Replace("'", "''")));
            if (contextEntityResults.Count == 0)
            {
                errorList.Add(new Error(
                    string.Format(PrirenorObjectsErrorMessages.MultiInstanceLoopCardinality_InvalidContextEntity, entityContextName)
                ));

                return null;
            }

            //Add AdviseName
            Information loopCardinalityInformation = new Information();
            // Names the XPath information with the property's Id and the raw lob, then passes it
            // into the wrapper.
            loopCardinalityInformation.Name = string.Format(
                PrirenorObjectsErrorMessages.MultiInstanceLoopCardinalityManager_XPathInformation, 
                businessEntity.Id, 
                valueLob
            );
            
            // If several entities share the name, only the first result is used as context.
            SimpleXpathWrapper loopCardinalityXpathWrapper = new SimpleXpathWrapper(valueLob, persistenceManager, loopCardinalityInformation, contextEntityResults[0]);

            MultiInstanceLoopCardinalityVO multiInstanceLoopCardinalityVO = new MultiInstanceLoopCardinalityVO(loopCardinalityXpathWrapper.ValueObject);

            return multiInstanceLoopCardinalityVO;
        }

        /// <summary>
        /// This method converts from VOs format to XML from for task message
        /// </summary>
        /// <param name="valueObject">Value Object</param>
        /// <returns>XML Structure</returns>
        public string Serialize(MultiInstanceLoopCardinalityVO valueObject)
        {
            // A new manager is created per call, and valueObject must be non-null since its
            // LoopCardinalityXPath is read directly.
            SimpleXpathManagerVO xpathManager = new SimpleXpathManagerVO();
            return xpathManager.ToString(valueObject.LoopCardinalityXPath);
        }

        #endregion
    }
}
