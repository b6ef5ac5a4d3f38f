/*
 * Fills a task row for the Script key by passing the JSON object to the shared runtime-properties
 * mapper. Unlike the User and Manual mapper it fills no scope definition data, and unlike the
 * Service mapper it loads no asynchronous behavior.
 */
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.FlowElement.Activity
{
    internal class ScriptActivityRuntimePropertiesToRelationalMapper : IActivityJsonObjectToRelationalMapper
    {
        private readonly IActivityRuntimePropertiesToRelationalMapper _activityRuntimePropertiesToRelationalMapper;

        public ScriptActivityRuntimePropertiesToRelationalMapper(
                IActivityRuntimePropertiesToRelationalMapper activityRuntimePropertiesToRelationalMapper)
        {
            _activityRuntimePropertiesToRelationalMapper = activityRuntimePropertiesToRelationalMapper;
        }

        public void BuildActivityCatalogObjectToRelational(TaskRelational taskRelational, MetaDataCatalogObject activityCatalog, IJsonObject jsonObject)
        {
            // This writes straight into taskRelational, and nothing is returned.
            _activityRuntimePropertiesToRelationalMapper.BuildRuntimePropertiesToRelational(jsonObject, taskRelational);
        }
    }
}
