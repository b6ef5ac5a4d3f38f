/*
 * Builds ProcessClass entities for an application by walking the legacy data context. It fetches
 * the application's categories, collects the workflow classes displayed in them, and maps each
 * class to a ProcessClass with its Guid, name, display name and integer id. Some overloads also
 * attach process versions from the injected IProcessServices, optionally with policies and
 * vocabularies. Recursion into child categories is done by private helpers that append into one
 * list passed down the calls. Applications are addressed either by a positive integer id or by a
 * non-empty Guid, and a Guid is resolved to the application's integer id before categories are
 * read.
 */
using System;
using System.Collections.Generic;
using PrireNor.BusinessEntities.Processes;
using PrireNor.DataServices;
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Policies;
using Prirenor.MD.BusinessEntities.Processes;
using Prirenor.MD.Catalog;
using Vision.DA;
using Category = PrireNor.BusinessEntities.Processes.Category;

namespace Prirenor.MD.Services.Processes
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class ProcessClassServices : ServiceBase<ProcessClass>, IProcessClassServices
    {
        /// <summary>
        /// Source of the versions attached to each ProcessClass; only the integer-id
        /// GetByApplication overloads call it.
        /// </summary>
        IProcessServices _processServices;

        #region Constructors

        public ProcessClassServices(ICatalogServices catalogServices, IProcessServices processServices)
            : base(catalogServices)
        {
            _processServices = processServices;
        }

        #endregion Constructors

        /// <summary>
        /// Returns one ProcessClass per workflow class displayed without sub-process in the
        /// application's categories, each with versions from IProcessServices.GetByWorkflow
        /// attached.
        /// </summary>
        public List<ProcessClass> GetByApplication(int idApplication)
        {
            if (idApplication <= 0)
            {
                throw new ArgumentException("idApplication");
            }

            
            var oldCategories = PrireNor.DataServices.DataContext.Processes.GetCategoriesByApplication(idApplication);
            var oldWorkflows = new List<WorkflowClass>();
            
            // Only the categories returned directly are queried here; child categories are not
            // walked, unlike the overloads that use the recursive helpers.
            foreach (var category in oldCategories)
            {
                oldWorkflows.AddRange(PrireNor.DataServices.DataContext.Processes.GetWorkflowClassesDisplayedWithoutSubProcessByCategory(category.Id));
            }
            
            var response = new List<ProcessClass>();
            ProcessClass processClass;
            foreach (var oldWorkflow in oldWorkflows)
            {
                processClass = GetProcess(oldWorkflow);
                // Versions are fetched by the workflow class's integer id, the same value the
                // mapper stores in IdProcess.
                processClass.Versions.AddRange(_processServices.GetByWorkflow(oldWorkflow.Id));
                response.Add(processClass);
            }

            return response;
        }

        /// <summary>
        /// Collects workflow classes from the application's categories and all their descendants
        /// and maps them without loading any versions.
        /// </summary>
        public List<ProcessClass> GetByApplicationWithSubProcess(Guid applicationGuid)
        {
            if (applicationGuid == Guid.Empty)
            {
                throw new ArgumentException("applicationGuid");
            }
            
            var application = DataContext.Processes.GetObjectByGuid<Prirenor.BusinessEntities.Processes.Application>(applicationGuid);
            var oldCategories = PrireNor.DataServices.DataContext.Processes.GetCategoriesByApplication(application.Id);
            var oldWorkflows = new List<WorkflowClass>();
            // The helper appends into the list it receives and returns that same list, so the
            // assignment keeps the same instance.
            oldWorkflows = GetWorflowsByCategoryWithSubProcess(oldCategories, oldWorkflows);    
            
            var response = new List<ProcessClass>();
            foreach (var oldWorkflow in oldWorkflows)
            {
                response.Add(GetProcess(oldWorkflow));
            }

            return response;
        }

        /// <summary>
        /// Pass-through to the data context; no filtering or mapping is applied to the returned
        /// Guids.
        /// </summary>
        public List<Guid> GetAllWorkflowClassesGuidNotInCatalog()
        {
            return DataContext.Processes.GetAllWorkflowClassesGuidNotInCatalog();
        }


        /// <summary>
        /// Walks child categories recursively and attaches versions only when loadProcessVersions
        /// is true; loadPolicies and loadVocabularies are only forwarded to the process service, so
        /// they have no effect when versions are skipped.
        /// </summary>
        public List<ProcessClass> GetByApplication(int idApplication, bool loadProcessVersions, bool loadPolicies, bool loadVocabularies)
        {
            if (idApplication <= 0)
            {
                throw new ArgumentException("idApplication");
            }

            var oldCategories = PrireNor.DataServices.DataContext.Processes.GetCategoriesByApplication(idApplication);
            var oldWorkflows = new List<WorkflowClass>();
            oldWorkflows = GetWorflowsByCategory(oldCategories, oldWorkflows);

            var response = new List<ProcessClass>();
            ProcessClass processClass;
            foreach (var oldWorkflow in oldWorkflows)
            {
                processClass = GetProcess(oldWorkflow);
                if (loadProcessVersions)
                {
                    processClass.Versions.AddRange(_processServices.GetByWorkflow(oldWorkflow.Id, loadPolicies, loadVocabularies));
                }
                response.Add(processClass);
            }

            return response;
        }

        /// <summary>
        /// Same set of workflow classes as the flag-driven integer overload, but the application is
        /// resolved from its Guid and no versions are attached.
        /// </summary>
        public List<ProcessClass> GetByApplication(Guid applicationGuid)
        {
            List<WorkflowClass> oldWorkflows = GetOldWorkflowClassesByApplication(applicationGuid);

            var response = new List<ProcessClass>();
            foreach (var oldWorkflow in oldWorkflows)
            {
                response.Add(GetProcess(oldWorkflow));
            }

            return response;
        }

        /// <summary>
        /// Returns the legacy WorkflowClass records themselves, unmapped, from the application's
        /// categories and all their descendants.
        /// </summary>
        public List<WorkflowClass> GetOldWorkflowClassesByApplication(Guid guidApplication)
        {
            if (guidApplication == Guid.Empty)
            {
                throw new ArgumentException("guidApplication");
            }

            var application =
                DataContext.Processes.GetObjectByGuid<Prirenor.BusinessEntities.Processes.Application>(
                    guidApplication);
            var oldCategories =
                PrireNor.DataServices.DataContext.Processes.GetCategoriesByApplication(application.Id);
            var oldWorkflows = new List<WorkflowClass>();
            oldWorkflows = GetWorflowsByCategory(oldCategories, oldWorkflows);
            return oldWorkflows;
        }

        /// <summary>
        /// Depth-first walk: for each category it appends the workflow classes displayed with
        /// sub-process, then recurses into its children with the same list, so a parent's classes
        /// come before its children's. Example: categories A (children A1, A2) and B produce the
        /// order A, A1, A2, B.
        /// </summary>
        private List<WorkflowClass> GetWorflowsByCategory(List<Category> oldCategories, List<WorkflowClass> oldWorkflows)
        {
            for (int i = 0; i < oldCategories.Count; i++)
            {
                oldWorkflows.AddRange(
                    PrireNor.DataServices.DataContext.Processes.GetWorkflowClassesDisplayedWithSubProcessByCategory(
                        oldCategories[i].Id));

                // ChildCategories must be a non-null list; an empty one ends the recursion for
                // that branch.
                if (oldCategories[i].ChildCategories.Count > 0)
                {
                    GetWorflowsByCategory(oldCategories[i].ChildCategories, oldWorkflows);
                }
            }

            return oldWorkflows;
        }

        /// <summary>
        /// Looks up a workflow by integer id and returns a ProcessClass with only its Guid and an
        /// empty name; DisplayName and IdProcess stay unset.
        /// </summary>
        public ProcessClass GetProcess(int idProcess)
        {
            var wf = PrireNor.DataServices.DataContext.Processes.GetWorkflow(idProcess);
            var response = new ProcessClass(wf.Guid, string.Empty);
            return response;
        }
        
        /// <summary>
        /// Queries the same with-sub-process method as GetWorflowsByCategory at the top level and
        /// delegates children to it, so both helpers return the same list for the same categories.
        /// </summary>
        private List<WorkflowClass> GetWorflowsByCategoryWithSubProcess(List<Category> oldCategories, List<WorkflowClass> oldWorkflows)
        {
            for (int i = 0; i < oldCategories.Count; i++)
            {                
                oldWorkflows.AddRange(PrireNor.DataServices.DataContext.Processes.GetWorkflowClassesDisplayedWithSubProcessByCategory
                    (oldCategories[i].Id));

                if (oldCategories[i].ChildCategories.Count > 0)
                {
                    GetWorflowsByCategory(oldCategories[i].ChildCategories, oldWorkflows);
                }
            }
            return oldWorkflows;
        }
        
        /// <summary>
        /// Maps a legacy workflow class; IdProcess holds its integer id, which is the key
        /// GetByApplication passes to the process service.
        /// </summary>
        private ProcessClass GetProcess(WorkflowClass workflowClass)
        {
            return new ProcessClass(workflowClass.Guid, workflowClass.Name)
                {
                    DisplayName = workflowClass.DisplayName,
                    IdProcess = workflowClass.Id
                };
        }
    }
}
