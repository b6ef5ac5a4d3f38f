/*
 * Fills a task row for activities that carry runtime properties; the factory binds it to the User
 * and Manual keys. It hands the whole JSON object to the runtime-properties mapper. It then fills
 * scope definition data on the task only when the JSON has a runtime object.
 */
using System.Diagnostics.CodeAnalysis;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.FlowElement.Activity
{
    [SuppressMessage("ReSharper", "ClassNeverInstantiated.Global")]
    internal class ActivityWithRuntimePropertiesToRelationalMapper : IActivityJsonObjectToRelationalMapper
    {
        private readonly IActivityRuntimePropertiesToRelationalMapper _activityRuntimePropertiesToRelationalMapper;
        private readonly IScopeDefMapper _scopeDefMapper;

        public ActivityWithRuntimePropertiesToRelationalMapper(
                IActivityRuntimePropertiesToRelationalMapper activityRuntimePropertiesToRelationalMapper,
                IScopeDefMapper scopeDefMapper)
        {
            _activityRuntimePropertiesToRelationalMapper = activityRuntimePropertiesToRelationalMapper;
            _scopeDefMapper = scopeDefMapper;
        }

        public void BuildActivityCatalogObjectToRelational(TaskRelational taskRelational, MetaDataCatalogObject activityCatalog, IJsonObject jsonObject)
        {
            var runtimeProperties = jsonObject.GetObjectProperty("runtime");
            // This runs even when runtime is absent, so the runtime mapper receives the JSON
            // whether or not that object exists.
            _activityRuntimePropertiesToRelationalMapper.BuildRuntimePropertiesToRelational(jsonObject, taskRelational);

            if (runtimeProperties != null)
            {
                // This runs only after the runtime mapper has already updated taskRelational.
                _scopeDefMapper.GetScopeDefProperties(taskRelational);
            }
        }
    }
}
