/*
 * Persists a task's ad hoc assignations and keeps the assignations cache consistent with them.
 * Both writes go through the metadata layer and then, in a finally block, drop the
 * "PE_ASSIGNATIONS" entry keyed by the task id, so a failed write also forces the next read to
 * reload. Reads pass the same cache manager to AssignationsExtension.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.ProcessEngine.Assignations;
using System;
using System.Collections.Generic;
using AssignationsExtension = Prirenor.Metadata.ProcessEngine.Assignations.AssignationsExtension;
namespace PrireNor.WFES.ProcessEngine.AdhocProcesses.Repository
{
    using Assignations = Prirenor.Metadata.ProcessEngine.Assignations.Assignations;
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class LiveProcessAssignationRepository : ILiveProcessAssignationRepository
    {
        private readonly IMetadataManager _metadataManager;
        private readonly ICacheManager _cacheManager;

        public LiveProcessAssignationRepository(IMetadataManager metadataManager, ICacheManager cacheManager)
        {
            _metadataManager = metadataManager;
            _cacheManager = cacheManager;
        }

        public void CreateOrUpdateAdhocAssignation(Guid taskId, List<Precondition> preconditions,
                                        PerformersType? selectedPerformerType)
        {
            // The assignation is looked up by the task id, so that id is also the cache key being
            // cleared.
            try
            {
                AssignationsExtension.CreateOrUpdateAdhocAssignation(_metadataManager, _cacheManager,taskId, 
                    preconditions, selectedPerformerType);
            }
            finally
            {
                RemoveFromCache(taskId);
            }
        }

        public Assignations GetByParentId(Guid guidParent)
        {
            return AssignationsExtension.FindAssignationsByTask(_metadataManager, _cacheManager, guidParent);
        }

        /// <summary>
        /// objectId is the record that gets deleted, while taskId is used only to pick the cache
        /// entry to clear.
        /// </summary>
        public void Delete(Guid taskId, Guid objectId)
        {
            try
            {
                _metadataManager.DeleteWithOperationalChangeSet(objectId);
            }
            finally
            {
                RemoveFromCache(taskId);
            }
        }

        /// <summary>
        /// The key must match the one reads are cached under, namely the parent task id as a
        /// string.
        /// </summary>
        private void RemoveFromCache(Guid guidParent)
        {
            _cacheManager.Remove("PE_ASSIGNATIONS", guidParent.ToString());
        }
    }
}
