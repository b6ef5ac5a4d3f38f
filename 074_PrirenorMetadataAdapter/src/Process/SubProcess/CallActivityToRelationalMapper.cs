/*
 * Maps a call activity's JSON onto a TaskRelational, choosing between a plain call activity and a
 * multi-instance one. Whether a multiInstanceLoopCharacteristics object is present decides the
 * task type name, which the task type mapper turns into idTaskType. Runtime and asynchronous
 * settings are loaded in both cases; the multi-instance case then sets tskMultiple and loads
 * multi-instance properties, while the plain case hands the task to the handler that clears its
 * multi-instance link and queues its old records for deletion.
 */
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.FlowElement;
using Prirenor.Metadata.Adapter.Process.Mappers.Task;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.SubProcess
{
    internal class CallActivityToRelationalMapper:IFlowElementToRelationalMapper
    {
        private readonly ITaskTypeMapper _taskTypeMapper;
        private readonly IMultiInstancePropertiesToRelationalObjectMapper _multiInstancePropertiesToRelationalObjectMapper;
        private readonly ISubProcessRuntimePropertiesToRelationalObject _subProcessRuntimePropertiesToRelationalObject;
        private readonly IAsynchronousBehaviorToRelationalObject _asynchronousBehaviorToRelationalObject;
        private readonly IMultiInstancePropertiesHandler _multiInstancePropertiesHandler;

        public CallActivityToRelationalMapper(ITaskTypeMapper taskTypeMapper, IMultiInstancePropertiesToRelationalObjectMapper multiInstancePropertiesToRelationalObjectMapper, ISubProcessRuntimePropertiesToRelationalObject subProcessRuntimePropertiesToRelationalObject, IAsynchronousBehaviorToRelationalObject asynchronousBehaviorToRelationalObject, IMultiInstancePropertiesHandler multiInstancePropertiesHandler)
        {
            _taskTypeMapper = taskTypeMapper;
            _multiInstancePropertiesToRelationalObjectMapper = multiInstancePropertiesToRelationalObjectMapper;
            _subProcessRuntimePropertiesToRelationalObject = subProcessRuntimePropertiesToRelationalObject;
            _asynchronousBehaviorToRelationalObject = asynchronousBehaviorToRelationalObject;
            _multiInstancePropertiesHandler = multiInstancePropertiesHandler;
        }

        public void BuildCatalogObjectToRelational(TaskRelational taskRelational, FlowElementCatalog flowElementCatalog, IJsonObject jsonObject)
        {
            var taskName = "CallActivity";

            // Only the object's presence is tested here; its contents are read later by the
            // multi-instance properties mapper.
            if (jsonObject.GetObjectProperty("multiInstanceLoopCharacteristics") != null)
            {
                taskName = "MultiInstance";
            }

            taskRelational.idTaskType = _taskTypeMapper.GetTaskTypeFromString(taskName);

            _subProcessRuntimePropertiesToRelationalObject.Load(taskRelational, jsonObject);

            _asynchronousBehaviorToRelationalObject.Load(taskRelational, jsonObject);

            // Branches on the chosen name rather than repeating the JSON lookup, so it always
            // agrees with the check above.
            if (taskName.Equals("MultiInstance"))
            {
                taskRelational.tskMultiple = true;

                _multiInstancePropertiesToRelationalObjectMapper.Load(taskRelational, jsonObject);
            }
            else
            {
                // Reached when no loop characteristics are present, so any multi-instance property
                // and groups the task still carries are queued for deletion and its multi-instance
                // id is cleared.
                _multiInstancePropertiesHandler.AddElementsToDelete(taskRelational);
            }
        }
    }
}
