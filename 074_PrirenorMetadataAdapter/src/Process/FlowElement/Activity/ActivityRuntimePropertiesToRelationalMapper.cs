/*
 * Fills a TaskRelational's task type and runtime fields from a task's JSON. The type is first
 * resolved from the "taskType" string through ITaskTypeMapper. If a "runtime" object is present,
 * the type may then be replaced by Conditional or Singleton, and the help, cost, duration,
 * priority, timer and message fields are read from that object. IReferenceMapper turns the
 * "mainFormRef" reference into the form id.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;

namespace Prirenor.Metadata.Adapter.Process.FlowElement.Activity
{
    /// <summary>
    /// Implementation of <see cref="IActivityRuntimePropertiesToRelationalMapper"/>
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ActivityRuntimePropertiesToRelationalMapper : IActivityRuntimePropertiesToRelationalMapper
    {
        /// <summary>
        /// Resolves type names to task type ids: the JSON "taskType" value, and the literal names
        /// "Conditional" and "Singleton".
        /// </summary>
        private readonly ITaskTypeMapper _taskTypeMapper;
        /// <summary>
        /// Reads a named reference property from a JSON object and yields the Guid stored in
        /// idForm.
        /// </summary>
        private readonly IReferenceMapper _referenceMapper;

        public ActivityRuntimePropertiesToRelationalMapper(ITaskTypeMapper taskTypeMapper, IReferenceMapper referenceMapper)
        {
            _taskTypeMapper = taskTypeMapper;
            _referenceMapper = referenceMapper;
        }
        
        /// <summary>
        /// Maps <see cref="IJsonObject"/> to <see cref="TaskRelational"/> properties.
        /// </summary>
        public void BuildRuntimePropertiesToRelational(IJsonObject userTaskJsonObject, TaskRelational taskRelational)
        {
            string taskType = userTaskJsonObject.GetPropertyValue<string>("taskType");
            // This is set before the runtime check. A task with no "runtime" object therefore
            // still gets its type from taskType alone, and its runtime fields are left as they
            // were.
            taskRelational.idTaskType = _taskTypeMapper.GetTaskTypeFromString(taskType);
            var runtimeProperties = userTaskJsonObject.GetObjectProperty("runtime");
            if (runtimeProperties == null) return;
            // The type resolved above is passed in, so it is kept unless the user-task rules
            // replace it.
            taskRelational.idTaskType = GetTaskTypeFromJSonObject(taskRelational.idTaskType, taskType, runtimeProperties);
            taskRelational.tskHelpText = runtimeProperties.GetPropertyValue<string>("helpText");
            taskRelational.tskURLHelp = runtimeProperties.GetPropertyValue<string>("urlHelp");
            // Cost is read as a decimal, like the event mappers, so fractional costs are kept.
            taskRelational.tskCost = runtimeProperties.GetPropertyValue<decimal>("cost");
            taskRelational.tskDuration = runtimeProperties.GetPropertyValue<int>("duration");
            taskRelational.tskPriority = runtimeProperties.GetPropertyValue<int>("priority");
            // The same isSingleton flag is read again in GetTaskTypeFromJSonObject, where it can
            // also change the task type.
            taskRelational.tskSingleton = runtimeProperties.GetPropertyValue<bool>("isSingleton");
            taskRelational.tskTimerEventDuration = runtimeProperties.GetPropertyValue<int>("timerEventDuration");
            taskRelational.idForm = _referenceMapper.GetReferenceGuid(runtimeProperties, "mainFormRef");
            taskRelational.tskMessageAfterProcess = runtimeProperties.GetPropertyValue<string>("messageAfterProcess");     
        }

        /// <summary>
        /// Only a taskType exactly equal to "User" (the comparison is case-sensitive) is changed;
        /// any other type is returned unchanged. The Singleton check runs second, so it wins. For
        /// example, a User task with both isConditional and isSingleton true ends as Singleton,
        /// while one with only isConditional true ends as Conditional.
        /// </summary>
        private int? GetTaskTypeFromJSonObject(int? idTaskType, string taskType, IJsonObject runtimeProperties)
        {
            var isConditional = runtimeProperties.GetPropertyValue<bool>("isConditional");
            if (taskType == "User" && isConditional)
            {
                idTaskType = _taskTypeMapper.GetTaskTypeFromString("Conditional");
            }
            var isSingletonTask = runtimeProperties.GetPropertyValue<bool>("isSingleton");
            if (taskType == "User" && isSingletonTask)
            {
                idTaskType = _taskTypeMapper.GetTaskTypeFromString("Singleton");
            }
            return idTaskType;
        }
    }
}
