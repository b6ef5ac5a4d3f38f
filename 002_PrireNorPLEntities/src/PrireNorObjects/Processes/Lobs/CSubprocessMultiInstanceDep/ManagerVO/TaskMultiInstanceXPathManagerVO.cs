/*
 * Turns a task's stored multi-instance XPath text into a value object and back again. Deserialize
 * treats null, empty and non-empty text as three separate cases. Non-empty text is resolved
 * against the application context entity found for the task. If no such entity exists, an error is
 * added and null is returned. Otherwise CommonXPathUtil.IsSimpleXpath decides whether the text
 * becomes a simple or a complex XPath wrapper, held in the matching item type. Serialize reverses
 * the mapping: a null VO gives null, an empty VO gives an empty string, and any other VO gives its
 * item's Value.
 */
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CSubprocessMultiInstanceDep.VOs;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CSubprocessMultiInstanceDep.VOs.VocabularyXPathItem;
using PrireNor.PL.Entities.Commons.XPaths.Commons;
using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.VOs;
using PrireNor.PL.Entities.Commons.XPaths.XPathSimple.VOs;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CSubprocessMultiInstanceDep.ManagerVO
{
    /// <summary>
    /// Task Multi Instance XPath value object manager definition
    /// </summary>
    public class TaskMultiInstanceXPathManagerVO : IValueObjectManager<Task, TaskMultiInstanceXPathVO, string>
    {
        #region Implemented IValueObjectManager<Task,TaskMultiInstanceXPathVO,string> Members

        /// <summary>
        /// Deserializes the specified value lob
        /// </summary>
        /// <param name="businessEntity">Task definition</param>
        /// <param name="valueLob">Xml format to create the Xpath</param>
        /// <param name="persistenceManager">Persistence manager</param>
        /// <param name="errorList">Error list</param>
        /// <returns>The <see cref="TaskMultiInstanceXPathVO"/></returns>
        public TaskMultiInstanceXPathVO Deserialize(Task businessEntity, string valueLob, IPersistenceManager persistenceManager, AdviseDictionary errorList)
        {
            if (valueLob == null)
            {
                return null;
            }

            // Null was handled above, so this only catches "". The resulting VO has no item, so
            // IsEmptyValue is true and Serialize turns it back into string.Empty.
            if (string.IsNullOrEmpty(valueLob))
            {
                return new TaskMultiInstanceXPathVO();
            }

            //// Search the proper rightentity to the simple xpath .
            Entities.Entity applicationEntity = CommonXPathUtil.GetApplicationContextEntity(businessEntity, persistenceManager);

            // Without a context entity the XPath has nothing to resolve against. The error names
            // the application reached through Workflow.WorkflowClass.Category.Application, and
            // null is returned instead of a VO.
            if (applicationEntity == null)
            {
                // Error the application Entity has not been defined.
                errorList.Add(
                    new Error(
                        string.Format(PrirenorObjectsErrorMessages.TaskMultiInstanceXPath_InvalidContextEntity,
                        businessEntity.Workflow.WorkflowClass.Category.Application.Name)));

                return null;
            }
            
            // Display XPath Info
            Information xpathInformation = new Information();
            // The name is built from the task id and the raw XPath text, and is handed to
            // whichever wrapper is created below.
            xpathInformation.Name = string.Format(PrirenorObjectsErrorMessages.TaskMultiInstanceXPathManager_XPathInformation, businessEntity.Id, valueLob);

            TaskMultiInstanceXPathVO taskMultiInstanceVO;
            // Each branch wraps the parsed XPath in its own item type, so the VO holds either kind
            // through ITaskMultiInstanceXPathItem.
            if (CommonXPathUtil.IsSimpleXpath(valueLob))
            {
                SimpleXpathWrapper simpleXpath = new SimpleXpathWrapper(valueLob, persistenceManager, xpathInformation, applicationEntity);
                taskMultiInstanceVO = new TaskMultiInstanceXPathVO(new TaskMultiInstanceSimpleXPathItem(simpleXpath));
            }
            else
            {
                // The application entity is passed for both entity arguments of the complex
                // wrapper.
                XPathComplexWrapper complexXpath = new XPathComplexWrapper(valueLob, persistenceManager, xpathInformation, applicationEntity, applicationEntity);
                taskMultiInstanceVO = new TaskMultiInstanceXPathVO(new TaskMultiInstanceComplexXPathItem(complexXpath));
            }

            return taskMultiInstanceVO;
        }

        /// <summary>
        /// Serializes the specified value object.
        /// </summary>
        /// <param name="valueObject">Task multi-instance XPath value object</param>
        /// <returns>The XPath</returns>
        public string Serialize(TaskMultiInstanceXPathVO valueObject)
        {
            if (valueObject == null)
            {
                return null;
            }

            // An empty VO, as built by the parameterless constructor, becomes string.Empty, so an
            // empty lob survives a round trip.
            if (valueObject.IsEmptyValue)
            {
                return string.Empty;
            }
            
            return valueObject.MultiInstanceXPath.Value;
        }

        #endregion
    }
}
