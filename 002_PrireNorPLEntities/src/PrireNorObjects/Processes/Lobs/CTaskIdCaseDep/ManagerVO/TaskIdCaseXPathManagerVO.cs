/*
 * Converts a task's id-case xpath between its stored string form and a TaskIdCaseXPathVO.
 * Deserialize rejects expressions containing '['. It then looks up the application context entity
 * by the name reached through the task's workflow, and parses the string with a SimpleXpathWrapper
 * rooted at that entity. When a step fails, an error is added to the given AdviseDictionary and
 * null is returned. Serialize passes the inner SimpleXpathVO to SimpleXpathManagerVO to turn it
 * back into text.
 */
using System;
using System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CTaskIdCaseDep.VOs;
using PrireNor.PL.Entities.Commons.XPaths.XPathSimple.ManagerVOs;
using PrireNor.PL.Entities.Commons.XPaths.XPathSimple.VOs;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CTaskIdCaseDep.ManagerVO
{
    public class TaskIdCaseXPathManagerVO : IValueObjectManager<Task, TaskIdCaseXPathVO, string>
    {
        public TaskIdCaseXPathVO Deserialize(Task businessEntity, string valueLob, IPersistenceManager persistenceManager, AdviseDictionary errorList)
        {
            // Check none value
            if(valueLob == null)
                return null;

            // Only '[' is checked here. Any expression containing it is reported as invalid and
            // never parsed.
            if(valueLob.Contains("["))
            {
                errorList.Add(new Error(PrirenorObjectsErrorMessages.TaskIdCaseXPath_InvalidXpath));
                return null;
            }

            // Retrieving Application entity
            string applicationContext = businessEntity.Workflow.WorkflowClass.Category.Application.Name;
            // Uses the same quote doubling and entName filter as
            // CommonXPathUtil.GetApplicationContextEntity, but done inline. A missing entity is
            // reported with the application name in the message.
            string escapedContext = applicationContext == null ? null : applicationContext.Replace("'", "''");
            List<Entity> entities = persistenceManager.Query<Entity>(string.Format("entName = '{0}'", escapedContext));
           
           if(entities.Count == 0)
           {
               errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.TaskIdCaseXPath_InvalidContextEntity, applicationContext)));
               return null;
           }

            // Create informational error
            var information = new Information();
            // The Information message carries the task id and the raw expression, and it is handed
            // to the wrapper that parses the text.
            information.Name = string.Format(PrirenorObjectsErrorMessages.TaskIdCaseXPathManager_XPathInformation, businessEntity.Id, valueLob);

            // Getting xpath value object
            var simpleWrapper = new SimpleXpathWrapper(valueLob, persistenceManager, information, entities[0]);

            // Only the parsed value object is kept. The wrapper and its Information are dropped
            // after this point.
            var taskIdCaseXPathVO = new TaskIdCaseXPathVO(simpleWrapper.ValueObject);

            return taskIdCaseXPathVO;
        }

        public string Serialize(TaskIdCaseXPathVO valueObject)
        {
            var xpathManagerVO = new SimpleXpathManagerVO();
            string resultValue = xpathManagerVO.ToString(valueObject.IdCaseXPath);
            return resultValue;
        }
    }
}
