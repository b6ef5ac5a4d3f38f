/*
 * Maps a sub-process flow element onto a task row. The top-level "subProcessType" string sets the
 * task type and the transactional and embedded flags. The runtime and asynchronous-behavior
 * loaders then fill the remaining columns, and the multi-instance handler is told about the task
 * last.
 */
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.Mappers.Task;
using Prirenor.Metadata.Process.Catalog;
using Prirenor.Metadata.Adapter.Process.FlowElement;

namespace Prirenor.Metadata.Adapter.Process.SubProcess
{
    internal class SubProcessToRelationalMapper : IFlowElementToRelationalMapper
    {
        private readonly ISubProcessRuntimePropertiesToRelationalObject _subProcessRuntimePropertiesToRelationalObject;
        private readonly IAsynchronousBehaviorToRelationalObject _asynchronousBehaviorToRelationalObject;
        private readonly ITaskTypeMapper _taskTypeMapper;
        private readonly IMultiInstancePropertiesHandler _multiInstancePropertiesHandler;

        public SubProcessToRelationalMapper(
            ISubProcessRuntimePropertiesToRelationalObject subProcessRuntimePropertiesToRelationalObject,
            IAsynchronousBehaviorToRelationalObject asynchronousBehaviorTorRelationalObject,
            ITaskTypeMapper taskTypeMapper, IMultiInstancePropertiesHandler multiInstancePropertiesHandler)
        {
            _subProcessRuntimePropertiesToRelationalObject = subProcessRuntimePropertiesToRelationalObject;
            _asynchronousBehaviorToRelationalObject = asynchronousBehaviorTorRelationalObject;
            _taskTypeMapper = taskTypeMapper;
            _multiInstancePropertiesHandler = multiInstancePropertiesHandler;
        }

        public void BuildCatalogObjectToRelational(TaskRelational taskRelational, FlowElementCatalog flowElementCatalog, IJsonObject jsonObject)
        {
            // "subProcessType" must be present, because the Equals calls below dereference it and
            // a null value throws NullReferenceException.
            var subProcessType = jsonObject.GetPropertyValue<string>("subProcessType");

            taskRelational.idTaskType = _taskTypeMapper.GetTaskTypeFromString(subProcessType);
            // The comparisons are ordinal and case-sensitive. "Transaction" makes the task both
            // transactional and embedded, "SubProcess" makes it embedded only, and any other value
            // leaves both flags false.
            taskRelational.tskTransactional = subProcessType.Equals("Transaction");
            taskRelational.tskEmbedded = subProcessType.Equals("SubProcess") || subProcessType.Equals("Transaction");
            taskRelational.tskTimerEventDuration = 0;

            _subProcessRuntimePropertiesToRelationalObject.Load(taskRelational, jsonObject);
            _asynchronousBehaviorToRelationalObject.Load(taskRelational, jsonObject);
            // Called after both loaders have filled the task, so the handler sees the task's
            // updated properties.
            _multiInstancePropertiesHandler.AddElementsToDelete(taskRelational);
        }
    }
}
