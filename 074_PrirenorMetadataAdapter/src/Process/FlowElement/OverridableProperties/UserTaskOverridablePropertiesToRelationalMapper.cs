/*
 * Copies a user task's overridable flags from JSON onto the task row: reassign, notification,
 * mobile access, release activity and alarms. "notify" goes to sendNotification and
 * "canReleaseActivity" goes to tskAllowReleaseActivity. The overloads match except for sendAlarms,
 * which the second reads from the database through the util.
 */
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.Mappers.Task;

namespace Prirenor.Metadata.Adapter.Process.FlowElement.OverridableProperties
{
    class UserTaskOverridablePropertiesToRelationalMapper : ITaskOverridablePropertiesToRelationalMapper
    {
        public void Map(TaskRelational taskRelational, IJsonObject jsonObject)
        {
            taskRelational.allowReassign = jsonObject.GetPropertyValue<bool>("allowReassign");
            taskRelational.sendNotification = jsonObject.GetPropertyValue<bool>("notify");
            // Writes over whatever tskMobileAccess already holds, including the true that the
            // basic mapper sets when idTaskType is null.
            taskRelational.tskMobileAccess = jsonObject.GetPropertyValue<bool>("mobileAccess");
            taskRelational.tskAllowReleaseActivity = jsonObject.GetPropertyValue<bool>("canReleaseActivity");
            taskRelational.sendAlarms = jsonObject.GetPropertyValue<bool>("sendAlarms");
        }

        public void Map(TaskRelational taskRelational, IJsonObject jsonObject, IOverwritePropertiesUtil overridablePropertiesUtil)
        {
            taskRelational.allowReassign = jsonObject.GetPropertyValue<bool>("allowReassign");
            taskRelational.sendNotification = jsonObject.GetPropertyValue<bool>("notify");
            taskRelational.tskMobileAccess = jsonObject.GetPropertyValue<bool>("mobileAccess");
            taskRelational.tskAllowReleaseActivity = jsonObject.GetPropertyValue<bool>("canReleaseActivity");
            // idTask must already be set; the JSON "sendAlarms" flag is ignored in this overload.
            taskRelational.sendAlarms = overridablePropertiesUtil.GetStatusSendAlarmByIdTask(taskRelational.idTask);
        }
    }
}
