using System.Linq;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;

namespace Prirenor.Metadata.Adapter.Process.FlowElement.Event
{
    /// <summary>
    /// Sets idTaskType from the first event definition's type. For Message and Signal, the
    /// element's eventType is also used.
    /// </summary>
    internal class EventDefinitionToRelationalMapper : IEventDefinitionToRelationalMapper
    {
        public void Map(TaskRelational taskRelational, IJsonObject jsonObject)
        {
            // If eventDefinitions is empty, FirstOrDefault gives null and the next call
            // dereferences it.
            string eventDefinitionType = (jsonObject.GetArrayObjectProperty("eventDefinitions")
                .FirstOrDefault()).GetPropertyValue<string>("eventDefinitionType");
            // An unlisted definition type, such as Timer, returns without touching idTaskType.
            switch (eventDefinitionType)
            {
                case "Message":
                    this.MapMessageType(taskRelational,jsonObject.GetPropertyValue<string>("eventType") );
                    return;
                case "Signal":
                    this.MapSignalType(taskRelational,jsonObject.GetPropertyValue<string>("eventType") );
                    return;
                case "Link":
                    taskRelational.idTaskType = (int) (Enums.TaskType.Link);
                    return;
                case "Conditional":
                    taskRelational.idTaskType = (int)(Enums.TaskType.Conditional);
                    return;
                case "Error":
                    taskRelational.idTaskType = (int)(Enums.TaskType.Error);
                    return;
                case "Cancel":
                    taskRelational.idTaskType = (int)(TaskType.Cancel);
                    return;
                case "Terminate":
                    taskRelational.idTaskType = (int)(Enums.TaskType.Terminate);
                    return;
            }
        }

        /// <summary>
        /// Catch and throw intermediate signals map to the same task type. An unknown eventType
        /// leaves idTaskType unchanged.
        /// </summary>
        private void MapSignalType(TaskRelational taskRelational, string eventType)
        {
            switch (eventType)
            {
                case "Start":
                    taskRelational.idTaskType = (int)(TaskType.SignalStart);
                    return;
                case "IntermediateCatch":
                case "IntermediateThrow":
                    taskRelational.idTaskType = (int)(TaskType.SignalIntermediate);
                    return;
                case "End":
                    taskRelational.idTaskType = (int)(TaskType.SignalEnd);
                    return;
            }
        }
        /// <summary>
        /// Follows the same rules as the signal mapping: both intermediate kinds share one type,
        /// and an unknown eventType leaves idTaskType unchanged.
        /// </summary>
        private void MapMessageType(TaskRelational taskRelational, string eventType)
        {
            switch (eventType)
            {
                case "Start":
                    taskRelational.idTaskType = (int)(TaskType.MessageStart);
                    return;
                case "IntermediateCatch":
                case "IntermediateThrow":
                    taskRelational.idTaskType = (int)(Enums.TaskType.MessageIntermediate);
                    return;
                case "End":
                    taskRelational.idTaskType = (int)(Enums.TaskType.MessageEnd);
                    return;
            }
        }
    }
}
