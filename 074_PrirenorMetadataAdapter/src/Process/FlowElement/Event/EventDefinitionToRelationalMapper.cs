/*
 * Sets idTaskType from the type of an event's first event definition. Message and Signal
 * definitions also depend on the event's "eventType" (start, intermediate or end), which two
 * private helpers handle. Link, Conditional, Error, Cancel and Terminate each map to one fixed
 * type. A definition type not listed, such as Timer, leaves idTaskType unchanged.
 */
using System.Linq;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;

namespace Prirenor.Metadata.Adapter.Process.FlowElement.Event
{
    internal class EventDefinitionToRelationalMapper : IEventDefinitionToRelationalMapper
    {
        public void Map(TaskRelational taskRelational, IJsonObject jsonObject)
        {
            // Only the first entry of "eventDefinitions" is read; any further definitions on the
            // same event are ignored.
            string eventDefinitionType = (jsonObject.GetArrayObjectProperty("eventDefinitions")
                .FirstOrDefault()).GetPropertyValue<string>("eventDefinitionType");
            // Matching is exact and case-sensitive. An unknown or null definition type falls out
            // of the switch and changes nothing.
            switch (eventDefinitionType)
            {
                case "Message":
                    // For example, a Message definition on an event whose eventType is "End" sets
                    // MessageEndEvent.
                    this.MapMessageType(taskRelational,jsonObject.GetPropertyValue<string>("eventType") );
                    return;
                case "Signal":
                    this.MapSignalType(taskRelational,jsonObject.GetPropertyValue<string>("eventType") );
                    return;
                case "Link":
                    taskRelational.idTaskType = (int) (TaskType.LinkEvent);
                    return;
                case "Conditional":
                    taskRelational.idTaskType = (int)(TaskType.ConditionalIntEvent);
                    return;
                case "Error":
                    // Error always maps to ErrorEndEvent, and Cancel always maps to
                    // CancellationException, whatever the eventType.
                    taskRelational.idTaskType = (int)(TaskType.ErrorEndEvent);
                    return;
                case "Cancel":
                    taskRelational.idTaskType = (int)(TaskType.CancellationException);
                    return;
                case "Terminate":
                    taskRelational.idTaskType = (int)(TaskType.Terminate);
                    return;
            }
        }

        /// <summary>
        /// Intermediate catch and throw signals share SignalIntEvent. Any other eventType leaves
        /// idTaskType as it was.
        /// </summary>
        private void MapSignalType(TaskRelational taskRelational, string eventType)
        {
            switch (eventType)
            {
                case "Start":
                    taskRelational.idTaskType = (int)(TaskType.SignalStartEvent);
                    return;
                case "IntermediateCatch":
                case "IntermediateThrow":
                    taskRelational.idTaskType = (int)(TaskType.SignalIntEvent);
                    return;
                case "End":
                    taskRelational.idTaskType = (int)(TaskType.SignalEndEvent);
                    return;
            }
        }
        /// <summary>
        /// Same shape as MapSignalType but with the message task types; intermediate catch and
        /// throw both become MessageIntEvent.
        /// </summary>
        private void MapMessageType(TaskRelational taskRelational, string eventType)
        {
            switch (eventType)
            {
                case "Start":
                    taskRelational.idTaskType = (int)(TaskType.MessageStartEvent);
                    return;
                case "IntermediateCatch":
                case "IntermediateThrow":
                    taskRelational.idTaskType = (int)(TaskType.MessageIntEvent);
                    return;
                case "End":
                    taskRelational.idTaskType = (int)(TaskType.MessageEndEvent);
                    return;
            }
        }
    }
}
