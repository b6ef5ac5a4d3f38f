/*
 * Declares the process-class service contract on top of the inherited CRUD members. It looks up
 * process classes by application integer id or GUID, with flags to also load process versions,
 * policies and vocabularies. It also fetches one process class by integer id and returns a list of
 * workflow-class GUIDs.
 */
#region

using System;
using System.Collections.Generic;
using Prirenor.MD.BusinessEntities.Processes;

#endregion

namespace Prirenor.MD.Services.Processes
{
    public interface IProcessClassServices : ICrudServices<ProcessClass>
    {
        List<ProcessClass> GetByApplication(int idApplication);
        List<ProcessClass> GetByApplication(Guid applicationGuid);

        List<ProcessClass> GetByApplication(int idApplication, bool loadProcessVersions, bool loadPolicies,
            bool loadVocabularies);

        ProcessClass GetProcess(int idProcess);

        List<ProcessClass> GetByApplicationWithSubProcess(Guid applicationGuid);

        List<Guid> GetAllWorkflowClassesGuidNotInCatalog();

        /// <summary>
        /// Returns WorkflowClass from the PrireNor.BusinessEntities namespace, a different entity
        /// model from this file's ProcessClass.
        /// </summary>
        List<PrireNor.BusinessEntities.Processes.WorkflowClass> GetOldWorkflowClassesByApplication(Guid guidApplication);
    }
}
