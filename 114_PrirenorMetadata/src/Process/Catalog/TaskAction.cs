using System;
using System.Linq;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interfaces;

namespace Prirenor.Metadata.Process.Catalog
{
    /// <summary>
    /// The action buttons of a task; Content holds their JSON ({"buttons": [...]}).
    /// </summary>
    public class TaskAction : MetaDataCatalogObject
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.TaskActions; }
        }
    }

    /// <summary>
    /// Reads the task actions of a task through the cache.
    /// </summary>
    public static class TaskActionMetadataManagerExtensions
    {
        /// <summary>
        /// The task actions whose parent is the task, or null when the task has none.
        /// </summary>
        public static TaskAction GetTaskActions(this IMetadataManager metadataManager, ICacheManager cacheManager, Guid taskGuid)
        {
            return cacheManager.Get("TaskActions", taskGuid.ToString().ToUpper(),
                () => metadataManager.GetByParentId<TaskAction>(taskGuid).FirstOrDefault());
        }
    }
}
