/*
 * Maps a timer event definition. It copies cost and duration from the first definition that has a
 * "runtime" object, then sets idTaskType from the event's "eventType": Start gives StartTimer and
 * IntermediateCatch gives IntermediateTimer. EventToRelationalMapper calls this before its own
 * runtime step, which can overwrite the cost.
 */
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;

namespace Prirenor.Metadata.Adapter.Process.FlowElement.Event
{
    internal class TimerDefinitionToRelationalMapper : IEventDefinitionToRelationalMapper
    {
        public void Map(TaskRelational taskRelational, IJsonObject jsonObject)
        {
            // Unlike the generic definition mapper, every definition is searched, not only the
            // first.
            var events = jsonObject.GetArrayObjectProperty("eventDefinitions");
            IJsonObject runtime = null;
            // The loop stops at the first definition that has a runtime object. If none has one,
            // runtime stays null.
            foreach (var eventDefinition in events)
            {
                runtime = eventDefinition.GetObjectProperty("runtime");
                if (runtime != null)
                    break;
            }
            // Runtime values are copied before the type is set. The two steps write different
            // fields, so their order does not change the result.
            this.MapRuntimeProperties(taskRelational, runtime);
            this.MapDefinitions(taskRelational,jsonObject);
        }

        private void MapDefinitions(TaskRelational taskRelational, IJsonObject jsonObject)
        {
            var eventType = jsonObject.GetPropertyValue<string>("eventType");
            switch (eventType)
            {
                // A timer start event maps to StartTimer. Any eventType other than
                // these two leaves idTaskType unchanged.
                case "Start":
                    taskRelational.idTaskType = (int)(TaskType.StartTimer);
                    return;
                case "IntermediateCatch":
                    taskRelational.idTaskType = (int)(TaskType.IntermediateTimer);
                    return;
                default:
                    return;
            }
        }
        private void MapRuntimeProperties(TaskRelational taskRelational, IJsonObject runtime)
        {
            // With no runtime object, cost and duration keep whatever values the TaskRelational
            // already held.
            if (runtime != null)
            {
                taskRelational.tskCost = runtime.GetPropertyValue<decimal?>("cost");
                taskRelational.tskDuration = runtime.GetPropertyValue<int>("duration");
            }
        }
    }
}
