using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Interfaces.Cache;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interfaces;

namespace Prirenor.Metadata.ProcessEngine.Assignations
{
    /// <summary>
    /// Reads and writes the assignations of a task (the child Assignations object of the task) through the
    /// metadata manager, kept in the PE_ASSIGNATIONS cache by task id (017's LiveProcessAssignationRepository
    /// evicts that entry after a write or delete). Written from 017's callers (AssignationManager,
    /// LiveProcessEngineClient, LiveProcessAssignationRepository).
    /// </summary>
    public static class AssignationsExtension
    {
        /// <summary>
        /// The assignations of the task, or null when it has none.
        /// </summary>
        public static Assignations FindAssignationsByTask(this IMetadataManager metadataManager, ICacheManager cacheManager, Guid taskId)
        {
            return cacheManager.Get(CachePrefix.PE_Assignations, taskId.ToString(),
                () => metadataManager.GetByParentId<Assignations>(taskId).FirstOrDefault());
        }

        /// <summary>
        /// Stores the preconditions and the selected performer type of a live process task, in its existing
        /// assignations or in new ones.
        /// </summary>
        public static void CreateOrUpdateAdhocAssignation(this IMetadataManager metadataManager, ICacheManager cacheManager, Guid taskId,
            List<Precondition> preconditions, PerformersType? selectedPerformerType)
        {
            Assignations assignations = metadataManager.GetByParentId<Assignations>(taskId).FirstOrDefault();
            if (assignations == null)
            {
                assignations = new Assignations { Id = Guid.NewGuid(), ParentId = taskId };
                assignations.CatalogName = $"{assignations.Type}_{assignations.Id}";
            }

            assignations.Preconditions = preconditions;
            assignations.SelectedPerformerType = selectedPerformerType;
            metadataManager.Save(assignations);
            cacheManager.Remove(CachePrefix.PE_Assignations, taskId.ToString());
        }
    }
}
