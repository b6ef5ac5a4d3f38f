/*
 * Immutable push message that holds a work item id, display text, payload and recipient Guids. All
 * of them are stored exactly as passed, and the recipient list is kept by reference.
 */
namespace PrireNor.Interop.PushNotifications.Models
{
    using Contracts;
    using System.Collections.Generic;

    internal class TaskMessage : ITaskMessage
    {
        public long WorkItemId { get; }
        public string Message { get; }
        public IPayload Payload { get; }
        public IReadOnlyList<System.Guid> Users { get; }

        public TaskMessage(long workItemId, string message, IPayload payload, IReadOnlyList<System.Guid> users)
        {
            WorkItemId = workItemId;
            Message = message;
            Payload = payload;
            Users = users;
        }
    }
}
