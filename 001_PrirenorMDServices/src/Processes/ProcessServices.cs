/*
 * Builds Process entities, one per active revision of a workflow class, and exposes lookups and
 * updates on legacy workflow, category and scope records. Each revision summary becomes a Process
 * with its Guid and version, then may be enriched with policies and vocabularies from the injected
 * services, first listed by the revision Guid and, where reloaded, fetched again one by one by id.
 * Risk-time reads and writes go through a CustomDataContext built from the injected configuration,
 * while the other queries use the static DataContext. Scope methods first turn a scope definition
 * Guid into its integer id through Util helpers.
 */
using System;
using System.Collections.Generic;
using Prirenor.MD.BusinessEntities.Processes;
using PrireNor.BusinessEntities.Processes;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Catalog;
using Prirenor.MD.Services.Policies;
using PrireNor.DataServices;
using Vision.DA;
using Vision.Defs;
using PrireNor.BusinessEntities.Entities;
using Util = Prirenor.MD.Services.Util;
using Category = PrireNor.BusinessEntities.Processes.Category;
using Entity = Prirenor.BusinessEntities.Entities.Entity;
using WorkflowSummary = Prirenor.BusinessEntities.Processes.WorkflowSummary;

namespace Prirenor.MD.Services.Processes
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class ProcessServices : ServiceBase<Process>, IProcessServices
    {
        /// <summary>
        /// Value default to day risk time
        /// </summary>
        private const Int32 VALUE_DAY = -1;

        /// <summary>
        /// Built from the injected configuration; used only by the risk-time methods and their
        /// GetWorkFlow lookup.
        /// </summary>
        PrireNor.DataServices.CustomDataContext _customDataContext;
        IPolicyServices _policyServices;
        IVocabularyServices _vocabularyServices;
        
        #region Constructors

        public ProcessServices(ICatalogServices catalogServices, IPolicyServices policyServices, IVocabularyServices vocabularyServices, CConfiguration cConfiguration)
            : base(catalogServices)
        {
            _policyServices = policyServices;
            _vocabularyServices = vocabularyServices;
            _customDataContext = new PrireNor.DataServices.CustomDataContext(cConfiguration);
        }

        #endregion Constructors
        
        /// <summary>
        /// Gets the by workflow.
        /// </summary>
        /// <param name="idWorkflow">The id workflow.</param>
        /// <returns>
        /// List of process
        /// </returns>
        /// <exception cref="System.ArgumentException">idWorkflow</exception>
        public List<Process> GetByWorkflow(int idWorkflow)
        {
            if (idWorkflow <= 0)
            {
                throw new ArgumentException("idWorkflow");
            }

            // Only the active revision summaries of the workflow class are fetched; each one
            // becomes one Process.
            var oldRevisions = DataContext.Processes.GetWorkflowSummariesActivesByWorkflowClass(idWorkflow);
            var response = new List<Process>();
            Process process;
            foreach (var oldRevision in oldRevisions)
            {
                process = GetProcess(oldRevision);
                // Policies are listed by the revision Guid, then each entry is replaced in place
                // by the result of GetById, so the list keeps its order but holds fully loaded
                // policies.
                process.Policies.AddRange(_policyServices.GetByParentId(oldRevision.Guid));
                
                for (int i = 0; i < process.Policies.Count; i++)
                    process.Policies[i] = _policyServices.GetById(process.Policies[i].Id);

                // Vocabularies are added as GetByParentId returns them, without the per-item
                // GetById reload done for policies here and for vocabularies in the flag-driven
                // overload.
                process.Vocabularies.AddRange(_vocabularyServices.GetByParentId(oldRevision.Guid));
                
                response.Add(process);
            }
            return response;
        }

        /// <summary>
        /// Gets the by workflow.
        /// </summary>
        /// <param name="idWorkflow">The id workflow.</param>
        /// <returns>
        /// List of process
        /// </returns>
        /// <exception cref="System.ArgumentException">idWorkflow</exception>
        public List<Process> GetByWorkflow(int idWorkflow, bool loadPolicies, bool loadVocabularies)
        {
            if (idWorkflow <= 0)
            {
                throw new ArgumentException("idWorkflow");
            }

            var oldRevisions = DataContext.Processes.GetWorkflowSummariesActivesByWorkflowClass(idWorkflow);
            var response = new List<Process>();
            Process process;
            foreach (var oldRevision in oldRevisions)
            {
                process = GetProcess(oldRevision);
                // With both flags false, each Process carries only its Guid and version.
                if (loadPolicies)
                {
                    process.Policies.AddRange(_policyServices.GetByParentId(oldRevision.Guid));

                    for (int i = 0; i < process.Policies.Count; i++)
                        process.Policies[i] = _policyServices.GetById(process.Policies[i].Id);
                }

                if (loadVocabularies)
                {
                    process.Vocabularies.AddRange(_vocabularyServices.GetByParentId(oldRevision.Guid));
                    // Each vocabulary is reloaded by id in place, in the same way as the policies
                    // above.
                    for (int i = 0; i < process.Vocabularies.Count; i++)
                        process.Vocabularies[i] = _vocabularyServices.GetById(process.Vocabularies[i].Id);
                }

                response.Add(process);
            }
            return response;
        }

        /// <summary>
        /// Returns the workflow's class with Workflows replaced by a one-element list holding just
        /// this workflow and with Category loaded by its id.
        /// </summary>
        public WorkflowClass GetWorkflowClassByWorkFlow(Guid guidWorkFlow)
        {
            if (guidWorkFlow == Guid.Empty)
            {
                throw new ArgumentException("guidWorkflow");
            }
            var workFlow = DataContext.Processes.GetObjectByGuid<Workflow>(guidWorkFlow);
            var workFlowClass = DataContext.Processes.GetObjectById<WorkflowClass>(workFlow.IdWorkflowClass);
            workFlowClass.Workflows = new List<Workflow>() { workFlow };
            workFlowClass.Category = DataContext.Processes.GetObjectById<Category>(workFlowClass.IdCategory);
            return workFlowClass;
        }

        public Category GetCategoryByGuid(Guid guidCategory)
        {
            return DataContext.Processes.GetObjectByGuid<Category>(guidCategory);
        }

        public List<Category> GetCategoriesByApplication(int idApplication)
        {
            return DataContext.Processes.GetCategoriesByApplication(idApplication);
        }

        /// <summary>
        /// Gets the by workflow.
        /// </summary>
        /// <param name="guidWorkflow">The guid workflow.</param>
        /// <returns>
        /// List of process
        /// </returns>
        /// <exception cref="System.ArgumentException">guidWorkflow</exception>
        public List<Process> GetByWorkflow(Guid guidWorkflow)
        {
            if (guidWorkflow == Guid.Empty)
            {
                throw new ArgumentException("guidWorkflow");
            }
            // The Guid is looked up as a WorkflowClass and its integer id is passed to the
            // single-argument overload, which always loads policies and vocabularies.
            var workflow = DataContext.Processes.GetObjectByGuid<WorkflowClass>(guidWorkflow);
            return GetByWorkflow(workflow.Id);
        }

        /// <summary>
        /// Goes from scope definition to workflow Guid to workflow class id to the class's entity
        /// link; returns null when the class has no linked entity, otherwise converts the entity's
        /// integer id back to a Guid.
        /// </summary>
        public Guid? GetProcessEntityIdFromScopeDefinitionId(Guid idScopeDefinition)
        {
            var workflowId = GetWorkflowIdFromScopeDefinitionId(idScopeDefinition);
            var workflowClassId = DataContext.Processes.GetObjectByGuid<Workflow>(workflowId).IdWorkflowClass;
            var workflowClassEntity = DataContext.Processes.GetWorkflowClassEntity(workflowClassId);
            
            if(workflowClassEntity == null)
                return null;

            var idEntity = workflowClassEntity.IdEnt;
            var entityId = Util.GetObjectID(new CConfiguration(), "ENTITY", "idEnt", "guidEnt", idEntity);
            return entityId;
        }

        /// <summary>
        /// Converts the scope definition Guid to its integer id, asks the scopes context for the
        /// workflow's integer id, then loads that workflow to return its Guid.
        /// </summary>
        public Guid GetWorkflowIdFromScopeDefinitionId(Guid idScopeDefinition)
        {
            var scopeDefId = Util.GetObjectCompatibilityID(new CConfiguration(), "BASCOPEDEF", "idScopeDef", "guidScopeDef", idScopeDefinition);
            var workflowId = DataContext.Scopes.GetWorkflowFromScopeDefinition(scopeDefId);
            return DataContext.Processes.GetObjectById<Workflow>(workflowId).Guid;
        }


        /// <summary>
        /// Maps each item definition of the scope definition to a ScopeItemDefinition, casting the
        /// stored data type to EDataType and swapping the integer entity id for the entity's Guid.
        /// </summary>
        public List<ScopeItemDefinition> GetScopeItems(Guid idScopeDefinition)
        {
            var result = new List<ScopeItemDefinition>();
            var scopeDefId = Util.GetObjectCompatibilityID(new CConfiguration(), "BASCOPEDEF", "idScopeDef", "guidScopeDef", idScopeDefinition);
            var itemDefs = DataContext.Scopes.GetScopeItemDefinitionByIdDefinition(scopeDefId);
            foreach (var itemDef in itemDefs)
            {
                var newItemDef = new ScopeItemDefinition(itemDef.Guid, itemDef.Name);
                newItemDef.DataType = (EDataType?)itemDef.DataType;
                newItemDef.DisplayName = itemDef.DisplayName;
                // Items without an entity keep IdEntity unset and cost no entity lookup.
                if (itemDef.IdEntity != null)
                {
                    var entity = DataContext.Entities.GetObjectById<Entity>(itemDef.IdEntity.Value);
                    newItemDef.IdEntity = entity.Guid;
                }
                result.Add(newItemDef);
            }
            return result;
        }

        public List<Guid> GetAllProcessesGuidNotInCatalog()
        {
            return DataContext.Processes.GetAllWorkflowsGuidNotInCatalog();
        }

        /// <summary>
        /// Returns the stored risk time, or VALUE_DAY (-1) when the workflow is not found or has no
        /// risk time. Example: RiskTime null gives -1, RiskTime 3 gives 3.
        /// </summary>
        public int GetRiskTimeWorkflow(Guid guidWorkflow)
        {
            var workFlow = GetWorkFlow(guidWorkflow: guidWorkflow);

            if (workFlow != null && workFlow.RiskTime != null)
                return workFlow.RiskTime.Value;
            else
                return VALUE_DAY;
        }

        /// <summary>
        /// Sets RiskTime and persists it through the custom data context; an unknown Guid is
        /// ignored silently, while Guid.Empty throws from GetWorkFlow.
        /// </summary>
        public void SaveRiskTimeWorkflow(Guid guidWorkflow, Int32 atRiskTime)
        {
            var workFlow = GetWorkFlow(guidWorkflow: guidWorkflow);

            if (workFlow != null)
            {
                workFlow.RiskTime = atRiskTime;
                _customDataContext.Processes.UpdateWorkflowProperties(workFlow);
            }
        }

        /// <summary>
        /// Saving atRiskTime in the database Workflow
        /// </summary>
        /// <param name="workflow"></param>
        public void SaveRisKTimeWorkflow(Workflow workflow)
        {
            // Null is ignored; otherwise the workflow is saved with whatever RiskTime it already
            // carries.
            if (workflow != null)
            {
                _customDataContext.Processes.UpdateWorkflowProperties(workflow);
            }
        }

        /// <summary>
        /// Reads through the static DataContext, not the custom one used by the risk-time methods.
        /// </summary>
        public Guid GetGuidWorkflowById(int idWorkFlow)
        {
            Workflow workFlow = DataContext.Processes.GetWorkflow(idWorkFlow);
            return workFlow.Guid;
        }

        /// <summary>
        /// Writes with the static DataContext's UpdateWorkFlow, whereas the risk-time saves call
        /// UpdateWorkflowProperties on the custom data context.
        /// </summary>
        public void UpdateWorkflowProperties(Workflow workflow)
        {
            DataContext.Processes.UpdateWorkFlow(workflow);
        }

        public void UpdateWorkflowClass(WorkflowClass workflowClass)
        {
            DataContext.Processes.UpdateWorkFlowClass(workflowClass);
        }

        /// <summary>
        /// Get Workflow
        /// </summary>
        /// <param name="guidWorkflow"></param>
        /// <returns></returns>
        private Workflow GetWorkFlow(Guid guidWorkflow)
        {
            // Shared guard for the risk-time methods: Guid.Empty throws, while an unknown Guid
            // yields null.
            if (guidWorkflow == Guid.Empty)
            {
                throw new ArgumentException("guidWorkflow");
            }

            var workFlow = _customDataContext.Processes.GetObjectByGuid<Workflow>(guidWorkflow);
            return workFlow;
        }

        /// <summary>
        /// Builds a Process from a revision summary, passing Version as the constructor's second
        /// argument and also assigning it to the Version property.
        /// </summary>
        private Process GetProcess(WorkflowSummary workflow)
        {
            return new Process(workflow.Guid, workflow.Version)
                       {
                           Version = workflow.Version,
                       };
        }
    }
}
