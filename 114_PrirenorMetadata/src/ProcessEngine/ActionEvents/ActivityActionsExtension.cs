using System;
using System.Linq;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interfaces;

namespace Prirenor.Metadata.ProcessEngine.ActionEvents
{
    /// <summary>
    /// Finds the events stored under a task.
    /// </summary>
    public static class ActivityActionsExtension
    {
        private const string TASK_EVENT_CACHE_PREFIX = "TaskEvent";

        /// <summary>
        /// The task's event of the given type; null when the task has none. With useCache the
        /// result is kept in the cache under the task and event type.
        /// </summary>
        public static TaskEvent FindTaskEventByTask(this IMetadataManager metadataManager, ICacheManager cacheManager, Guid guidTask, EventType eventType, bool useCache)
        {
            Func<TaskEvent> load = () => metadataManager.GetByParentId<TaskEvent>(guidTask, LoadType.FullLoad).FirstOrDefault(taskEvent => taskEvent.EventType == eventType);
            return useCache ? cacheManager.Get(TASK_EVENT_CACHE_PREFIX, guidTask + "_" + eventType, load) : load();
        }

        /// <summary>
        /// All the events of a bot task (017 runs its enter and exit events together). With useCache
        /// the list is kept in the cache under the task.
        /// </summary>
        public static System.Collections.Generic.List<TaskEvent> FindTaskEventByBotTask(this IMetadataManager metadataManager, ICacheManager cacheManager, Guid guidTask, bool useCache)
        {
            Func<System.Collections.Generic.List<TaskEvent>> load = () => metadataManager.GetByParentId<TaskEvent>(guidTask, LoadType.FullLoad).ToList();
            return useCache ? cacheManager.Get(TASK_EVENT_CACHE_PREFIX, guidTask + "_Bot", load) : load();
        }
    }
}
