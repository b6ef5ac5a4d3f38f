/*
 * Fills a task row for the Service key in two steps. First the shared runtime-properties mapper
 * reads the JSON into the task, then the asynchronous behavior loader adds its data from the same
 * JSON. Both steps write into the same taskRelational instance passed in by the caller.
 */
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.SubProcess;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.FlowElement.Activity
{
    internal class ServiceActivityRuntimePropertiesToRelationalMapper : IActivityJsonObjectToRelationalMapper
    {
        private readonly IActivityRuntimePropertiesToRelationalMapper _activityRuntimePropertiesToRelationalMapper;
        private readonly IAsynchronousBehaviorToRelationalObject _asynchronousBehaviorToRelationalObject;

        public ServiceActivityRuntimePropertiesToRelationalMapper(
                IActivityRuntimePropertiesToRelationalMapper activityRuntimePropertiesToRelationalMapper,
                IAsynchronousBehaviorToRelationalObject asynchronousBehaviorToRelationalObject)
        {
            _activityRuntimePropertiesToRelationalMapper = activityRuntimePropertiesToRelationalMapper;
            _asynchronousBehaviorToRelationalObject = asynchronousBehaviorToRelationalObject;
        }

        public void BuildActivityCatalogObjectToRelational(TaskRelational taskRelational, MetaDataCatalogObject activityCatalog, IJsonObject jsonObject)
        {
            _activityRuntimePropertiesToRelationalMapper.BuildRuntimePropertiesToRelational(jsonObject, taskRelational);
            // This step comes second, so any field that both steps set ends with the asynchronous
            // loader's value.
            _asynchronousBehaviorToRelationalObject.Load(taskRelational, jsonObject);
        }
    }
}
