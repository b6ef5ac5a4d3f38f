/*
 * Copies a none event's overridable properties from JSON onto the task row. "notify" goes to
 * sendNotification and "canReleaseEvent" goes to tskAllowReleaseActivity. The two overloads differ
 * only in sendAlarms: the first reads the JSON "sendAlarms" flag, and the second reads the value
 * stored for taskRelational.idTask.
 */
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.Mappers.Task;

namespace Prirenor.Metadata.Adapter.Process.FlowElement.OverridableProperties
{
    class NoneEventOverridablePropertiesToRelationalMapper : ITaskOverridablePropertiesToRelationalMapper
    {
        public void Map(TaskRelational taskRelational, IJsonObject jsonObject)
        {
            taskRelational.allowReassign = jsonObject.GetPropertyValue<bool>("allowReassign");
            taskRelational.sendNotification = jsonObject.GetPropertyValue<bool>("notify");
            taskRelational.sendAlarms = jsonObject.GetPropertyValue<bool>("sendAlarms");
            taskRelational.tskAllowReleaseActivity = jsonObject.GetPropertyValue<bool>("canReleaseEvent");
            taskRelational.tskMessageAfterProcess = jsonObject.GetPropertyValue<string>("messageAfterProcess");
        }

        public void Map(TaskRelational taskRelational, IJsonObject jsonObject, IOverwritePropertiesUtil overridablePropertiesUtil)
        {
            taskRelational.allowReassign = jsonObject.GetPropertyValue<bool>("allowReassign");
            taskRelational.sendNotification = jsonObject.GetPropertyValue<bool>("notify");
            // idTask must already be set, because it is the key for the database read; the JSON
            // "sendAlarms" flag is ignored here.
            taskRelational.sendAlarms = overridablePropertiesUtil.GetStatusSendAlarmByIdTask(taskRelational.idTask);
            taskRelational.tskAllowReleaseActivity = jsonObject.GetPropertyValue<bool>("canReleaseEvent");
            taskRelational.tskMessageAfterProcess = jsonObject.GetPropertyValue<string>("messageAfterProcess");
        }
    }
}
