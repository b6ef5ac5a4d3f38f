/*
 * Wraps the metadata manager, cache manager, workflow engine, application layer and case number
 * manager behind one client used by the ad hoc process services. Saves and deletes go through
 * operational change sets. The user property id and predefined rule ids are looked up by name,
 * with the cache checked first under the ADHOCPROC region. Cache methods remove entries by region
 * and key, passing "*" as the key for whole-region removals. This lets callers pair metadata
 * writes with evictions.
 */
using PrireNor.Defs;
using PrireNor.Defs.WFES;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Entities.UserProperties;
using Prirenor.Metadata.Forms;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Process.AdHoc;
using Prirenor.Metadata.ProcessEngine.Assignations;
using Prirenor.Metadata.ProcessEngine.CaseNumbering;
using Prirenor.Metadata.Workspace;
using PrireNor.WFES.ProcessEngine.AdhocProcesses.Repository;
using Prirenor.WFES.ProcessEngine.CaseNumber;
using System;
using System.Collections.Generic;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses.Service
{
    using Assignations = Prirenor.Metadata.ProcessEngine.Assignations.Assignations;
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class LiveProcessEngineClient : ILiveProcessEngineClient
    {
        /// <summary>
        /// Fixed entity id that IsWfUserEntity compares against.
        /// </summary>
        private static readonly Guid GUIDWFUSER = new Guid("35e453a0-755d-4171-80ed-f2618b092ede");
        private const string WORKSPACE = "workspace";
        private const string USERID = "UserId";
        private const string EXPRESSIONS = "expressions";
        private readonly IBLWFES lazyWorkflowEngine;
        private readonly IBLApplication blApplication;
        private readonly ICaseNumberManager caseNumberManager;
        private readonly ICacheManager cacheManager;
        private readonly IMetadataManager metadataManager;

        public LiveProcessEngineClient(
          IBLWFES lazyWorkflowEngine,
          IBLApplication blApplication,
          ICaseNumberManager caseNumberManager,
          ICacheManager cacheManager,
          IMetadataManager metadataManager)
        {
            this.lazyWorkflowEngine = lazyWorkflowEngine;
            this.blApplication = blApplication;
            this.caseNumberManager = caseNumberManager;
            this.cacheManager = cacheManager;
            this.metadataManager = metadataManager;
        }

        public void Save(MetadataObjectAdapter value)
        {
            AdhocMetadataManagerExtensions.SaveWithOperationalChangeSet<MetadataObjectAdapter>(this.metadataManager, value);
        }

        public void SaveForm(Form form)
        {
            AdhocMetadataManagerExtensions.SaveWithOperationalChangeSet<Form>(this.metadataManager, form);
        }

        /// <summary>
        /// Runs action inside a change set, passing through the optional success and fail
        /// callbacks. The collaboration service uses fail to purge caches.
        /// </summary>
        public void ExecuteChangeSet(Action action, Action success = null, Action fail = null)
        {
            AdhocMetadataManagerExtensions.ExecuteChangeSet(this.metadataManager, action, success, fail);
        }

        public List<TMetadataObject> GetByParentId<TMetadataObject>(Guid? parentId) where TMetadataObject : Prirenor.Interfaces.MetadataManager.MetadataObjectAdapter
        {
            return this.metadataManager.GetByParentId<TMetadataObject>(parentId, LoadType.FullLoad);
        }

        public void SaveSequence(Sequence sequence)
        {
            SequenceExtension.SaveWithOperationalSequence(this.metadataManager, this.cacheManager, sequence);
        }

        public Assignations FindAssignationsByTask(Guid taskGuid)
        {
            return AssignationsExtension.FindAssignationsByTask(this.metadataManager, this.cacheManager, taskGuid);
        }

        /// <summary>
        /// A missing workspace id comes back as Guid.Empty rather than null.
        /// </summary>
        public Guid GetWorkspaceId()
        {
            return Prirenor.Metadata.Cache.MetadataManagerCacheExtensions.GetWorkspaceId(this.metadataManager, this.cacheManager).GetValueOrDefault();
        }

        /// <summary>
        /// Checks the cache first. A hit returns the cached id; a miss loads the UserProperty named
        /// UserId and caches its id. A cached null counts as a miss, so it is looked up again on
        /// each call.
        /// </summary>
        public Guid? GetUserPropertyUserId()
        {
            Guid? userPropertyUserId = this.cacheManager.GetData<Guid?>("ADHOCPROC", "UserId");
            if (userPropertyUserId.HasValue)
            {
                return new Guid?(userPropertyUserId.Value);
            }
            else
            {
                userPropertyUserId = this.metadataManager.GetByName<UserProperty>("UserId", new Guid?(), LoadType.FullLoad).Id;
                this.cacheManager.Add<Guid?>("ADHOCPROC", "UserId", userPropertyUserId);
                return userPropertyUserId;
            }
        }

        /// <summary>
        /// Maps predefined assignation types to rule ids. Radicator and CurrentAssigneeBoss are
        /// resolved by rule name, and NoAssignee maps to null. A map found under the expressions
        /// key is returned as is.
        /// </summary>
        public Dictionary<PredefinedAssignationType?, Guid?> GetExpressionsAssignationPredefined()
        {
            Dictionary<PredefinedAssignationType?, Guid?> predefinedAssignationGuids = this.cacheManager.GetData<Dictionary<PredefinedAssignationType?, Guid?>>("ADHOCPROC", "expressions");
            if (predefinedAssignationGuids == null)
            {
                predefinedAssignationGuids = new Dictionary<PredefinedAssignationType?, Guid?>();
                predefinedAssignationGuids.Add(new PredefinedAssignationType?(PredefinedAssignationType.Radicator), this.metadataManager.GetByName<Rule>("Radicator", new Guid?(), LoadType.FullLoad).Id);
                predefinedAssignationGuids.Add(new PredefinedAssignationType?(PredefinedAssignationType.CurrentAssigneeBoss), this.metadataManager.GetByName<Rule>("CurrentAssigneeBoss", new Guid?(), LoadType.FullLoad).Id);
                predefinedAssignationGuids.Add(new PredefinedAssignationType?(PredefinedAssignationType.NoAssignee), new Guid?());
            }
            return predefinedAssignationGuids;
        }

        public void SaveCaseNumber(Guid id, string caseNumberPrefix, string caseNumberSuffix)
        {
            CaseNumberExtension.SaveWithOperationalAdhocCaseNumber(this.metadataManager, this.cacheManager, id, caseNumberPrefix, caseNumberSuffix);
        }

        /// <summary>
        /// customizedCaseNumber selects the process-specific numbering definition, otherwise the
        /// default one. The case number manager then produces the next value for the work item.
        /// </summary>
        public string GetNextCaseNumber(ICAPIWorkItem apiWorkItem, bool customizedCaseNumber, Guid processId)
        {
            CaseNumber caseNumber = customizedCaseNumber ? CaseNumberExtension.GetAdhocCaseNumber(this.metadataManager, this.cacheManager, processId) : CaseNumberExtension.GetDefaultCaseNumber(this.metadataManager, this.cacheManager);
            return this.caseNumberManager.GetNextAdhocCaseNumber(caseNumber, apiWorkItem);
        }

        public Form GetSummaryForm(Guid? summaryFormId)
        {
            // No id means no summary form, and no metadata call is made.
            if (!summaryFormId.HasValue)
                return null;
            return this.metadataManager.GetById<Form>(summaryFormId.Value, LoadType.FullLoad);
        }

        public List<CWorkflowClassVO> ListPrirenorProcesses()
        {
            return this.blApplication.GetWFClass();
        }

        public List<Tuple<string, bool>> AbortLiveProcessCases(ICredential credential, Guid idLiveProcess)
        {
            return this.lazyWorkflowEngine.AbortAdhocProcessInstances(credential, idLiveProcess);
        }

        public void PurgeCategories()
        {
            // Clears the CAT and APP regions entirely.
            this.cacheManager.Remove("CAT", "*");
            this.cacheManager.Remove("APP", "*");
        }

        /// <summary>
        /// The widest purge: the ad hoc region plus the category regions. The collaboration service
        /// passes it as the failure callback of its change sets.
        /// </summary>
        public void PurgeAll()
        {
            this.cacheManager.Remove("ADHOCPROC", "*");
            this.PurgeCategories();
        }

        public void RemoveProcDefClassFromCache(Guid processId)
        {
            this.cacheManager.Remove("PCL", processId.ToString());
        }

        /// <summary>
        /// Deletes first, then evicts. form.Id must have a value for both steps.
        /// </summary>
        public void DeleteForm(Form form)
        {
            AdhocMetadataManagerExtensions.DeleteWithOperationalChangeSet(this.metadataManager, form.Id.Value);
            this.RemoveFormFromCache(form.Id.Value);
        }

        /// <summary>
        /// Keys use the upper-case Guid string. RJQF and SpecificForm are cleared in both the
        /// shared and local caches. The whole FCMDPT region is cleared whatever the form.
        /// </summary>
        public void RemoveFormFromCache(Guid guidObject)
        {
            this.cacheManager.DeleteRenderCache(guidObject);
            this.cacheManager.Remove("SpecificForm", guidObject.ToString().ToUpper());
            this.cacheManager.Remove("RJQF", guidObject.ToString().ToUpper());
            this.cacheManager.Remove("FCMt", guidObject.ToString().ToUpper());
            this.cacheManager.RemoveLocalCache("RJQF", guidObject.ToString().ToUpper());
            this.cacheManager.RemoveLocalCache("SpecificForm", guidObject.ToString().ToUpper());
            this.cacheManager.Remove("FCMDPT", "*");
        }

        public void DeleteAssignation(Assignations assignation)
        {
            AdhocMetadataManagerExtensions.DeleteWithOperationalChangeSet(this.metadataManager, assignation.Id.Value);
            this.RemoveAssignationFromCache(assignation.Id.Value);
        }

        public void RemoveAssignationFromCache(Guid taskId)
        {
            this.cacheManager.Remove("PE_ASSIGNATIONS", taskId.ToString());
        }

        public void RemoveTasksFromCache(params Guid[] tasksId)
        {
            // Evicts each task key from TSK. An empty array does nothing.
            foreach (Guid taskId in tasksId)
                this.cacheManager.Remove("TSK", taskId.ToString());
        }

        /// <summary>
        /// Returns true only when entity has a value equal to GUIDWFUSER; null gives false. Once
        /// the right side is reached, its HasValue test is already true, so only the equality
        /// decides.
        /// </summary>
        public bool IsWfUserEntity(Guid? entity)
        {
            Guid? nullable = entity;
            Guid guidwfuser = LiveProcessEngineClient.GUIDWFUSER;
            return nullable.HasValue && (!nullable.HasValue || (nullable.GetValueOrDefault() == guidwfuser));
        }
    }
}
