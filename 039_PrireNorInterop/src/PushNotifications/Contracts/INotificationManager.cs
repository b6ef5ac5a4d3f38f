/*
 * Sends task allocation and de-allocation notices, taking each message as a factory delegate
 * rather than a built object.
 */
using PrireNor.Defs;
using System;

namespace PrireNor.Interop.PushNotifications.Contracts
{
    public interface INotificationManager
    {
        void SendTaskAllocation(ETaskType t, Func<ITaskMessage> ms);

        void SendTaskDeAllocation(ETaskType t, EWorkItemState s, Func<ITaskMessage> ms);
    }
}
