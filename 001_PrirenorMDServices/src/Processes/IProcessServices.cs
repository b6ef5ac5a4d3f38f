/*
 * Declares the process service contract on top of the inherited CRUD members. Processes are found
 * by workflow integer id or GUID, optionally with policies and vocabularies. Workflow classes,
 * categories and scope items are read through workflow, category and scope-definition GUIDs. A
 * workflow's at-risk time is read and written as an integer, and workflow properties and classes
 * can be updated.
 */
#region

using System;
using System.Collections.Generic;
using Prirenor.MD.BusinessEntities.Processes;

#endregion

namespace Prirenor.MD.Services.Processes
{
    public interface IProcessServices : ICrudServices<Process>
    {
        List<Process> GetByWorkflow(int idWorkflow);
        List<Process> GetByWorkflow(Guid guidWorkflow);
        List<Process> GetByWorkflow(int idWorkflow, bool loadPolicies, bool loadVocabularies);
        /// <summary>
        /// The workflow, category and workflow members below use the PrireNor.BusinessEntities
        /// namespace, not Prirenor.MD.
        /// </summary>
        PrireNor.BusinessEntities.Processes.WorkflowClass GetWorkflowClassByWorkFlow(Guid guidWorkFlow);
        PrireNor.BusinessEntities.Processes.Category GetCategoryByGuid(Guid guidCategory);
        List<PrireNor.BusinessEntities.Processes.Category> GetCategoriesByApplication(int idApplication);
        Guid GetWorkflowIdFromScopeDefinitionId(Guid idScopeDefinition);
        List<ScopeItemDefinition> GetScopeItems(Guid idScopeDefinition);
        /// <summary>
        /// Returns Guid?, so callers must handle a null result, whereas the workflow lookup above
        /// returns a plain Guid.
        /// </summary>
        Guid? GetProcessEntityIdFromScopeDefinitionId(Guid idScopeDefinition);
        List<Guid> GetAllProcessesGuidNotInCatalog();

        int GetRiskTimeWorkflow(Guid guidWorkflow);
        /// <summary>
        /// C# names are case-sensitive, so SaveRisKTimeWorkflow below is a separate method, not an
        /// overload: this one takes the workflow GUID and an integer, the other a whole workflow
        /// object.
        /// </summary>
        void SaveRiskTimeWorkflow(Guid guidWorkflow, int atRisckTime);
        void SaveRisKTimeWorkflow(PrireNor.BusinessEntities.Processes.Workflow workflow);
        Guid GetGuidWorkflowById(int idWorkFlow);
        
        void UpdateWorkflowProperties(PrireNor.BusinessEntities.Processes.Workflow workflow);
        void UpdateWorkflowClass(PrireNor.BusinessEntities.Processes.WorkflowClass workflowClass);
    }

    
}
