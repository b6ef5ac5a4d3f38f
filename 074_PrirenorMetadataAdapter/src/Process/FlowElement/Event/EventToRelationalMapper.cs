/*
 * Maps an event flow element into a TaskRelational in three ordered steps. First, if the JSON has
 * an event definition, the factory picks a definition mapper by its "eventDefinitionType", and
 * that mapper sets the type (and, for timers, the cost and duration). Next, the plain
 * "elementType" can override the type for none start, intermediate and end events and for
 * terminate end events. Last, the "runtime" object fills help, priority, cost, form references and
 * scope properties; if it is absent, defaults are applied. The form step reads idTaskType, so it
 * must come after both type steps.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.Mappers.Task;
using Prirenor.Metadata.Process.Catalog;
using System;
using System.Linq;

namespace Prirenor.Metadata.Adapter.Process.FlowElement.Event
{
    internal class EventToRelationalMapper : IFlowElementToRelationalMapper
    {
        /// <summary>
        /// Applies default runtime values when the event JSON has no "runtime" object.
        /// </summary>
        private readonly ITaskDefaultRuntimePropertiesToRelationalMapper _taskDefaultRuntimePropertiesToRelational;
        /// <summary>
        /// Chooses the definition mapper by event definition type string; the bindings are in
        /// EventToRelationalMapperFactoryKeyTypeMapping.
        /// </summary>
        private readonly IEventToRelationalMapperFactory _eventToRelationalMapperFactory;
        private readonly IReferenceMapper _referenceMapper;
        /// <summary>
        /// Fills scope-related properties of the TaskRelational once the runtime fields and form
        /// references are set.
        /// </summary>
        private readonly IScopeDefMapper _scopeDefMapper;
        
        public EventToRelationalMapper(IEventToRelationalMapperFactory eventToRelationalMapperFactory, IReferenceMapper referenceMapper, 
            IScopeDefMapper scopeDefMapper, ITaskDefaultRuntimePropertiesToRelationalMapper taskDefaultRuntimePropertiesToRelational)
        {
            this._eventToRelationalMapperFactory = eventToRelationalMapperFactory;
            this._referenceMapper = referenceMapper;
            this._scopeDefMapper = scopeDefMapper;
            _taskDefaultRuntimePropertiesToRelational = taskDefaultRuntimePropertiesToRelational;
        }
        
        public void BuildCatalogObjectToRelational(TaskRelational taskRelational, FlowElementCatalog eventCatalog, IJsonObject eventJsonObject)
        {
            taskRelational = taskRelational ?? new TaskRelational();
            // Only the first definition decides which mapper runs. An event with an empty
            // definition list goes straight to the element-type step.
            var eventDefinition = (eventJsonObject.GetArrayObjectProperty("eventDefinitions")).FirstOrDefault();
            if (eventDefinition != null)
            {
                var eventDefinitionName = eventDefinition.GetPropertyValue<string>("eventDefinitionType");
                var eventDefinitionMapper = _eventToRelationalMapperFactory.GetInstance(eventDefinitionName);
                eventDefinitionMapper.Map(taskRelational, eventJsonObject);
            }

            // Runs after the definition mapper so that, for the four element types it knows, its
            // task type replaces the one the definition set.
            SetFromRemainingPossibleEvents(taskRelational, eventJsonObject);
            // Runs last because SetFormRefs depends on the final idTaskType. The runtime cost read
            // here also replaces any cost a timer definition wrote.
            this.ProcessEventRuntime(taskRelational, eventJsonObject.GetObjectProperty("runtime"));

        }

        private void ProcessEventRuntime(TaskRelational taskRelational, IJsonObject jsonObject)
        {
            if (jsonObject != null)
            {
                taskRelational.tskHelpText = jsonObject.GetPropertyValue<string>("helpText");
                taskRelational.tskURLHelp = jsonObject.GetPropertyValue<string>("urlHelp");
                taskRelational.tskPriority = jsonObject.GetPropertyValue<int>("priority");
                // Read as decimal? here, while the activity runtime mapper reads a plain decimal
                // for the same field.
                taskRelational.tskCost = jsonObject.GetPropertyValue<decimal?>("cost");
                this.SetFormRefs(taskRelational, jsonObject);
                // Takes only the TaskRelational, so it works from the fields already written
                // above.
                _scopeDefMapper.GetScopeDefProperties(taskRelational);
            }
            else
            {
                _taskDefaultRuntimePropertiesToRelational.SetDefaultRuntimePropertiesToRelational(taskRelational);
            }
        }

        private void SetFromRemainingPossibleEvents(TaskRelational taskRelational, IJsonObject eventJsonObject)
        {
            var elementType = eventJsonObject.GetPropertyValue<string>("elementType");
            // A missing or empty elementType stops the mapping of any event with a plain Exception
            // naming the task.
            if (string.IsNullOrEmpty(elementType))
                throw new Exception(string.Format("There is a problem with the type of the event {0}.", taskRelational.tskName));
            // For example, elementType "NoneEnd" sets EndNone whatever the definition mapper
            // chose. An element type not listed here keeps the definition's type.
            switch (elementType)
            {
                case "NoneStart":
                    taskRelational.idTaskType = (int)(TaskType.Start);
                    return;
                case "NoneIntermediate":
                    taskRelational.idTaskType = (int)(TaskType.Event);
                    return;
                case "NoneEnd":
                    taskRelational.idTaskType = (int)(TaskType.EndNone);
                    return;
                case "TerminateEnd":
                    taskRelational.idTaskType = (int)(TaskType.Terminate);
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Start events carry two forms: "offlineFormRef" goes to idForm and "mainFormRef" goes to
        /// idStartForm. Every other event type stores "mainFormRef" in idForm.
        /// </summary>
        private void SetFormRefs(TaskRelational taskRelational, IJsonObject jsonObject)
        {
            if ((int)taskRelational.idTaskType == (int) TaskType.Start)
            {
                taskRelational.idForm = this._referenceMapper.GetReferenceGuid(jsonObject, "offlineFormRef");
                taskRelational.idStartForm = this._referenceMapper.GetReferenceGuid(jsonObject, "mainFormRef");
            }
            else
                taskRelational.idForm = this._referenceMapper.GetReferenceGuid(jsonObject, "mainFormRef");
        }
    }
}
