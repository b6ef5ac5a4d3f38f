/*
 * Dispatches activity mapping by task type. It reads "taskType" from the JSON, asks
 * IActivityToRelationalMapperFactory for the mapper registered under that string, and lets that
 * mapper fill the TaskRelational from the catalog entry and the JSON.
 */
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.Mappers.Task;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.FlowElement.Activity
{
    internal class ActivityToRelationalMapper : IFlowElementToRelationalMapper
    {
        private readonly IActivityToRelationalMapperFactory _activityToRelationalMapperFactory;

        public ActivityToRelationalMapper(IActivityToRelationalMapperFactory activityToRelationalMapperFactory)
        {
            _activityToRelationalMapperFactory = activityToRelationalMapperFactory;
        }

        public void BuildCatalogObjectToRelational(TaskRelational taskRelational, FlowElementCatalog flowElementCatalog, IJsonObject jsonObject)
        {
            taskRelational = taskRelational ?? new TaskRelational();
            string taskType = jsonObject.GetPropertyValue<string>("taskType");
            // The raw taskType string is the factory key, used exactly as read with no trimming or
            // case change. Supporting a new task type therefore means registering a mapper under
            // that exact string.
            var userTaskMapper =_activityToRelationalMapperFactory.GetInstance(taskType);
            userTaskMapper.BuildActivityCatalogObjectToRelational(taskRelational, flowElementCatalog, jsonObject);
        }
    }
}
