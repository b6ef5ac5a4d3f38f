/*
 * Declares the engine-side operations that ad hoc process code relies on: workspace id, case
 * aborting and numbering, metadata reads and saves by parent, forms, sequences and assignations,
 * plus purges and cache removals keyed by process, form or task id. AbortLiveProcessCases reports
 * its outcome as string and bool pairs.
 */
using Prirenor.Metadata;
using Prirenor.Metadata.Forms;
using Prirenor.Metadata.Process.AdHoc;
using Prirenor.Metadata.ProcessEngine.Assignations;
using PrireNor.Defs;
using PrireNor.WFES;
using System;
using System.Collections.Generic;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses
{
    using Assignations = Prirenor.Metadata.ProcessEngine.Assignations.Assignations;
    public interface ILiveProcessEngineClient
    {
        Guid GetWorkspaceId();

        List<Tuple<string, bool>> AbortLiveProcessCases(ICredential credential, Guid idLiveProcess);
        /// <summary>
        /// The success and fail callbacks are optional and default to null, so callers may pass
        /// only the action.
        /// </summary>
        void ExecuteChangeSet(Action action, Action success = null, Action fail = null);

        List<TMetadataObject> GetByParentId<TMetadataObject>(Guid? parentId) where TMetadataObject : Prirenor.Interfaces.MetadataManager.MetadataObjectAdapter;

        List<Defs.WFES.CWorkflowClassVO> ListPrirenorProcesses();

        /// <summary>
        /// Assignations here is the type alias declared above for the metadata class, not the
        /// imported namespace of the same name.
        /// </summary>
        Assignations FindAssignationsByTask(Guid taskGuid);
        [Obsolete("Method should not be used, the specific repository method should be used")]
        void Save(Prirenor.Interfaces.MetadataManager.MetadataObjectAdapter value);
        void SaveForm(Form form);
        Form GetSummaryForm(Guid? summaryFormId);
        void SaveCaseNumber(Guid id, string caseNumberPrefix, string caseNumberSuffix);
        string GetNextCaseNumber(ICAPIWorkItem apiWorkItem, bool customizedCaseNumber, Guid processId);
        void SaveSequence(Sequence sequence);

        void DeleteForm(Form form);

        void DeleteAssignation(Prirenor.Metadata.ProcessEngine.Assignations.Assignations assignation);

        void PurgeAll();
        void PurgeCategories();

        void RemoveProcDefClassFromCache(Guid processId);
        void RemoveFormFromCache(Guid formId);
        void RemoveAssignationFromCache(Guid taskId);
        /// <summary>
        /// Being params, it takes any number of task ids as separate arguments or as an array,
        /// including none.
        /// </summary>
        void RemoveTasksFromCache(params Guid[] tasksId);

        Guid? GetUserPropertyUserId();

        Dictionary<PredefinedAssignationType?, Guid?> GetExpressionsAssignationPredefined();
        bool IsWfUserEntity(Guid? relatedEntity);
    }
}
