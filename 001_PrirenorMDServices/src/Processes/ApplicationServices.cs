/*
 * Builds application views from the process data context in two shapes. One is service-layer
 * Application objects, optionally filled with process classes, policies and vocabularies. The
 * other is lightweight RelationalObject trees of application, process, version and task nodes. The
 * list loaders start from GetAllApplications, convert each data-context record, then ask the
 * injected process class, policy and vocabulary services for children. ApplicationSource loads one
 * or all applications with their processes and policies. Process classes are fetched by the
 * data-context integer id, while policies and vocabularies are fetched by the service-layer Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Catalog;
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Processes;
using Prirenor.MD.Catalog;
using Prirenor.MD.Services.Metadata;
using Prirenor.MD.Services.Persistence.Relational;
using Prirenor.MD.Services.Policies;
using Prirenor.MD.Persistence;
using Task = PrireNor.BusinessEntities.Processes.Task;
using TaskType = PrireNor.BusinessEntities.Processes.TaskType;

namespace Prirenor.MD.Services.Processes
{
    /// <summary>
    /// This class is an Application business layer, it manipulates operations made over Application
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class ApplicationServices : ServiceBase<Application>, IApplicationServices
    {
        /// <summary>
        /// These are the child loaders: process classes per application, and policies and
        /// vocabularies whose parent is the application.
        /// </summary>
        private readonly IProcessClassServices _processClassServices;
        private readonly IPolicyServices _policyServices;
        private readonly IVocabularyServices _vocabularyServices;

        public ApplicationServices(ICatalogServices catalogServices,
            IProcessClassServices processClassServices, IPolicyServices policyServices, IVocabularyServices vocabularyServices) : base(catalogServices)
        {
            _processClassServices = processClassServices;
            _policyServices = policyServices;
            _vocabularyServices = vocabularyServices;
        }

        public Application GetApplicationByEntity(Guid entityGuid)
        {
            var application = LoadApplicationByEntity(entityGuid);
            return application;
        }

        public Prirenor.BusinessEntities.Processes.Application GetApplicationByWorkflow(Guid workflowGuid)
        {
            // Goes straight to the data context and returns its application record, not the
            // service-layer Application that LoadApplicationByWorkflow builds.
            return PrireNor.DataServices.DataContext.Processes.GetApplicationByWorkflow(workflowGuid);
        }

        /// <summary>
        /// The two overloads pass either the data-context integer id or the application Guid
        /// straight through to the process class service.
        /// </summary>
        public List<ProcessClass> GetApplicationProcessClasses(int idApplication)
        {
            var processClasses = _processClassServices.GetByApplication(idApplication);
            return processClasses;
        }

        public List<ProcessClass> GetApplicationProcessClasses(Guid applicationGuid)
        {
            var processClasses = _processClassServices.GetByApplication(applicationGuid);
            return processClasses;
        }

        public int GetProcessClassIdFromGuid(Guid guid)
        {
            // Resolves the integer id the data context uses from a Guid; a Guid with no matching
            // WorkflowClass throws rather than returning a sentinel.
            var processClass = PrireNor.DataServices.DataContext.Processes.GetObjectByGuid<PrireNor.BusinessEntities.Processes.WorkflowClass>(guid);
            if (processClass == null)
            {
                throw new Exception("Process class with guid: [" + guid + "] not found");
            }
            return processClass.Id;
        }

        public int GetProcessIdFromGuid(Guid guid)
        {
            // Does the same lookup for a Workflow. LoadProcessTasks uses this to turn each version
            // node's Id into the integer id that GetTasksByWorkflow expects, so an unknown version
            // Guid stops the whole listing with this exception.
            var workflow = PrireNor.DataServices.DataContext.Processes.GetObjectByGuid<PrireNor.BusinessEntities.Processes.Workflow>(guid);
            if (workflow == null)
            {
                throw new Exception("Process with guid: [" + guid + "] not found");
            }
            return workflow.Id;
        }

        /// <summary>
        /// This returns bare application nodes with no process nodes. LoadApplicationsWithProcess
        /// and LoadApplicationsWithProcessesAndTasks pass (true, false) and (true, true) to get
        /// deeper trees.
        /// </summary>
        public List<RelationalObject> LoadApplications()
        {
            var applications = LoadApplicationsLogic(false, false);
            return applications;
        }

        public List<RelationalObject> LoadApplicationsWithProcessesAndTasks()
        {
            var applications = LoadApplicationsLogic(true, true);
            return applications;
        }

        public List<Application> LoadApplications(bool loadProcesses, bool loadProcessVersions, bool loadPolicies, bool loadVocabularies)
        {
            // Each flag adds one kind of child; with all four false, the result matches
            // LoadApplicationsWithoutChildrens.
            var applications = PrireNor.DataServices.DataContext.Processes.GetAllApplications();
            var myApplications = new List<Application>();
            Application mtApplication;
            foreach (var app in applications)
            {
                mtApplication = GetApplication(app);
                if (loadVocabularies)
                {
                    mtApplication.Vocabularies = _vocabularyServices.GetByParentId(mtApplication.Id);
                    // GetByParentId returns the vocabularies under the application. Each entry is
                    // then replaced in place by a GetById load of the same id, so the list keeps
                    // its order and length.
                    for (var count = 0; count < mtApplication.Vocabularies.Count; count++)
                    {
                        mtApplication.Vocabularies[count] = _vocabularyServices.GetById(mtApplication.Vocabularies[count].Id);
                    }
                }
                if (loadProcesses)
                {
                    // Uses the data-context integer id, and forwards the version, policy and
                    // vocabulary flags so the process classes are filled to the same depth.
                    mtApplication.Processes = _processClassServices.GetByApplication(app.Id, loadProcessVersions, loadPolicies, loadVocabularies);
                }
                if (loadPolicies)
                {
                    // Policies follow the same list-then-reload-by-index pattern as vocabularies,
                    // keyed by the service-layer Id.
                    mtApplication.Policies = _policyServices.GetByParentId(mtApplication.Id);
                    for (var count = 0; count < mtApplication.Policies.Count; count++)
                    {
                        mtApplication.Policies[count] = _policyServices.GetById(mtApplication.Policies[count].Id);
                    }
                }
                myApplications.Add(mtApplication);
            }
            return myApplications;
        }

        public List<Application> LoadApplicationsWithoutChildrens()
        {
            var applications = PrireNor.DataServices.DataContext.Processes.GetAllApplications();
            var myApplications = new List<Application>();

            Application mtApplication;
            foreach (var app in applications)
            {
                mtApplication = GetApplication(app);
                myApplications.Add(mtApplication);
            }
            return myApplications;
        }

        public List<Application> LoadApplicationsWithProcesses()
        {
            // Applications come back without children, so every one gets a process list here
            // before the filter below runs.
            var applications = LoadApplicationsWithoutChildrens();

            foreach (var application in applications)
            {
                // Load processes
                application.Processes = _processClassServices.GetByApplication(application.Id);
            }

            // Drops applications whose process list is empty; for example, three applications
            // where one has no process classes come back as two.
            applications.RemoveAll((p) => p.Processes.Count == 0);
            return applications;
        }

        public List<RelationalObject> LoadApplicationsWithProcess()
        {
            var applications = LoadApplicationsLogic(true, false);
            return applications;
        }

        public Application LoadApplicationByWorkflow(Guid guidWorkflow)
        {
            // Uses two lookups: the workflow Guid gives the workflow record, and its integer id
            // gives the application. Only Guid, Name and DisplayName are copied, so the result
            // carries no processes, policies or vocabularies.
            var workflow = PrireNor.DataServices.DataContext.Processes.GetObjectByGuid<PrireNor.BusinessEntities.Processes.Workflow>(guidWorkflow);

            var oldApplication = PrireNor.DataServices.DataContext.Processes.GetApplicationByWorkflow(workflow.Id);

            var application = new Application(oldApplication.Guid, oldApplication.Name, oldApplication.DisplayName);
            return application;
        }

        public Application LoadApplicationByEntity(Guid guidEntity)
        {
            var entity = PrireNor.DataServices.DataContext.Entities.GetObjectByGuid<Prirenor.BusinessEntities.Entities.Entity>(guidEntity);

            // Only master entities resolve to an application; any other entity type returns null
            // instead of an Application.
            if (entity.Type != (int)Prirenor.MD.BusinessEntities.Entities.EntityType.Master)
                return null;

            var oldApplication = PrireNor.DataServices.DataContext.Entities.GetApplicationByEntity(entity.Id);

            var application = new Application(oldApplication.Guid, oldApplication.Name, oldApplication.DisplayName);
            return application;
        }
        
        /// <summary>
        /// Loads applications with processes and with processes who have subprocess (non leaf nodes).
        /// </summary>
        /// <returns>application with processes with subprocess, Applications without subprocess will be removed</returns>
        public List<Application> LoadApplicationsWithProcessesAndSubProcesses()
        {
            var applications = LoadApplicationsWithoutChildrens();

            foreach (var application in applications)
            {
                application.Processes = _processClassServices.GetByApplicationWithSubProcess(application.Id);
            }

            applications.RemoveAll((p) => p.Processes.Count == 0); //Remove unused applications
            return applications;
        }

        /// <summary>
        /// This is the shared conversion for the list loaders. It copies only Guid, Name and
        /// DisplayName, so each caller attaches children itself.
        /// </summary>
        private Application GetApplication(Prirenor.BusinessEntities.Processes.Application oldApplication)
        {
            var application = new Application(oldApplication.Guid, oldApplication.Name, oldApplication.DisplayName);
            return application;
        }

        private RelationalObject GetProcessBasicObject(ProcessClass processClass, bool loadVersions)
        {
            // Children holds one version node per entry in processClass.Versions when loadVersions
            // is true, and is null otherwise. LoadApplicationsLogic sets loadVersions from
            // loadTasks, so LoadProcessTasks only walks processes whose Children were filled.
            var oProcess = new RelationalObject
            {
                Id = processClass.Id,
                DisplayName = processClass.DisplayName,
                Type = Objects.Process,
                IdObject = processClass.IdProcess,
                Children = loadVersions ? processClass.Versions.Select(GetProcessVersionBasicObject).ToList() : null
            };
            return oProcess;
        }

        private RelationalObject GetProcessVersionBasicObject(Process process)
        {
            // Version nodes carry the process Id and its Name, not a display name. No IdObject is
            // set, so LoadProcessTasks re-resolves the integer workflow id from this Id.
            var oProcess = new RelationalObject
            {
                Id = process.Id,
                DisplayName = process.Name,
                Type = Objects.ProcessVersion,
            };
            return oProcess;
        }

        private RelationalObject GetTaskBasicObject(Task task)
        {
            // Id takes the task's Guid and IdObject its integer data-context id, the same split
            // that application nodes use.
            var oTask = new RelationalObject
            {
                Id = task.Guid,
                DisplayName = task.DisplayName,
                Type = Objects.Task,
                IdObject = task.Id
            };
            return oTask;
        }

        private void LoadProcessTasks(IEnumerable<RelationalObject> processes)
        {
            foreach (var process in processes)
            {
                // Each process node's Children are its version nodes, so tasks are attached one
                // level below the process, under each version.
                foreach (var processVersion in process.Children)
                {
                    var allTasks = PrireNor.DataServices.DataContext.Processes.GetTasksByWorkflow(GetProcessIdFromGuid(processVersion.Id));
                    var tasks = GetValidTasks(allTasks);
                    processVersion.Children.AddRange(tasks.Select(GetTaskBasicObject).ToList());
                }
            }
        }

        private List<Task> GetValidTasks(List<Task> tasks)
        {
            var validTasks = new List<Task>();
            // A null task list yields an empty list rather than null, so the result can be passed
            // to Select and AddRange without a check.
            if (tasks == null) return validTasks;

            foreach (var task in tasks)
            {
                // Only the eight listed task types are kept; every other type falls out of the
                // switch and is skipped. For example, tasks of types UserInteraction, SubProcess
                // and one unlisted type give a two-element list in the same order.
                switch (task.TaskType)
                {
                    case TaskType.UserInteraction:
                    case TaskType.InBoundEvent:
                    case TaskType.CatchEvent:
                    case TaskType.ThrowEvent:
                    case TaskType.SubProcess:
                    case TaskType.InvokeProcess:
                    case TaskType.ExpandedSubprocess:
                    case TaskType.EventSubprocess:

                        validTasks.Add(task);
                        continue;
                }
            }
            return validTasks;
        }

        private List<RelationalObject> LoadApplicationsLogic(bool loadProcesses, bool loadTasks)
        {
            var applications = PrireNor.DataServices.DataContext.Processes.GetAllApplications();
            var myApplications = new List<RelationalObject>();
            RelationalObject oApplication;
            foreach (var app in applications)
            {
                oApplication = GetApplicationBasicObject(app);
                if (loadProcesses)
                {
                    // Versions are loaded exactly when tasks are, because tasks hang off version
                    // nodes. For example, (true, false) gives process nodes with null Children.
                    // Policies and vocabularies are never requested for the tree.
                    var loadVersions = loadTasks;
                    oApplication.Children = _processClassServices
                        .GetByApplication(app.Id, loadVersions, false, false)
                        .Select(x => GetProcessBasicObject(x, loadVersions))
                        .ToList();
                }
                if (loadTasks)
                {
                    LoadProcessTasks(oApplication.Children);
                }
                myApplications.Add(oApplication);
            }
            return myApplications;
        }

        private RelationalObject GetApplicationBasicObject(Prirenor.BusinessEntities.Processes.Application oldApplication)
        {
            // In an application node, Id is the Guid and IdObject is the integer data-context id
            // that GetByApplication uses.
            var application = new RelationalObject
            {
                Id = oldApplication.Guid,
                DisplayName = oldApplication.DisplayName,
                Type = Objects.Application,
                IdObject = oldApplication.Id
            };
            return application;
        }
    }

    /// <summary>
    /// This is the relational source for service-layer Applications. Each loaded application gets
    /// its process classes, fetched by integer id, and its policies, fetched by Id, but no
    /// vocabularies.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class ApplicationSource : RelationalSourceBase<Application>, IApplicationSource
    {
        private readonly IProcessClassServices _processClassServices;
        private readonly IPolicyServices _policyServices;

        public ApplicationSource(IProcessClassServices processClassServices, IPolicyServices policyServices)
        {
            _processClassServices = processClassServices;
            _policyServices = policyServices;
        }

        protected override List<Application> OverrideLoad()
        {
            var applications = PrireNor.DataServices.DataContext.Processes.GetAllApplications();
            var myApplications = new List<Application>();
            // A null result from GetAllApplications yields an empty list rather than null.
            if (applications != null)
            {
                Application myApplication;
                foreach (var application in applications)
                {
                    myApplication = GetApplication(application);
                    myApplication.Processes = _processClassServices.GetByApplication(application.Id);
                    myApplication.Policies = _policyServices.GetByParentId(myApplication.Id);
                    myApplications.Add(myApplication);
                }
            }
            return myApplications;
        }

        protected override Application OverrideLoad(Guid id)
        {
            // Guid.Empty is rejected with ArgumentException instead of being looked up like any
            // other Guid.
            if (id == Guid.Empty) throw new ArgumentException("id");

            // A guid with no matching application yields null.
            var oldApplication = PrireNor.DataServices.DataContext.Processes.GetObjectByGuid<Prirenor.BusinessEntities.Processes.Application>(id);
            if (oldApplication == null) return null;
            var application = GetApplication(oldApplication);
            application.Processes = _processClassServices.GetByApplication(oldApplication.Id);
            application.Policies = _policyServices.GetByParentId(application.Id);
            return application;
        }

        public override bool ExistsById(Guid id)
        {
            var clienteDatos = Vision.DA.CDatabaseFactory.getDatabaseFactory().createDataProvider(Vision.DA.CConfiguration.DefaultConfiguration);
            var cantidadApp = Convert.ToInt32(clienteDatos.RunQueryScalar(string.Format("SELECT count(*) from APPLICATION where guidApplication = '{0}'", id)));

            return cantidadApp > 0;
        }

        /// <summary>
        /// Copies only Guid, Name and DisplayName, matching ApplicationServices.GetApplication;
        /// both OverrideLoad methods attach the children afterwards.
        /// </summary>
        private Application GetApplication(Prirenor.BusinessEntities.Processes.Application oldApplication)
        {
            var application = new Application(oldApplication.Guid, oldApplication.Name, oldApplication.DisplayName);
            return application;
        }
    }
}
