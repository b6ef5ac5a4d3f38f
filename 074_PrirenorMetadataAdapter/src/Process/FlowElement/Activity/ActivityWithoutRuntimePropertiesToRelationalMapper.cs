/*
 * Fills a task row for activities with no runtime properties; the factory binds it to the Send and
 * Receive keys. It sets the task type from the JSON taskType string. It then applies default
 * runtime values instead of reading any from the JSON.
 */
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Process.Catalog;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.Metadata.Adapter.Process.FlowElement.Activity
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    internal class ActivityWithoutRuntimePropertiesToRelationalMapper : IActivityJsonObjectToRelationalMapper
    {
        private readonly ITaskDefaultRuntimePropertiesToRelationalMapper _taskDefaultRuntimePropertiesToRelational;
        private readonly ITaskTypeMapper _taskTypeMapper;

        public ActivityWithoutRuntimePropertiesToRelationalMapper(
                ITaskTypeMapper taskTypeMapper,
                ITaskDefaultRuntimePropertiesToRelationalMapper taskDefaultRuntimePropertiesToRelational)
        {
            _taskTypeMapper = taskTypeMapper;
            _taskDefaultRuntimePropertiesToRelational = taskDefaultRuntimePropertiesToRelational;
        }

        public void BuildActivityCatalogObjectToRelational(TaskRelational taskRelational, MetaDataCatalogObject activityCatalog, IJsonObject jsonObject)
        {
            // taskType is read as a string and converted into idTaskType by the task type mapper.
            taskRelational.idTaskType = _taskTypeMapper.GetTaskTypeFromString(jsonObject.GetPropertyValue<string>("taskType"));
            // No runtime values are read from jsonObject here; the task gets only the default
            // ones.
            _taskDefaultRuntimePropertiesToRelational.SetDefaultRuntimePropertiesToRelational(taskRelational);
        }
    }
}
