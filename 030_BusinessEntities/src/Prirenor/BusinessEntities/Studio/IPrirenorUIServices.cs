using System;
using PrireNor.BusinessEntities.Rules;

namespace PrireNor.BusinessEntities.Studio
{
    /// <summary>
    /// Interface for calling windows in the UI layer from the Studio.
    /// 
    /// For more information, see PrirenorUIServices class 
    /// </summary>
    public interface IPrirenorUIServices
    {
        /// <summary>
        /// Gets the xpath related entity.
        /// </summary>
        /// <param name="applicationName">Name of the application.</param>
        /// <param name="xPath">The x path.</param>
        /// <returns></returns>
        int GetXPathRelatedEntity(string applicationName, string xPath);

        /// <summary>
        /// Gets the day working hours.
        /// </summary>
        /// <returns></returns>
        int GetDayWorkingHours();

        /// <summary>
        /// Gets the day working minutes.
        /// </summary>
        /// <returns></returns>
        decimal GetDayWorkingMinutes();

        /// <summary>
        /// Selects the X path.
        /// </summary>
        /// <param name="applicationName">Name of the application.</param>
        /// <param name="xPath">The x path.</param>
        /// <param name="onlyFacts">if set to <c>true</c> [only facts].</param>
        /// <returns></returns>
        string SelectXPath(string applicationName, string xPath, bool onlyFacts);
         
        /// <summary>
        /// Propagates the related entity to application.
        /// </summary>
        /// <param name="applicationName">Name of the application.</param>
        /// <param name="relatedEntityId">The related entity id.</param>
        /// <param name="groupByAttribId">The group by attrib id.</param>
        void PropagateRelatedEntityToApplication(string applicationName, int relatedEntityId, int? groupByAttribId);

        /// <summary>
        /// Selected the ruleId by doing double click in the property grid of the windows 
        /// </summary>
        /// <returns>RuleId</returns>
        int SelectedRule(int workflowId, int exitRule);

        /// <summary>
        /// This function gets an x path attribute.
        /// </summary>
        /// <param name="applicationName">Name of the application.</param>
        /// <param name="xPath">The x path.</param>
        /// <returns>attributeId</returns>
        int GetXPathAttribute(string applicationName, string xPath);

        /// <summary>
        /// Create a new workflow process. The UI layer should known in which
        /// process definition the process is being edited to create the process
        /// in the same process definition; this is why the parameter processDefinitionId
        /// doesn't exist in this function.
        /// </summary>
        /// <param name="categoryId">Category id for the process</param>
        /// <param name="workflowDisplayName">Display name of the workflow</param>
        /// <param name="accessType">Types of workflow access, ie (Process, Module, OnlySubProcess)</param>
        /// <returns>Id of the new process created</returns>
        int CreateWorkflow(int categoryId, string workflowDisplayName, string accessType);

        /// <summary>
        /// Create a new workflow process. The UI layer should known in which
        /// process definition the process is being edited to create the process
        /// in the same process definition; this is why the parameter processDefinitionId
        /// doesn't exist in this function.
        /// </summary>
        /// <param name="categoryId">Category id for the process</param>
        /// <param name="workflowName">Workflowname for process</param>
        /// <param name="workflowDisplayName">Display name of the workflow</param>
        /// <param name="accessType">Types of workflow access, ie (Process, Module, OnlySubProcess)</param>
        /// <returns>Id of the new process created</returns>
        int CreateWorkflow(int categoryId, string workflowName, string workflowDisplayName, string accessType);
        
        /// <summary>
        /// Propagates the related entity to SubProcess entity.
        /// </summary>
        /// <param name="subProcessEntityId">The sub process entity id.</param>
        /// <param name="collectionEntityId">The related entity id.</param>
        /// <returns></returns>
        int? PropagateRelatedEntityToSubProcessEntity(int subProcessEntityId, int collectionEntityId);

        /// <summary>
        /// Propagates the related entity to SubProcess entity.
        /// </summary>
        /// <param name="subProcessEntityId">The sub process entity id.</param>
        /// <param name="collectionEntityId">The related entity id.</param>
        /// <returns></returns>
        int? PropagateCollectionToSubProcessEntity(int subProcessEntityId, int collectionEntityId);

        /// <summary>
        /// Opens a process by its id (guid)
        /// </summary>
        /// <param name="processGuid"></param>
        void OpenProcess(Guid processGuid);

        /// <summary>
        /// Open dialog SaveAs in order to allow user to save model file as PrireNor 160x format.
        /// Returns the name of saved file in order to save it as Model type in prirenor modeler.
        /// </summary>
        /// <param name="sourcePath">Source file path (*.bpd) to be converted</param>
        /// <returns>Path of new file created in temp folder and named with processGuid</returns>
        string SaveModelAs160xInTempFolder(string sourcePath);
    }
}
