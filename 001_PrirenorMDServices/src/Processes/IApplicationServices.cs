/*
 * Declares the application service contract on top of the inherited CRUD members. It maps a GUID
 * to an integer process-class id, finds an application by entity or workflow, and lists process
 * classes for one application. Its loaders range from flat application lists to trees with
 * processes, process versions, policies and vocabularies.
 */
#region

using System;
using System.Collections.Generic;
using Prirenor.MD.BusinessEntities.Processes;
using Prirenor.MD.Services.Metadata;

#endregion

namespace Prirenor.MD.Services.Processes
{
    public interface IApplicationServices : ICrudServices<Application>
    {
        int GetProcessClassIdFromGuid(Guid guid);
        Application GetApplicationByEntity(Guid entityGuid);

        List<ProcessClass> GetApplicationProcessClasses(Guid applicationGuid);
        List<ProcessClass> GetApplicationProcessClasses(int idApplication);

        List<RelationalObject> LoadApplicationsWithProcess();

        List<RelationalObject> LoadApplicationsWithProcessesAndTasks();

        List<RelationalObject> LoadApplications();

        List<Application> LoadApplications(bool loadProcesses, bool loadProcessVersions, bool loadPolicies, bool loadVocabularies);

        List<Application> LoadApplicationsWithoutChildrens();

        List<Application> LoadApplicationsWithProcesses();

        /// <summary>
        /// Takes the workflow by GUID and returns this namespace's Application, unlike
        /// GetApplicationByWorkflow further down.
        /// </summary>
        Application LoadApplicationByWorkflow(Guid idWorkflow);

        List<Application> LoadApplicationsWithProcessesAndSubProcesses();

        Application LoadApplicationByEntity(Guid guidEntity);

        /// <summary>
        /// Returns the Application type from the PrireNor.BusinessEntities namespace, not the
        /// Prirenor.MD one used by the other members here.
        /// </summary>
        Prirenor.BusinessEntities.Processes.Application GetApplicationByWorkflow(Guid workflowGuid);
    }
}
